// Stand-in for the Unity engine: Renderer, the base of drawing components; it keeps its material and sorting (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        // One default material shared by every renderer that was given none.
        private static Material defaultMaterial;

        private Material shared;

        public bool enabled { get; set; } = true;

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        /// <summary>The material this renderer shares with others using it.</summary>
        public Material sharedMaterial
        {
            get { return shared ?? (defaultMaterial ??= new Material { name = "Default" }); }
            set { shared = value; }
        }

        /// <summary>
        /// This renderer's own material: the first read replaces the shared one by a copy made for
        /// this renderer, so later changes touch this renderer only.
        /// </summary>
        public Material material
        {
            get
            {
                Material current = sharedMaterial;
                if (!ReferenceEquals(current.instanceOwner, this))
                {
                    shared = new Material(current) { name = current.name + " (Instance)", instanceOwner = this };
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }
}
