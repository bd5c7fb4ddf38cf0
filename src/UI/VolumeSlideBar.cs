/*
 * Draggable volume bar. A click starts a drag, and each frame until the mouse button is released
 * the cursor child follows the mouse along x, clamped to ±maxOffset, while the parent
 * VolumeController receives the matching percentage. maxOffset is measured at the end of the frame
 * the bar is enabled in, once the layout has a size.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Priravia.UI
{
    public class VolumeSlideBar : SimpleImageButton
    {
        /// <summary>
        /// The cursor may move 45% of the bar's width to either side of centre.
        /// </summary>
        private const float MAX_SCROLL = 0.45f;
        private VolumeController soundController;
        private RectTransform rect;
        private RectTransform cursorChild;
        private Vector2 localPoint;
        private Camera cam;

        public float maxOffset;

        public bool Touching { get; private set; }

        protected sealed override void Do1_Awake()
        {
            this.rect = (RectTransform)this.transform;
            this.cursorChild = (RectTransform)this.GetChildWithTag("AnimatedSprite");
            this.soundController = this.transform.parent.GetComponent<VolumeController>();
            this.cam = SingletonBehaviour<MainCamera>.Instance.TheCamera;
        }

        protected void OnEnable()
        {
            // A nonzero maxOffset, whether measured or set in the inspector, skips the
            // measurement.
            if (this.maxOffset == 0)
            {
                this.StartCoroutine(this.UpdateSizeDeltaAfterDelay());
            }
        }

        private IEnumerator<object> UpdateSizeDeltaAfterDelay()
        {
            yield return new WaitForEndOfFrame();
            this.maxOffset = rect.sizeDelta.x * MAX_SCROLL;
            this.SetOffset(this.PercentageToOffset(this.soundController.Percentage));
        }

        protected void Update()
        {
            if (this.Touching)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rect, Input.mousePosition, this.cam, out this.localPoint);

                float offset = Mathf.Clamp(this.localPoint.x, -this.maxOffset, this.maxOffset);
                this.SetOffset(offset);
                this.soundController.Percentage = this.OffsetToPercentage(offset);

                if (Input.GetMouseButtonUp(0))
                {
                    this.Touching = false;
                }
            }
        }

        protected sealed override void Do1_OnClick()
        {
            this.Touching = true;
        }

        public void SetPercentage(int percentage)
        {
            this.SetOffset(this.PercentageToOffset(percentage));
        }

        private void SetOffset(float offset)
        {
            this.cursorChild.anchoredPosition = new Vector2(offset, 0);
        }

        private int OffsetToPercentage(float offset)
        {
            // Maps −maxOffset..maxOffset to 0..100. With maxOffset 90, offset 45 gives 0.25 × 100
            // + 50 = 75. The int cast truncates toward zero, so offset −44.1 gives −24 + 50 = 26.
            return (int)((offset / (2 * this.maxOffset)) * 100) + 50;
        }

        private float PercentageToOffset(int percentage)
        {
            // Inverse mapping: with maxOffset 90, 75% gives 0.25 × 180 = 45.
            return ((percentage - 50) / 100f) * (2 * this.maxOffset);
        }
    }
}
