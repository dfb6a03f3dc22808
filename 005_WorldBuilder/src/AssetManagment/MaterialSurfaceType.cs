using UnityEngine;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Switches a material between opaque and transparent drawing through its "_Surface" property.
    /// </summary>
    public static class MaterialSurfaceType
    {
        public enum SurfaceType
        {
            Opaque,
            Transparent
        }

        public static void SetSurfaceType(Material material, SurfaceType surfaceType)
        {
            material.SetFloat("_Surface", (float)surfaceType);
        }
    }
}
