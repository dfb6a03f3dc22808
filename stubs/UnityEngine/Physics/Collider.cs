// Stand-in for the engine's colliders (host program, not rebuilt): a box collider is an oriented box
// in its object's space that rays can hit; there is no simulation.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The distance along the ray to where it enters the collider, if it does.</summary>
        internal virtual bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The slab test in the collider's local space; the local hit point is turned back into world space.</summary>
        internal override bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            float[] o = { origin.x - center.x, origin.y - center.y, origin.z - center.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] half = { size.x / 2f, size.y / 2f, size.z / 2f };
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < -half[axis] || o[axis] > half[axis])
                        return false;
                    continue;
                }
                float t1 = (-half[axis] - o[axis]) / d[axis];
                float t2 = (half[axis] - o[axis]) / d[axis];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            distance = (transform.TransformPoint(origin + direction * near) - ray.origin).magnitude;
            return true;
        }
    }
}
