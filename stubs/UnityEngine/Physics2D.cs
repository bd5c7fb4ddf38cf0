// Stand-in for the Unity engine: Physics2D, 2D queries and contact messages answered from the colliders' plain bounds (boxes and circles; nothing is solved or pushed out).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Every layer but "Ignore Raycast" (2), for queries given no mask.
        private const int DefaultLayers = ~(1 << 2);

        private static readonly bool[,] ignoredLayers = new bool[32, 32];
        private static readonly HashSet<Pair> ignoredPairs = new HashSet<Pair>();

        private static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);

        static Physics2D()
        {
            // EngineLoop.Reset brings the settings and the contacts back to their start.
            EngineLoop.Resetting += () =>
            {
                gravity = defaultGravity;
                Array.Clear(ignoredLayers);
                ignoredPairs.Clear();
                touching = new Dictionary<Pair, Touch>();
            };
        }

        public static Vector2 gravity { get; set; } = defaultGravity;

        #region Settings
        /// <summary>Colliders on these two layers never touch (contacts); queries are not affected.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        /// <summary>These two colliders never touch (contacts).</summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) ignoredPairs.Add(new Pair(collider1, collider2));
            else ignoredPairs.Remove(new Pair(collider1, collider2));
        }
        #endregion

        #region Queries
        /// <summary>
        /// The nearest active collider on the masked layers that the ray from origin along direction
        /// meets within distance (triggers included); a ray starting inside a collider hits it at
        /// its origin. No hit gives a result whose collider is null.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            if (direction.sqrMagnitude == 0f) return best;
            Vector2 dir = direction.normalized;
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in ActiveColliders())
            {
                if (!InMask(collider, layerMask)) continue;
                float hit;
                if (!RayDistance(collider, origin, dir, out hit) || hit > distance || hit >= bestDistance) continue;
                bestDistance = hit;
                best = new RaycastHit2D { collider = collider, point = origin + dir * hit };
            }
            return best;
        }

        /// <summary>The first active collider on the masked layers overlapping the box (triggers included), or null.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultLayers)
        {
            BoxBounds(point, size, angle, out Vector2 min, out Vector2 max);
            foreach (Collider2D collider in ActiveColliders())
            {
                if (InMask(collider, layerMask) && collider.OverlapsBox(min, max)) return collider;
            }
            return null;
        }

        /// <summary>Fills results with the active colliders the filter keeps that overlap the box; returns how many.</summary>
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, Collider2D[] results)
        {
            BoxBounds(point, size, angle, out Vector2 min, out Vector2 max);
            int count = 0;
            foreach (Collider2D collider in ActiveColliders())
            {
                if (count >= results.Length) break;
                if (contactFilter.useLayerMask && !InMask(collider, contactFilter.layerMask)) continue;
                if (!contactFilter.useTriggers && collider.isTrigger) continue;
                if (collider.OverlapsBox(min, max)) results[count++] = collider;
            }
            return count;
        }

        private static bool InMask(Collider2D collider, int layerMask)
        {
            return (layerMask & (1 << collider.gameObject.layer)) != 0;
        }

        private static void BoxBounds(Vector2 point, Vector2 size, float angle, out Vector2 min, out Vector2 max)
        {
            // A turned box is taken by the upright box around it.
            float radians = angle * Mathf.Deg2Rad;
            float cos = Mathf.Abs(Mathf.Cos(radians));
            float sin = Mathf.Abs(Mathf.Sin(radians));
            Vector2 half = new Vector2(size.x * cos + size.y * sin, size.x * sin + size.y * cos) * 0.5f;
            min = point - half;
            max = point + half;
        }

        private static bool RayDistance(Collider2D collider, Vector2 origin, Vector2 dir, out float distance)
        {
            distance = 0f;
            if (collider.GetCircle(out Vector2 centre, out float radius))
            {
                Vector2 toOrigin = origin - centre;
                float c = toOrigin.sqrMagnitude - radius * radius;
                if (c <= 0f) return true;
                float b = Vector2.Dot(toOrigin, dir);
                float discriminant = b * b - c;
                if (b > 0f || discriminant < 0f) return false;
                distance = -b - Mathf.Sqrt(discriminant);
                return true;
            }
            collider.GetBounds(out Vector2 min, out Vector2 max);
            float enter = 0f;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis];
                float d = dir[axis];
                if (d == 0f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d;
                float t2 = (max[axis] - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                if (enter > exit) return false;
            }
            distance = enter;
            return true;
        }
        #endregion

        #region Contacts
        private sealed class Touch
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
        }

        // Pairs touching at the last step, in the order they started touching.
        private static Dictionary<Pair, Touch> touching = new Dictionary<Pair, Touch>();

        /// <summary>
        /// Called by the frame loop after each fixed step. Every two active colliders that overlap
        /// touch, when at least one has a simulated body (for colliders that are not triggers, a
        /// dynamic one), they are not on the same body or object, and neither their layers nor the
        /// pair are ignored. A pair where either is a trigger sends OnTriggerEnter2D / Stay2D /
        /// Exit2D (the other collider), else OnCollisionEnter2D / Stay2D / Exit2D (a Collision2D),
        /// to every MonoBehaviour declaring it on each collider's object and its body's object.
        /// Exit is sent when a pair no longer overlaps or a collider is no longer active.
        /// </summary>
        internal static void StepContacts()
        {
            List<Collider2D> active = ActiveColliders();
            Dictionary<Collider2D, Rigidbody2D> bodies = new Dictionary<Collider2D, Rigidbody2D>(ReferenceComparer.Instance);
            foreach (Collider2D collider in active)
            {
                Rigidbody2D body = collider.attachedRigidbody;
                bodies[collider] = body != null && body.simulated ? body : null;
            }

            Dictionary<Pair, Touch> now = new Dictionary<Pair, Touch>();
            for (int i = 0; i < active.Count; i++)
            {
                Collider2D a = active[i];
                Rigidbody2D bodyA = bodies[a];
                if (bodyA == null) continue;
                for (int j = 0; j < active.Count; j++)
                {
                    Collider2D b = active[j];
                    Rigidbody2D bodyB = bodies[b];
                    // A pair of two bodies is looked at once, from its first collider.
                    if (j == i || (bodyB != null && j < i)) continue;
                    if (ReferenceEquals(bodyA, bodyB) || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(bodyA) && !IsDynamic(bodyB)) continue;
                    if (ignoredLayers[a.gameObject.layer, b.gameObject.layer]) continue;
                    Pair pair = new Pair(a, b);
                    if (ignoredPairs.Contains(pair) || !a.Overlaps(b)) continue;
                    now[pair] = new Touch { a = a, b = b, trigger = trigger };
                }
            }

            Dictionary<Pair, Touch> before = touching;
            touching = new Dictionary<Pair, Touch>();
            // Pairs that touched already keep their order; new ones come after.
            foreach (KeyValuePair<Pair, Touch> entry in before)
            {
                if (now.ContainsKey(entry.Key)) touching[entry.Key] = now[entry.Key];
            }
            foreach (KeyValuePair<Pair, Touch> entry in now)
            {
                if (!touching.ContainsKey(entry.Key)) touching[entry.Key] = entry.Value;
            }

            foreach (KeyValuePair<Pair, Touch> entry in before)
            {
                if (!now.ContainsKey(entry.Key)) Send(entry.Value, "Exit", false);
            }
            foreach (KeyValuePair<Pair, Touch> entry in touching)
            {
                Send(entry.Value, before.ContainsKey(entry.Key) ? "Stay" : "Enter", true);
            }
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        private static void Send(Touch touch, string phase, bool withContacts)
        {
            if (touch.trigger)
            {
                string message = "OnTrigger" + phase + "2D";
                SendTo(touch.a, message, touch.b);
                SendTo(touch.b, message, touch.a);
            }
            else
            {
                string message = "OnCollision" + phase + "2D";
                SendTo(touch.a, message, MakeCollision(touch.a, touch.b, withContacts));
                SendTo(touch.b, message, MakeCollision(touch.b, touch.a, withContacts));
            }
        }

        /// <summary>The collision as seen from own's object, touching other.</summary>
        private static Collision2D MakeCollision(Collider2D own, Collider2D other, bool withContacts)
        {
            Rigidbody2D ownBody = own ? own.attachedRigidbody : null;
            Rigidbody2D otherBody = other ? other.attachedRigidbody : null;
            Collision2D collision = new Collision2D
            {
                collider = other,
                otherCollider = own,
                rigidbody = otherBody,
                relativeVelocity = (otherBody != null ? otherBody.velocity : Vector2.zero) - (ownBody != null ? ownBody.velocity : Vector2.zero),
            };
            if (withContacts)
            {
                // One contact at the middle of the overlap of the two boxes; the normal is along
                // the axis where they overlap least, pointing from other toward own.
                own.GetBounds(out Vector2 ownMin, out Vector2 ownMax);
                other.GetBounds(out Vector2 otherMin, out Vector2 otherMax);
                Vector2 min = new Vector2(Mathf.Max(ownMin.x, otherMin.x), Mathf.Max(ownMin.y, otherMin.y));
                Vector2 max = new Vector2(Mathf.Min(ownMax.x, otherMax.x), Mathf.Min(ownMax.y, otherMax.y));
                Vector2 toOwn = (ownMin + ownMax) * 0.5f - (otherMin + otherMax) * 0.5f;
                Vector2 normal = max.x - min.x < max.y - min.y
                    ? new Vector2(toOwn.x < 0f ? -1f : 1f, 0f)
                    : new Vector2(0f, toOwn.y < 0f ? -1f : 1f);
                collision.contactPoints = new[]
                {
                    new ContactPoint2D { point = (min + max) * 0.5f, normal = normal },
                };
            }
            return collision;
        }

        /// <summary>Sends to the collider's object and to its body's object, when live and active.</summary>
        private static void SendTo(Collider2D collider, string message, object argument)
        {
            if (!collider || collider.gameObject == null) return;
            GameObject own = collider.gameObject;
            Rigidbody2D body = collider.attachedRigidbody;
            SendTo(own, message, argument);
            if (body != null && !ReferenceEquals(body.gameObject, own)) SendTo(body.gameObject, message, argument);
        }

        private static void SendTo(GameObject target, string message, object argument)
        {
            if (target && target.activeInHierarchy) EngineLoop.SendMessage(target, message, argument);
        }
        #endregion

        #region Colliders
        /// <summary>The enabled colliders of the active objects of the scenes, in the objects' creation order.</summary>
        private static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> active = new List<Collider2D>();
            foreach (GameObject gameObject in EngineLoop.Objects)
            {
                if (!gameObject.activeInHierarchy) continue;
                foreach (Component component in gameObject.components)
                {
                    if (component is Collider2D collider && collider.IsActive) active.Add(collider);
                }
            }
            return active;
        }

        /// <summary>Two colliders in either order, compared by reference.</summary>
        private readonly struct Pair : IEquatable<Pair>
        {
            private readonly Collider2D first;
            private readonly Collider2D second;

            public Pair(Collider2D a, Collider2D b)
            {
                first = a;
                second = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(first, other.first) && ReferenceEquals(second, other.second))
                    || (ReferenceEquals(first, other.second) && ReferenceEquals(second, other.first));
            }

            public override bool Equals(object obj) => obj is Pair other && Equals(other);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(first) ^ RuntimeHelpers.GetHashCode(second);
        }

        private sealed class ReferenceComparer : IEqualityComparer<Collider2D>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Collider2D x, Collider2D y) => ReferenceEquals(x, y);

            public int GetHashCode(Collider2D obj) => RuntimeHelpers.GetHashCode(obj);
        }
        #endregion
    }
}
