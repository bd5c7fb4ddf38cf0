/*
 * Abstract base for field attributes that carry a hide mode and the name of another serialized
 * property to compare against. Subclasses add the value to compare, and the base stores the shared
 * data for the inspector to read.
 */
using System;
using UnityEngine;

namespace Priravia.Engine.Core
{
    /// <summary>
    /// One attribute per field, and it is also inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public abstract class HideIfAttribute : PropertyAttribute
    {
        public HideType HideType { get; private set; }
        public string ComparedProperty { get; private set; }

        protected HideIfAttribute(HideType hideType, string comparedProperty)
        {
            HideType = hideType;
            ComparedProperty = comparedProperty;
        }
    }
}
