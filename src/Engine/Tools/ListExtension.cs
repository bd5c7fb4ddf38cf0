/*
 * Extension methods over IList<T> for formatting, bounds checks, random picks, cyclic neighbours,
 * removal that returns the removed item, and conversion to a dictionary. Random choices come from
 * UnityEngine.Random and so share Unity's global random state. The accessors throw
 * IndexOutOfRangeException on an empty list or bad index rather than returning a default value.
 * The remove helpers go through RemoveElementAt, which does the bounds check.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Engine.Core;
using Priravia.Engine.Options;

namespace Priravia.Engine.Tools
{
    public static class ListExtension
    {
        public static string EasyToString<T>(this IList<T> list, GameEngineFunction<string, T> displayMethod)
        {
            // Builds the result by repeated concatenation. Three elements give "[1, 2, 3]"; an
            // empty list gives "[]".
            string text = "[";
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    text += ", ";
                text += displayMethod(list[i]);
            }
            text += "]";

            return text;
        }

        public static string EasyToString<T>(this IList<T> list)
        {
            // Calls ToString on each element, so a null element throws NullReferenceException.
            return list.EasyToString(element => element.ToString());
        }

        public static bool IsValidIndex<T>(this IList<T> list, int index)
        {
            // On an empty list every index fails this test.
            return index >= 0 && index < list.Count;
        }

        public static bool IsEmpty<T>(this IList<T> list)
        {
            return list.Count == 0;
        }


        public static int RandomIndex<T>(this IList<T> list)
        {
            if (list.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so the result
                // lies in 0..Count-1.
                return Random.Range(0, list.Count);
            }
            else
            {
                throw new System.IndexOutOfRangeException("Can't acces random element of an empty list.");
            }
        }

        public static int RandomIndexExcept<T>(this IList<T> list, int index)
        {
            if (list.Count > 1)
            {
                if (list.IsValidIndex(index))
                {
                    // Draws from Count-1 values and shifts draws at or above the excluded index up
                    // by one. Every other index stays equally likely and the excluded index never
                    // comes back. Example: with Count 4 and index 1, the draw is 0..2, and 0 maps
                    // to 0, 1 to 2, 2 to 3.
                    int indexGen = Random.Range(0, list.Count - 1);
                    return indexGen >= index ? indexGen + 1 : indexGen;
                }
                else
                {
                    // An out-of-range index excludes nothing, so any index can be returned.
                    return Random.Range(0, list.Count);
                }
            }
            else
            {
                // Lists with fewer than two elements throw, even when the index is out of range.
                throw new System.IndexOutOfRangeException("List.RandomIndexExcept({0}): The list must contain at least 2 elements.");
            }
        }

        public static T FirstElement<T>(this IList<T> list)
        {
            if (list.Count > 0)
            {
                return list[0];
            }
            else
            {
                throw new System.IndexOutOfRangeException("Can't acces first element of an empty list.");
            }
        }

        public static T LastElement<T>(this IList<T> list)
        {
            if (list.Count > 0)
            {
                return list[list.Count - 1];
            }
            else
            {
                throw new System.IndexOutOfRangeException("Can't acces last element of an empty list.");
            }
        }

        /// <summary>
        /// The element after the given one, the first after the last.
        /// </summary>
        public static T NextElement<T>(this IList<T> list, T element)
        {
            // IndexOf finds the first match, and it gives -1 for an absent element, which wraps to
            // list[0]. An empty list throws DivideByZeroException from the modulo. Example: with
            // Count 3 and the element at 2, (2+1)%3 gives 0.
            return list[(list.IndexOf(element) + 1) % list.Count];
        }

        /// <summary>
        /// The element before the given one, the last before the first.
        /// </summary>
        public static T PreviousElement<T>(this IList<T> list, T element)
        {
            // Adding Count-1 instead of subtracting 1 keeps the left operand non-negative.
            // Example: index 0 with Count 3 gives 2%3, which is 2. An absent element gives Count-2
            // when Count is at least 2.
            return list[(list.IndexOf(element) + list.Count - 1) % list.Count];
        }

        public static T RandomElement<T>(this IList<T> list)
        {
            // Throws on an empty list through RandomIndex.
            return list[list.RandomIndex()];
        }

        public static T RemoveElementAt<T>(this IList<T> list, int index)
        {
            if (list.IsValidIndex(index))
            {
                // The element is read before removal so it can be returned.
                T elem = list[index];
                list.RemoveAt(index);
                return elem;
            }
            else
            {
                throw new System.IndexOutOfRangeException(
                    string.Format("Can't acces element {0} of a list of size {1}.", index, list.Count));
            }
        }

        public static T RemoveFirstElement<T>(this IList<T> list)
        {
            if (list.Count > 0)
            {
                return list.RemoveElementAt(0);
            }
            else
            {
                throw new System.IndexOutOfRangeException("Can't acces first element of an empty list.");
            }
        }

        public static T RemoveLastElement<T>(this IList<T> list)
        {
            if (list.Count > 0)
            {
                return list.RemoveElementAt(list.Count - 1);
            }
            else
            {
                throw new System.IndexOutOfRangeException("Can't acces random element of an empty list.");
            }
        }

        public static T RemoveRandomElement<T>(this IList<T> list)
        {
            return list.RemoveElementAt(list.RandomIndex());
        }

        public static Dictionary<K, V> TransformIntoDictionary<K, V>(this IList<V> values) where V : IDictionaryValue<K>
        {
            Dictionary<K, V> dictionary = new Dictionary<K, V>();
            // Dictionary.Add throws on a duplicate or null key, so two values with the same GetKey
            // stop the build partway through.
            foreach (V v in values)
                dictionary.Add(v.GetKey(), v);

            return dictionary;
        }

        public static T GetFirstOfType<T>(this IList<T> list, System.Type type) where T : class
        {
            // Uses exact type equality, so an instance of a subclass of type does not match. A
            // null element throws on GetType.
            foreach (T element in list)
                if (element.GetType() == type)
                    return element;

            return null;
        }

        public static void AddIfNotNull<T>(this IList<T> list, T element) where T : class
        {
            // This overload covers reference types; the next one unwraps nullable value types and
            // adds only when a value is present.
            if (element != null)
                list.Add(element);
        }

        public static void AddIfNotNull<T>(this IList<T> list, T? element) where T : struct
        {
            if (element.HasValue)
                list.Add(element.Value);
        }
    }
}
