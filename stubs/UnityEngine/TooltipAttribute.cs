// Stand-in for the Unity engine's inspector attributes (host program, not rebuilt): a field's tooltip.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
