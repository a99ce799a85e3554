// Stand-in of the Unity engine: 2D trigger colliders (Collider2D, CircleCollider2D, BoxCollider2D)
// and the contact pass that sends OnTriggerEnter2D after LateUpdate, to both objects of a new contact.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public abstract class Collider2D : Behaviour
{
    public bool isTrigger { get; set; }
    internal Vector2 WorldCenter(Vector2 center) => transform.TransformPoint(center);
    internal override void CopyFrom(Component source) { base.CopyFrom(source); isTrigger = ((Collider2D)source).isTrigger; }
}

public sealed class CircleCollider2D : Collider2D
{
    public float radius { get; set; } = 0.5f;
    public Vector2 center { get; set; }
    internal float WorldRadius
    {
        get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
    }
    internal override void CopyFrom(Component source)
    {
        base.CopyFrom(source);
        var s = (CircleCollider2D)source; radius = s.radius; center = s.center;
    }
}

// Treated as an axis-aligned box (rotation ignored).
public sealed class BoxCollider2D : Collider2D
{
    public Vector2 size { get; set; } = new Vector2(1, 1);
    public Vector2 center { get; set; }
    internal Vector2 WorldHalf
    {
        get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
    }
    internal override void CopyFrom(Component source)
    {
        base.CopyFrom(source);
        var s = (BoxCollider2D)source; size = s.size; center = s.center;
    }
}

internal static class Physics2DLoop
{
    static HashSet<(int, int)> s_contacts = new HashSet<(int, int)>();

    internal static void Clear() => s_contacts.Clear();

    internal static void Step()
    {
        var colliders = new List<Collider2D>();
        foreach (Component c in Engine.components)
            if (c is Collider2D col && col.isActiveAndEnabled) colliders.Add(col);

        var now = new HashSet<(int, int)>();
        var entering = new List<(Collider2D, Collider2D)>();
        // Pairs are tested whether or not either collider is a trigger and with no Rigidbody2D;
        // Unity sends OnTriggerEnter2D only when at least one collider is a trigger and one object
        // has a Rigidbody2D.
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (ReferenceEquals(a.gameObject, b.gameObject) || !Overlap(a, b)) continue;
                var key = (Math.Min(a.m_id, b.m_id), Math.Max(a.m_id, b.m_id));
                if (s_contacts.Contains(key)) now.Add(key); else entering.Add((a, b));
            }

        foreach (var (a, b) in entering)
        {
            // An earlier handler may have switched one of them off: then there is no contact.
            if (!a.isActiveAndEnabled || !b.isActiveAndEnabled) continue;
            now.Add((Math.Min(a.m_id, b.m_id), Math.Max(a.m_id, b.m_id)));
            // The later-created collider's object (an obstacle, not the player made before the level) hears first.
            List<Component> onA = Receivers(a.gameObject), onB = Receivers(b.gameObject);
            foreach (Component r in onB) if (!r.m_destroyed) Engine.Call(r, "OnTriggerEnter2D", a);
            foreach (Component r in onA) if (!r.m_destroyed) Engine.Call(r, "OnTriggerEnter2D", b);
        }
        s_contacts = now;
    }

    static List<Component> Receivers(GameObject go)
    {
        var list = new List<Component>();
        foreach (Component c in go.m_components)
            if (c is MonoBehaviour && Engine.Find(c.GetType(), "OnTriggerEnter2D") != null) list.Add(c);
        return list;
    }

    static bool Overlap(Collider2D a, Collider2D b)
    {
        if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
        if (a is CircleCollider2D ca)
        {
            Vector2 pa = ca.WorldCenter(ca.center);
            if (b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (pa - cb.WorldCenter(cb.center)).sqrMagnitude < r * r;
            }
            var bb = (BoxCollider2D)b;
            Vector2 bc = bb.WorldCenter(bb.center), h = bb.WorldHalf;
            var closest = new Vector2(Mathf.Clamp(pa.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(pa.y, bc.y - h.y, bc.y + h.y));
            return (pa - closest).sqrMagnitude < ca.WorldRadius * ca.WorldRadius;
        }
        var b1 = (BoxCollider2D)a; var b2 = (BoxCollider2D)b;
        Vector2 c1 = b1.WorldCenter(b1.center), c2 = b2.WorldCenter(b2.center), h1 = b1.WorldHalf, h2 = b2.WorldHalf;
        return Math.Abs(c1.x - c2.x) < h1.x + h2.x && Math.Abs(c1.y - c2.y) < h1.y + h2.y;
    }
}
