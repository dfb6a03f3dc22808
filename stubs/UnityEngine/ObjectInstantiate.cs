// Stand-in for the engine's Object.Instantiate (host program, not rebuilt): a copy placed at a
// position and rotation.
namespace UnityEngine
{
    public partial class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original, (Transform)null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }
}
