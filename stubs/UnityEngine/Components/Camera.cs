// Stand-in for the engine's Camera component (host program, not rebuilt): a perspective camera that
// turns screen points into rays; nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>A ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tanHalf = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            float x = (2f * position.x / Screen.width - 1f) * tanHalf * aspect;
            float y = (2f * position.y / Screen.height - 1f) * tanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
