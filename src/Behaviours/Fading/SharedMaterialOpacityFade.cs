using Priravia.Engine.Tools;
using System;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the opacity of a shared material.
    /// WARNING: Shared materials are instances of project materials which are shared between all the game objects using them.
    /// The first time a <see cref="SharedMaterialOpacityFade"/> accesses a project material a material instance will by automatically be created by Unity.
    /// To allow users to decide when the material instance should be created the SharedMaterialOpacityFade component provides the <see cref="createMaterialInstance"/> boolean primitive.
    /// It is recommended to set this property to false to not create a unnecessary material instance.
    /// </summary>
    [DisallowMultipleComponent]
    public class SharedMaterialOpacityFade : AbstractOpacityFade
    {
        [SerializeField, Range(0, 1)]
        private float minValue = 0.0f;

        [SerializeField, Range(0, 1)]
        private float maxValue = 1.0f;

        [SerializeField]
        private bool createMaterialInstance;

        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// Reading spriteRenderer.material makes Unity give this renderer its own material
        /// instance.
        /// </summary>
        public Material Material
        {
            get { return spriteRenderer.material; }
            private set { spriteRenderer.material = value; }
        }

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
            // Opacity goes through the renderer's shared material, so every object using that
            // material fades together.
            get { return spriteRenderer.GetSharedMaterialOpacity(); }
            set { spriteRenderer.SetSharedMaterialOpacity(value); }
        }

        protected sealed override void Do2_Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();

            // Material is read and then replaced by a copy, so the renderer ends with its own
            // instance.
            if (createMaterialInstance)
                Material = Instantiate(Material);
        }
    }
}
