// Stand-in for the Unity engine: the inspector and serialization attributes the scripts put on fields.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as saved with its object (and copied by Instantiate).</summary>
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Base of the attributes that change how a field shows in the inspector.</summary>
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>Keeps a number field between min and max in the inspector.</summary>
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
