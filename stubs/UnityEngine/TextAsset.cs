// Stand-in for the Unity engine: TextAsset, a text file loaded through Resources.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; }
    }
}
