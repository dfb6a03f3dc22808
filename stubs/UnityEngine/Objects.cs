// Stand-in for the Unity engine's scene objects (host program, not rebuilt): game objects with
// components, the transform hierarchy, and the MonoBehaviour messages the frame loop sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed;
            bool bNull = b is null || b.m_Destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && this == null;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            FrameLoop.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => FindAnyObjectByType<T>();

        /// <summary>
        /// Copies a game object (its components with their serialized field values, and its children)
        /// under the given parent; references within the copied objects are made to refer to the
        /// copies. A component gives the copy of its game object's component.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Any original that is neither a GameObject nor a Component fails here with an
            // InvalidCastException, while Unity also copies other objects such as ScriptableObject
            // assets.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = GameObject.Clone(source, parent, copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only fields that hold an Object directly are pointed at the copies.
                        // Unity also remaps references held in arrays and lists, which here still
                        // refer to the originals.
                        if (field.GetValue(component) is Object referenced && copies.TryGetValue(referenced, out Object referencedCopy))
                            field.SetValue(component, referencedCopy);
                    }
                }
            }
            copy.SetActive(source.activeSelf || source.isPrefabAsset);
            // For a component original this returns the first component of its type on the copied
            // object. When that object holds several components of the type, this need not be the
            // copy of the original, whereas Unity returns the copy of the very component given.
            return original is GameObject ? (T)(Object)copy : (T)(object)copy.GetComponent<Component>(original.GetType());
        }

        /// <summary>
        /// Only components are searched here, so asking for GameObject finds nothing, unlike Unity,
        /// which also returns active game objects. The same holds for FindAnyObjectByType and
        /// FindObjectOfType.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => FrameLoop.ActiveComponents().OfType<T>().ToArray();

        public static T FindAnyObjectByType<T>() where T : Object =>
            FrameLoop.ActiveComponents().OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;

        public GameObject(string name) : this(name, true) { }

        /// <summary>A host-side constructor: an inactive object gets its components' Awake on SetActive(true).</summary>
        public GameObject(string name, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            FrameLoop.Register(this);
            AddComponent<Transform>();
        }

        /// <summary>
        /// A host-side flag: a prefab asset stays out of the running scene (the host never activates
        /// it), and Instantiate gives an active copy of it.
        /// </summary>
        public bool isPrefabAsset { get; set; }

        public Transform transform => (Transform)m_Components[0];
        /// <summary>The layer the object is on; 0 is the Default layer.</summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<Component> Components => m_Components;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            foreach (var behaviour in GetComponentsInChildren<MonoBehaviour>(true))
                behaviour.UpdateEnabledState();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds first the components that the type's RequireComponent attributes name and the object lacks.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (require.m_Type0 != null && !m_Components.Any(require.m_Type0.IsInstanceOfType))
                    AddComponent(require.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
                behaviour.UpdateEnabledState();
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>The component on this object, else on the nearest parent that has one.</summary>
        public T GetComponentInParent<T>() =>
            m_Components.OfType<T>().Any() || transform.parent == null ? GetComponent<T>() : transform.parent.gameObject.GetComponentInParent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                result.AddRange(m_Components.OfType<T>());
                foreach (var child in transform.Children)
                    result.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return result.ToArray();
        }

        internal void RemoveComponent(Component component) => m_Components.Remove(component);

        internal Component GetComponent<T>(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(copies.Count == 0 ? source.name + "(Clone)" : source.name, false) { layer = source.layer };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.m_Components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.m_GameObject = copy;
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Values are assigned as they are, so a copied array, list or other
                        // reference-type field is shared by the original and the copy. Unity's
                        // serialization gives the copy its own arrays, lists and serializable
                        // objects.
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsNotSerialized)
                            field.SetValue(clone, field.GetValue(component));
                    }
                }
                copy.m_Components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.Children.ToList())
                Clone(child.gameObject, copy.transform, copies).SetActive(child.gameObject.activeSelf);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Transform m_Parent;
        readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal IEnumerable<Transform> Children => m_Children;

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        /// <summary>Keeps the world position, rotation and scale, as the engine does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            m_Parent?.m_Children.Remove(this);
            m_Parent = newParent;
            newParent?.m_Children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            localScale = m_Parent == null ? worldScale : Divide(worldScale, m_Parent.lossyScale);
        }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// relativeTo is ignored and the turn is always about the local axis. This matches Unity
        /// for Space.Self, the only value this stub's Space has, while Unity turns about the world
        /// axis for Space.World.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Turns the transform's position and rotation by angle degrees about the line through point.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
        public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
        public Vector3 up => rotation * new Vector3(0f, 1f, 0f);

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point) =>
            Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                if (this is MonoBehaviour behaviour)
                    behaviour.UpdateEnabledState();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy && !m_Destroyed;
    }

    /// <summary>
    /// Its messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) are found by name, as the
    /// engine does, and sent by the frame loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        bool m_WasEnabled;

        internal void UpdateEnabledState()
        {
            if (!gameObject.activeInHierarchy || m_Destroyed)
                return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                FrameLoop.Add(this);
                SendMessage("Awake");
            }
            bool isEnabled = isActiveAndEnabled;
            if (isEnabled == m_WasEnabled)
                return;
            m_WasEnabled = isEnabled;
            SendMessage(isEnabled ? "OnEnable" : "OnDisable");
        }

        internal void Disable()
        {
            if (m_WasEnabled)
            {
                m_WasEnabled = false;
                SendMessage("OnDisable");
            }
        }

        internal object SendMessage(string message)
        {
            MethodInfo method = FindMessage(GetType(), message);
            if (method == null)
                return null;
            object result = method.Invoke(this, null);
            if (result is System.Collections.IEnumerator routine)
                StartCoroutine(routine);
            return result;
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => FrameLoop.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => FrameLoop.StopCoroutine(routine);
    }

    public enum Space
    {
        Self
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
