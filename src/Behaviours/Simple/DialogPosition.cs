/*
 * Gives dialogs a placement taken from a scene object: each component is stored in a shared map
 * under its serialized index, and SafeGet looks that index up to return the component as
 * IDialogCoords. When the index is missing, SafeGet logs an error and builds a centred
 * DialogCoords at the main camera's position for (0, 0) with the default font size. Position is
 * derived from the transform and the two anchors, and Size from the world scale. Colour, font and
 * font size are passed through unchanged from the inspector.
 */
using Priravia.Engine.Dialogs;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
    public class DialogPosition : MapedBehaviour<int, DialogPosition>, IDialogCoords
    {
        /// <summary>
        /// Multiplier turning the transform's world scale into the Size reported to dialogs.
        /// </summary>
        private const float SIZE_FACTOR = 10f;
        /// <summary>
        /// Used both as the inspector default and as the font size of the fallback coordinates in
        /// SafeGet.
        /// </summary>
        private const int DEFAULT_FONT_SIZE = 10;

        [SerializeField]
        private int index = 0;
        [SerializeField, Tooltip("If null, default font is used.")]
        private Font font = null;
        [SerializeField, Range(0f, 1f)]
        private float anchorX = 0.5f;
        [SerializeField, Range(0f, 1f)]
        private float anchorY = 0.5f;
        [SerializeField]
        private Color color = Color.white;
        [SerializeField]
        private int fontSize = DEFAULT_FONT_SIZE;


        /// <summary>
        /// Never returns null: a missing index logs an error and falls back to coordinates built
        /// from the main camera, so the main camera singleton must exist for that branch.
        /// </summary>
        public static IDialogCoords SafeGet(int index)
        {
            if (MapedBehaviour<int, DialogPosition>.instances.TryGetValue(index, out DialogPosition dp))
            {
                return dp;
            }
            else
            {
                Debug.LogError("There is no DialogPosition with index '" + index + "' in the scene.");
                return new DialogCoords(SingletonBehaviour<MainCamera>.Instance.GetPosition(0, 0), 0.5f, 0.5f, null, null, null, DEFAULT_FONT_SIZE);
            }
        }


        public Vector2 Position
        {
            get
            {
                // An anchor of exactly 0.5 uses the transform position directly; otherwise it
                // interpolates between the values of Left() and Right(). For example, anchorX 0.25
                // with Left -2 and Right 2 gives -1.
                float posx = anchorX == 0.5f ? transform.position.x : Mathf.Lerp(transform.Left(), transform.Right(), anchorX);
                float posy = anchorY == 0.5f ? transform.position.y : Mathf.Lerp(transform.Bottom(), transform.Top(), anchorY);
                return new Vector2(posx, posy);
            }
        }

        public Vector2 Anchor
        {
            get
            {
                return new Vector2(anchorX, anchorY);
            }
        }

        public Vector2 Size
        {
            get
            {
                // lossyScale is a Vector3, and the conversion to Vector2 drops z, so a scale of
                // (2, 1, 1) gives a size of (20, 10).
                return transform.lossyScale * SIZE_FACTOR;
            }
        }

        public Color Color
        {
            get { return color; }
        }

        public Font Font
        {
            get { return font; }
        }

        public int FontSize
        {
            get { return fontSize; }
        }

        #region IMapedComponent

        /// <summary>
        /// Supplies the map key, so two positions meant to be found separately need different
        /// indexes.
        /// </summary>
        public override int GetKey()
        {
            return index;
        }

        #endregion // IMapedComponent

    }

} // Priravia.Behaviours.Simple
