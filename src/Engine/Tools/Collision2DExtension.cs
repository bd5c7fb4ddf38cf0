/*
 * Reduces a 2D collision's contact points to one height: their mean y or their highest y.
 */
using UnityEngine;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Heights of a collision's contact points.
    /// </summary>
    public static class Collision2DExtension
    {
        public static float AverageY(this Collision2D collision)
        {
            float sum = 0f;
            foreach (ContactPoint2D contact in collision.contacts)
                sum += contact.point.y;
            // With no contacts this divides zero by zero and returns NaN.
            return sum / collision.contacts.Length;
        }

        public static float MaxY(this Collision2D collision)
        {
            // With no contacts, MaxY returns float.MinValue.
            float max = float.MinValue;
            foreach (ContactPoint2D contact in collision.contacts)
                max = Mathf.Max(max, contact.point.y);
            return max;
        }
    }
}
