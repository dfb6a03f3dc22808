// Stand-in for the engine's Object.Instantiate (host program, not rebuilt): a game object is copied
// with its components and children; a component's fields are copied as they are (references
// inside the copied hierarchy are not remapped).
using System;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>The copy keeps the original's local position, rotation and scale under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Copy(original, parent);
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name, false);
            copy.layer = original.layer;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.Components)
            {
                if (component is Transform)
                    continue;
                Component copied = copy.GetComponent(component.GetType()) ?? copy.AddComponent(component.GetType());
                for (Type type = component.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(copied, field.GetValue(component));
                }
            }
            for (int i = 0; i < original.transform.childCount; i++)
                Copy(original.transform.GetChild(i).gameObject, copy.transform);
            copy.SetActive(original.activeSelf);
            return copy;
        }
    }
}
