/*
 * Keeps a static registry of every awakened instance of each derived type T: instances join in
 * Awake and leave on destroy. Since statics belong to each constructed generic type, each T gets
 * its own list. Instances is a read-only view of the live list, GetRandomInstance picks from it,
 * and subclasses hook in through Do2_Awake and Do1_OnDestroy.
 */
using System.Collections.Generic;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
    public abstract class ListedMainBehaviourModule<T> : MainBehaviourModule where T : ListedMainBehaviourModule<T>
    {
        private static readonly List<T> instances = new List<T>();

        public static readonly IList<T> Instances = instances.AsReadOnly();

        protected sealed override void Do1_Awake()
        {
            instances.Add((T)this);
            Do2_Awake();
        }

        protected sealed override void OnDestroy()
        {
            instances.Remove((T)this);
            Do1_OnDestroy();
        }

        public static T GetRandomInstance()
        {
            return instances.RandomElement();
        }

        protected virtual void Do2_Awake() { }

        protected virtual void Do1_OnDestroy() { }
    }
}
