/*
 * Reports a method as an override when the declaring type of its base definition differs from its
 * own declaring type.
 */
using System.Reflection;
using UnityEngine;
using Fabric;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public static class MethodInfoExtension
    {
        public static bool IsOverride(this MethodInfo methodInfo)
        {
            return methodInfo.GetBaseDefinition().DeclaringType != methodInfo.DeclaringType;
        }
    }
}
