/*
 * Captures this object's transform hierarchy as two serializable trees shown in the Inspector, one
 * in world space and one in local space. The context menu action rebuilds both trees by recursing
 * depth-first through every child, and each node records its name, position, Euler angles, raw
 * quaternion and scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class Informations : MonoBehaviour
{
    [System.Serializable]
    public class TransformName
    {
        public string Name;
        public Vector3 Position;
        public Vector3 EulerAngles;
        public Vector4 Rotation;
        public Vector3 Scale;
        public List<TransformName> Children = new List<TransformName>();
    }
    [Header("World")]
    [SerializeField]
    private TransformName m_WorldSpace;

    [Header("Local")]
    [SerializeField]
    private TransformName m_LocalSpace;

    [ContextMenu("Get Informations")]
    public void GetInformations()
    {
        // Each call builds new trees, so any earlier snapshot is replaced rather than merged.
        m_WorldSpace = GetInformation(transform, localSpace: false);
        m_LocalSpace = GetInformation(transform, localSpace: true);
    }
    private TransformName GetInformation(Transform transform, bool localSpace)
    {
        TransformName information = new TransformName();

        information.Name = transform.name;

        information.Position = localSpace ? transform.localPosition : transform.position;
        information.EulerAngles = localSpace ? transform.localEulerAngles : transform.eulerAngles;
        // The quaternion is stored as raw components next to the Euler angles, so both forms of
        // the same rotation can be compared.
        information.Rotation = localSpace ? GetRotation(transform.localRotation) : GetRotation(transform.rotation);
        information.Scale = localSpace ? transform.localScale : transform.lossyScale;

        if (transform.childCount > 0)
        {
            // Children are visited in sibling order, so each Children list keeps the hierarchy
            // order; a leaf keeps an empty list.
            for (int i = 0; i < transform.childCount; i++)
            {
                information.Children.Add(GetInformation(transform.GetChild(i), localSpace));
            }
        }

        return information;
    }
    private Vector4 GetRotation(Quaternion quaternion)
    {
        // Components go in x, y, z, w order; the identity rotation becomes (0, 0, 0, 1).
        return new Vector4(quaternion.x, quaternion.y, quaternion.z, quaternion.w);
    }
}
