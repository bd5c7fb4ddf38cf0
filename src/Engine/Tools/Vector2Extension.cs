/*
 * Vector2 helpers: moving a point along an angle, measuring the signed angle toward a target,
 * taking per-component absolute values and signs, and projecting a point onto a line.
 */
using UnityEngine;

namespace Priravia.Engine.Tools 
{
    public static class Vector2Extension
    {
        public static Vector2 MovedToward(this Vector2 startPoint, float angle, float distance = 1f)
        {
            return startPoint + distance * angle.AngleToVector2();
        }

        /////////////////////////////////////////////////
        // Equation(s) to get the angle between 2 points

        public static float AngleToTarget(this Vector2 position, Vector2 target)
        {
            return position.AngleToTarget(target, Vector2.right);
        }
        public static float AngleToTarget(this Vector2 position, Vector2 target, Vector2 defaultAngleVector)
        {
            // Vector2.SignedAngle gives degrees in [-180, 180], counterclockwise positive, so with
            // Vector2.right as reference 0 means facing +x.
            return Vector2.SignedAngle(defaultAngleVector, target - position);
        }

        public static float AngleToTarget(this Vector2 position, Vector2 target, float closeToAngle)
        {
            return position.AngleToTarget(target, Vector2.right, closeToAngle);
        }

        public static float AngleToTarget(this Vector2 position, Vector2 target, Vector2 defaultAngleVector, float closeToAngle)
        {
            return position.AngleToTarget(target, defaultAngleVector).EquivalentAngleCloseTo(closeToAngle);
        }

        /////////////////////////////////////////////////
        // Parse the vector

        public static Vector2 Abs(this Vector2 vector)
        {
            return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
        }

        /// <summary>
        /// Mathf.Sign returns 1 for zero, so a zero component yields 1, never 0.
        /// </summary>
        public static Vector2 Sign(this Vector2 vector)
        {
            return new Vector2(Mathf.Sign(vector.x), Mathf.Sign(vector.y));
        }

        /////////////////////////////////////////////////
        // Get position of an object projected to a line

        // point p, points for line a and b a < --line--> b
        public static Vector2 Projection(this Vector2 p, Vector2 a, Vector2 b)
        {
            // Orthogonal projection onto the infinite line through a and b. Example: a (0, 0), b
            // (2, 0), p (1, 3) gives line (1, 0), dot -1, result (1, 0). If a equals b, normalized
            // is zero and a is returned.
            Vector2 line = (b - a).normalized;
            return -Vector2.Dot(a - p, line) * line + a;
        }
    }
}
