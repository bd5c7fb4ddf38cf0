// Stand-in for the Unity engine: Material, a rendering asset that keeps the colour and values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // Named values set through SetFloat; nothing is drawn with them.
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        // The renderer this material was copied for by Renderer.material, if any.
        internal Renderer instanceOwner;

        public Material()
        {
        }

        /// <summary>A copy of source with its own values.</summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        /// <summary>The main colour, white until set.</summary>
        public Color color { get; set; } = Color.white;

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
