// Stand-in for the engine's ray casts (host program, not rebuilt): a ray is tested against the
// enabled colliders of the active objects in the scene.
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            float length = direction.magnitude;
            m_Direction = length > 0f ? direction * (1f / length) : direction;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction => m_Direction;

        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~4;

        /// <summary>Every hit within the distance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled)
                .Select(c => (Collider: c, Hit: c.IntersectRay(ray, out float distance), Distance: distance))
                .Where(h => h.Hit && h.Distance <= maxDistance)
                .OrderBy(h => h.Distance)
                .Select(h => new RaycastHit { collider = h.Collider, point = ray.GetPoint(h.Distance) })
                .ToArray();
        }

        /// <summary>Every hit within the distance on a layer of the mask, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return RaycastAll(ray, maxDistance).Where(h => (layerMask & (1 << h.collider.gameObject.layer)) != 0).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
