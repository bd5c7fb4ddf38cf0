/*
 * Vector3 helpers for 2D work: stepping along an angle, flattening to an array, and dropping z.
 */
using UnityEngine;

namespace Priravia.Engine.Tools
{
    public static class Vector3Extension
    {
        /// <summary>
        /// The angle is in degrees from +x; z is kept, so only x and y move.
        /// </summary>
        public static Vector3 MovedToward(this Vector3 startPoint, float angle, float distance = 1f)
        {
            float angleRadian = Mathf.Deg2Rad * angle;
            return new Vector3(startPoint.x + distance * Mathf.Cos(angleRadian), startPoint.y + distance * Mathf.Sin(angleRadian),
                startPoint.z);
        }

        public static float[] ToArray(this Vector3 vector)
        {
            return new float[] { vector.x, vector.y, vector.z };
        }

        public static Vector2 To2D(this Vector3 vector)
        {
            return vector;
        }
    }
}
