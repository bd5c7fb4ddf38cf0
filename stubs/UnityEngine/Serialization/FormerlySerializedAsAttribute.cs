// Stand-in for the Unity engine: FormerlySerializedAs, the old name a serialized field was saved under.
using System;

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
