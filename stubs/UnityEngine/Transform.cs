// Stand-in of the Unity engine: Transform (parent chain with local position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Transform : Component
{
    internal Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();
    Vector3 m_localPosition;
    Quaternion m_localRotation = Quaternion.identity;
    Vector3 m_localScale = Vector3.one;

    internal Transform() { }

    public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
    public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
    public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

    public Vector3 position
    {
        get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
        set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
        set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
    }
    public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
        return m_parent is null ? local : m_parent.TransformPoint(local);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (!(m_parent is null)) p = m_parent.InverseTransformPoint(p);
        Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
        return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
    }
    static float Div(float a, float b) => b == 0f ? 0f : a / b;

    // In local axes (Space.Self): the step is turned by the world rotation, not scaled.
    public void Translate(Vector3 translation) => position += rotation * translation;

    public Transform parent
    {
        get => m_parent;
        set => SetParent(value);
    }
    // Keeps the world position, rotation and scale, as Unity's parent setter does.
    void SetParent(Transform parent)
    {
        if (ReferenceEquals(parent, m_parent)) return;
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        m_parent?.m_children.Remove(this);
        m_parent = parent;
        parent?.m_children.Add(this);
        position = pos;
        rotation = rot;
        Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
        m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        Engine.Refresh(gameObject);
    }

    public int childCount => m_children.Count;
    public Transform GetChild(int index) => m_children[index];
}
