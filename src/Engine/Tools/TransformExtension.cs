/*
 * Extension methods for 2D work on Unity transforms. They list direct children, convert points and
 * z angles between parent space and world space, and read world edges and edge points of an object
 * treated as a unit square. They also test containment, write single position, scale or angle
 * components, aim at a target and anchor UI rect transforms. The bounds, edge-point and
 * containment helpers assume the shape spans -0.5 to 0.5 in local space, so its world size equals
 * its lossy scale.
 */
using Priravia.Engine.Options;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Priravia.Engine.Tools 
{
    public static class TransformExtension
    {
        /// <summary>
        /// Passed as a margin, it pulls bounds and edge points inward by 0.01 world units instead
        /// of pushing them out.
        /// </summary>
        public const float SMALL_NEGATIVE_MARGIN = -0.01f;

        #region GetChildrenObjects
        /// <summary>
        /// Iterating a Transform yields only its direct children in sibling order; the result is a
        /// new list, so later reparenting does not change it.
        /// </summary>
        public static List<Transform> GetChildrenTransforms(this Transform transform)
        {
            List<Transform> children = new List<Transform>();

            foreach (Transform child in transform)
            {
                children.Add(child);
            }
            return children;
        }

        public static List<GameObject> GetChildrenObjects(this Transform transform)
        {
            List<GameObject> children = new List<GameObject>();

            foreach (Transform child in transform)
            {
                children.Add(child.gameObject);
            }
            return children;
        }
        #endregion

        #region PositionConversion
        /// <summary>
        /// Treats position as being in the parent's space, the one localPosition uses, and maps it
        /// to world space; with no parent the two spaces coincide and the value comes back
        /// unchanged.
        /// </summary>
        public static Vector2 RelativeToAbsolutePos(this Transform transform, Vector2 position)
        {
            if (transform.parent != null)
            {
                position = transform.parent.TransformPoint(position);
            }
            return position;
        }

        /// <summary>
        /// Inverse of RelativeToAbsolutePos: a world point becomes a coordinate in the parent's
        /// space, ready for localPosition.
        /// </summary>
        public static Vector2 AbsoluteToRelativePos(this Transform transform, Vector2 position)
        {
            if (transform.parent != null)
            {
                position = transform.parent.InverseTransformPoint(position);
            }
            return position;
        }
        #endregion

        #region AngleConversion
        /// <summary>
        /// Adds the parent's world z rotation, which holds every rotation further up the hierarchy.
        /// </summary>
        public static float RelativeToAbsoluteAngle(this Transform transform, float angle)
        {
            if (transform.parent != null)
            {
                angle = TransformAngle(transform.parent, angle);
            }
            return angle;
        }

        /// <summary>
        /// Results are not wrapped, so a world angle of 10 under a parent at 30 gives -20.
        /// </summary>
        public static float AbsoluteToRelativeAngle(this Transform transform, float angle)
        {
            if (transform.parent != null)
            {
                angle = InverseTransformAngle(transform.parent, angle);
            }
            return angle;
        }

        /// <summary>
        /// eulerAngles.z lies in [0, 360) and the sum is not normalized, so 350 on a transform at
        /// 20 gives 370; x and y rotation are ignored.
        /// </summary>
        public static float TransformAngle(this Transform transform, float angle)
        {
            return angle + transform.eulerAngles.z;
        }

        public static float InverseTransformAngle(this Transform transform, float angle)
        {
            return angle - transform.eulerAngles.z;
        }
        #endregion

        #region GlobalBounds
        /// <summary>
        /// World left edge, ignoring rotation: half the absolute world width is taken from the
        /// center, so a mirrored scale still gives the left side. Example: x 3, lossyScale.x -2,
        /// margin 0.5 gives 3 - 1 - 0.5 = 1.5. The other three edges follow the same pattern, a
        /// positive margin moving the edge outward.
        /// </summary>
        public static float Left(this Transform transform, float margin = 0f)
        {
            return transform.position.x - Mathf.Abs(transform.lossyScale.x) / 2 - margin;
        }
        public static float Right(this Transform transform, float margin = 0f)
        {
            return transform.position.x + Mathf.Abs(transform.lossyScale.x) / 2 + margin;
        }
        public static float Bottom(this Transform transform, float margin = 0f)
        {
            return transform.position.y - Mathf.Abs(transform.lossyScale.y) / 2 - margin;
        }
        public static float Top(this Transform transform, float margin = 0f)
        {
            return transform.position.y + Mathf.Abs(transform.lossyScale.y) / 2 + margin;
        }
        #endregion

        #region StaggeredPositions
        /// <summary>
        /// The named edge points pass CustomPos a direction in half-extent units: -1 or 1 picks a
        /// side on that axis, 0 keeps the center.
        /// </summary>
        public static Vector2 LeftPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(-1, 0), margin, forcePositiveScale);
        }

        public static Vector2 RightPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(1, 0), margin, forcePositiveScale);
        }

        public static Vector2 BottomPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(0, -1), margin, forcePositiveScale);
        }

        public static Vector2 TopPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(0, 1), margin, forcePositiveScale);
        }

        public static Vector2 BottomLeftPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(-1, -1), margin, forcePositiveScale);
        }

        public static Vector2 BottomRightPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(1, -1), margin, forcePositiveScale);
        }

        public static Vector2 TopLeftPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(-1, 1), margin, forcePositiveScale);
        }

        public static Vector2 TopRightPos(this Transform transform, float margin = 0f, bool forcePositiveScale = true)
        {
            return transform.CustomPos(new Vector2(1, 1), margin, forcePositiveScale);
        }

        /// <summary>
        /// Unlike the edge getters above, the result goes through TransformPoint, so rotation and
        /// scale are honored.
        /// </summary>
        public static Vector2 CustomPos(this Transform transform, Vector2 relativePos, float margin = 0f, bool forcePositiveScale = true)
        {
            // Halving turns the -1..1 direction into a point on the unit square's edge, so (1, 1)
            // becomes the corner (0.5, 0.5).
            relativePos /= 2;

            // Multiplying by the sign of each world scale axis undoes mirroring: on an unrotated
            // object with lossyScale.x -3, LeftPos uses local x 0.5, which TransformPoint maps to
            // the world left side.
            if (forcePositiveScale)
            {
                relativePos.Scale(transform.lossyScale.To2D().Sign());
            }

            // The world margin is passed through DividedBy with the absolute world scale before
            // being added along each component's sign; since this follows the flip, a positive
            // margin still points away from the center.
            if (margin != 0)
            {
                relativePos += Vector2.Scale(margin.DividedBy(transform.lossyScale.To2D().Abs()), relativePos.Sign());
            }
            return transform.TransformPoint(relativePos);
        }
        #endregion

        #region ContainsChecks
        /// <summary>
        /// The point is mapped into local space and tested against the unit square; the comparison
        /// is strict, so a point exactly on an edge counts as outside.
        /// </summary>
        public static bool ContainsPosition2D(this Transform transform, Vector2 position)
        {
            position = transform.InverseTransformPoint(position);
            return Mathf.Abs(position.x) < 0.5 && Mathf.Abs(position.y) < 0.5;
        }

        /// <summary>
        /// Only the component's pivot position is tested, not its extent.
        /// </summary>
        public static bool ContainsObject(this Transform transform, Component component)
        {
            return transform.ContainsPosition2D(component.transform.position);
        }
        #endregion

        #region SetPosition
        /// <summary>
        /// The position and scale setters rebuild the vector, keeping z and any untouched axis as
        /// they were.
        /// </summary>
        public static void SetLocalPosition2D(this Transform transform, Vector2 pos)
        {
            transform.SetLocalPosition2D(pos.x, pos.y);
        }
        public static void SetLocalPosition2D(this Transform transform, float x, float y)
        {
            transform.localPosition = new Vector3(x, y, transform.localPosition.z);
        }
        public static void SetLocalPositionX(this Transform transform, float x)
        {
            transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        }
        public static void SetLocalPositionY(this Transform transform, float y)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        }

        public static void SetGlobalPosition2D(this Transform transform, Vector2 pos)
        {
            transform.SetGlobalPosition2D(pos.x, pos.y);
        }
        public static void SetGlobalPosition2D(this Transform transform, float x, float y)
        {
            transform.position = new Vector3(x, y, transform.position.z);
        }
        public static void SetGlobalPositionX(this Transform transform, float x)
        {
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
        public static void SetGlobalPositionY(this Transform transform, float y)
        {
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }
        #endregion

        #region SetScale
        public static void SetLocalScale2D(this Transform transform, Vector2 scale)
        {
            transform.SetLocalScale2D(scale.x, scale.y);
        }
        public static void SetLocalScale2D(this Transform transform, float x, float y)
        {
            transform.localScale = new Vector3(x, y, transform.localScale.z);
        }
        public static void SetLocalScaleX(this Transform transform, float x)
        {
            transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
        }
        public static void SetLocalScaleY(this Transform transform, float y)
        {
            transform.localScale = new Vector3(transform.localScale.x, y, transform.localScale.z);
        }

        public static void SetGlobalScale2D(this Transform transform, Vector2 scale)
        {
            transform.SetGlobalScale2D(scale.x, scale.y);
        }
        /// <summary>
        /// World scale cannot be set directly, so local scale is multiplied by desired over current
        /// world scale. Example: localScale.x 2 under a parent scaled 2 has lossyScale.x 4; asking
        /// for 1 gives 1 / 4 * 2 = 0.5. The current world scale on an adjusted axis must be
        /// nonzero.
        /// </summary>
        public static void SetGlobalScale2D(this Transform transform, float x, float y)
        {
            transform.localScale = new Vector3(
                x / transform.lossyScale.x * transform.localScale.x, 
                y / transform.lossyScale.y * transform.localScale.y, transform.localScale.z);
        }
        public static void SetGlobalScaleX(this Transform transform, float x)
        {
            transform.localScale = new Vector3(
                x / transform.lossyScale.x * transform.localScale.x, 
                transform.localScale.y, transform.localScale.z);
        }
        public static void SetGlobalScaleY(this Transform transform, float y)
        {
            transform.localScale = new Vector3(
                transform.localScale.x, 
                y / transform.lossyScale.y * transform.localScale.y, 
                transform.localScale.z);
        }
        #endregion

        #region SetAngle
        public static float GetLocalAngle(this Transform transform)
        {
            return transform.localEulerAngles.z;
        }

        /// <summary>
        /// Writing a full Euler vector also clears any x and y rotation.
        /// </summary>
        public static void SetLocalAngle(this Transform transform, float angle)
        {
            transform.localEulerAngles = new Vector3(0, 0, angle);
        }

        public static float GetGlobalAngle(this Transform transform)
        {
            return transform.eulerAngles.z;
        }

        public static void SetGlobalAngle(this Transform transform, float angle)
        {
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
        #endregion

        #region AngleToTarget
        /// <summary>
        /// Signed angle in degrees, counterclockwise positive, from defaultAngleVector to the
        /// direction from the world position toward target.
        /// </summary>
        public static float AngleToTarget2D(this Transform transform, Vector2 target, Vector2 defaultAngleVector)
        {
            return ((Vector2)transform.position).AngleToTarget(target, defaultAngleVector);
        }

        /// <summary>
        /// Setting the world z rotation to that angle turns the local axis given as
        /// defaultAngleVector toward the target, e.g. Vector2.up for an object facing up at zero
        /// rotation.
        /// </summary>
        public static void LookAtTarget2D(this Transform transform, Vector2 target, Vector2 defaultAngleVector)
        {
            transform.eulerAngles = new Vector3(0f, 0f, transform.AngleToTarget2D(target, defaultAngleVector));
        }
        #endregion

        #region RectTransform
        /// <summary>
        /// Giving both anchors and the pivot the same value pins that corner of the element to the
        /// matching corner of the parent, so pos is a plain offset from it.
        /// </summary>
        public static void SetAnchorAndPosition(this RectTransform transform, Vector2 anchor, Vector2 pos)
        {
            transform.anchorMin = anchor;
            transform.anchorMax = anchor;
            transform.pivot = anchor;
            transform.anchoredPosition = pos;
        }

        /// <summary>
        /// Reads the current LevelMenu option; the margin's signs flip per side so the offset
        /// always points inward. Example: TopRight with margin 8 gives anchor (1, 1) and position
        /// (-8, -8). Any other option value leaves the element untouched.
        /// </summary>
        public static void PlaceInLevelMenuCorner(this RectTransform transform, float margin = 8f)
        {
            LevelMenu levelMenu = Option<LevelMenu>.CurrentValue;
            if (levelMenu == LevelMenu.TopLeft)
            {
                transform.SetAnchorAndPosition(new Vector2(0f, 1f), new Vector2(margin, -margin));
                return;
            }
            if (levelMenu == LevelMenu.TopRight)
            {
                transform.SetAnchorAndPosition(new Vector2(1f, 1f), new Vector2(-margin, -margin));
                return;
            }
            if (levelMenu == LevelMenu.BottomLeft)
            {
                transform.SetAnchorAndPosition(new Vector2(0f, 0f), new Vector2(margin, margin));
                return;
            }
            if (levelMenu == LevelMenu.BottomRight)
            {
                transform.SetAnchorAndPosition(new Vector2(1f, 0f), new Vector2(-margin, margin));
            }
        }
        #endregion
    }
}
