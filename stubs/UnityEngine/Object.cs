// Stand-in for the Unity engine (UnityEngine.Object): a plain base for every engine object.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
    }
}
