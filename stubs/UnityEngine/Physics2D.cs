// Stand-in for the Unity engine: Physics2D, 2D queries and contact messages answered from the colliders' plain bounds (boxes; nothing is solved or pushed out).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>The acceleration of dynamic bodies.</summary>
        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        static Physics2D()
        {
            // EngineLoop.Reset forgets the contacts.
            EngineLoop.Resetting += () => touching = new Dictionary<Pair, Touch>();
        }

        #region Queries
        /// <summary>
        /// The nearest active collider on the masked layers that the ray from origin along direction
        /// meets within distance (triggers included); a ray starting inside a collider hits it at
        /// its origin. No hit gives a result whose collider is null.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) return best;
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

        /// <summary>
        /// The first active collider on the masked layers overlapping the box (triggers included), or
        /// null. The box is upright: the scripts give it no angle.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Collider2D[] found = new Collider2D[1];
            ContactFilter2D filter = new ContactFilter2D { layerMask = layerMask, useLayerMask = true, useTriggers = true };
            return OverlapBox(point, size, angle, filter, found) > 0 ? found[0] : null;
        }

        /// <summary>Fills results with the active colliders the filter keeps that overlap the upright box; returns how many.</summary>
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, Collider2D[] results)
        {
            Vector2 min = point - size * 0.5f, max = point + size * 0.5f;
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

        private static bool RayDistance(Collider2D collider, Vector2 origin, Vector2 dir, out float distance)
        {
            collider.GetBounds(out Vector2 min, out Vector2 max);
            distance = 0f;
            float exit = float.PositiveInfinity;
            return Slab(origin.x, dir.x, min.x, max.x, ref distance, ref exit)
                && Slab(origin.y, dir.y, min.y, max.y, ref distance, ref exit);
        }

        // Narrows enter..exit, the distances along the ray inside the box, to those between min and
        // max on one axis; false when none is left.
        private static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (d == 0f) return o >= min && o <= max;
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            enter = Mathf.Max(enter, Mathf.Min(t1, t2));
            exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            return enter <= exit;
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
        /// dynamic one) and they are not on the same body or object. A pair where either is a trigger sends OnTriggerEnter2D / Stay2D /
        /// Exit2D (the other collider), else OnCollisionEnter2D / Stay2D / Exit2D (a Collision2D),
        /// to every MonoBehaviour declaring it on each collider's object and its body's object.
        /// Exit is sent when a pair no longer overlaps or a collider is no longer active.
        /// </summary>
        internal static void StepContacts()
        {
            List<Collider2D> active = ActiveColliders();
            Dictionary<Collider2D, Rigidbody2D> bodies = new Dictionary<Collider2D, Rigidbody2D>();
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
                    if (!a.Overlaps(b)) continue;
                    now[new Pair(a, b)] = new Touch { a = a, b = b, trigger = trigger };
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
                ContactPoint2D[] contacts = withContacts ? new[] { Contact(touch.a, touch.b) } : new ContactPoint2D[0];
                SendTo(touch.a, message, new Collision2D { collider = touch.b, contacts = contacts });
                SendTo(touch.b, message, new Collision2D { collider = touch.a, contacts = contacts });
            }
        }

        /// <summary>One contact, at the middle of the overlap of the two boxes.</summary>
        private static ContactPoint2D Contact(Collider2D a, Collider2D b)
        {
            a.GetBounds(out Vector2 aMin, out Vector2 aMax);
            b.GetBounds(out Vector2 bMin, out Vector2 bMax);
            Vector2 min = new Vector2(Mathf.Max(aMin.x, bMin.x), Mathf.Max(aMin.y, bMin.y));
            Vector2 max = new Vector2(Mathf.Min(aMax.x, bMax.x), Mathf.Min(aMax.y, bMax.y));
            return new ContactPoint2D { point = (min + max) * 0.5f };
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
        #endregion
    }
}
