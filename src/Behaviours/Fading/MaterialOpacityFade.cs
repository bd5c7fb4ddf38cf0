/*
 * Fades the opacity of a serialized material between min and max bounds, which the setters clamp
 * to 0..1. When createMaterialInstance is set, Awake swaps the field for a private copy, so fades
 * touch only this component. Otherwise the fade edits the assigned asset directly, and its opacity
 * is put back to defaultValue when the component is destroyed.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the opacity of a material.
    /// </summary>
    public class MaterialOpacityFade : AbstractOpacityFade
    {
        [SerializeField, Range(0, 1)]
        private float minValue = 0.0f;

        [SerializeField, Range(0, 1)]
        private float maxValue = 1.0f;

        [SerializeField, Range(0, 1)]
        private float defaultValue = 1.0f;

        [SerializeField]
        private Material material;

        [SerializeField]
        private bool createMaterialInstance;

        public override float MinValue
        {
            get { return minValue; }
            set { minValue = Mathf.Clamp01(value); }
        }

        public override float MaxValue
        {
            get { return maxValue; }
            set { maxValue = Mathf.Clamp01(value); }
        }

        public override float CurrentValue
        {
            get { return material.GetOpacity(); }
            set { material.SetOpacity(value); }
        }

        public Material Material
        {
            get { return material; }
        }

        protected sealed override void Do2_Awake()
        {
            // Instantiate copies the assigned material, and later CurrentValue writes go to that
            // copy.
            if (createMaterialInstance)
                material = Instantiate(material);
        }

        protected sealed override void OnDestroy()
        {
            // Only the shared material is reset here, because changes to it would otherwise
            // persist for every other user of it; a private copy is left as it is.
            if (!createMaterialInstance)
                CurrentValue = defaultValue;
        }
    }
}
