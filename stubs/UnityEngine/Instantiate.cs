// Stand-in of the Unity engine: Object.Instantiate, cloning a GameObject with its children and
// components the way Unity's serializer copies them (references inside the clone remapped to it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Cloner
{
    internal static Object Clone(Object original)
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        // The component's whole GameObject is cloned, and the first component of the same type on
        // the clone is returned. Unity instead returns the clone's counterpart of that very
        // component, which differs when the object holds several components of that type.
        if (original is Component comp) return (Object)Clone(comp.gameObject).GetComponent(comp.GetType());
        if (original is GameObject go) return Clone(go);
        // Other Object kinds, such as ScriptableObject assets, throw here, whereas Unity's
        // Instantiate clones them too.
        throw new NotSupportedException("This stand-in instantiates GameObjects and Components only.");
    }

    static GameObject Clone(GameObject source)
    {
        var map = new Dictionary<Object, Object>();
        var pairs = new List<(Component from, Component to)>();
        GameObject root = Build(source, map, pairs);
        root.name = source.name + "(Clone)";
        root.transform.localPosition = source.transform.position;
        root.transform.localRotation = source.transform.rotation;

        foreach (var (from, to) in pairs)
        {
            to.CopyFrom(from);
            if (from is MonoBehaviour)
                CopyFields(from, to, from.GetType(), typeof(MonoBehaviour), map);
        }
        foreach (var (from, to) in pairs) Engine.Register(to);
        Engine.Refresh(root);
        return root;
    }

    static GameObject Build(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
    {
        var go = new GameObject(source.name, true);
        go.tag = source.tag;
        go.hideFlags = source.hideFlags;
        go.m_activeSelf = source.m_activeSelf;
        map[source] = go;
        Transform st = source.transform, t = go.transform;
        t.localPosition = st.localPosition;
        t.localRotation = st.localRotation;
        t.localScale = st.localScale;
        map[st] = t;
        foreach (Component c in source.m_components)
        {
            if (c is Transform) continue;
            Component copy = Engine.Create(c.GetType(), go);
            map[c] = copy;
            pairs.Add((c, copy));
        }
        foreach (Transform child in st.m_children)
        {
            GameObject cc = Build(child.m_gameObject, map, pairs);
            cc.transform.m_parent = t;
            t.m_children.Add(cc.transform);
        }
        return go;
    }

    // Copies what Unity serializes: public or [SerializeField] fields, not static/readonly/[NonSerialized].
    static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map)
    {
        for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                if (!Serializable(f.FieldType)) continue;
                f.SetValue(to, Copy(f.GetValue(from), map));
            }
    }

    static bool Serializable(Type t)
    {
        if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
        return Element(t);
    }
    static bool Element(Type t) =>
        t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
        || t.Namespace == "UnityEngine" && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
        || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
           && t.Assembly != typeof(object).Assembly;

    internal static object Copy(object value, Dictionary<Object, Object> map)
    {
        switch (value)
        {
            // A null stays null here. Unity's serializer instead turns a null field of a
            // [Serializable] class into a fresh instance.
            case null: return null;
            case Object o: return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            case string _: return value;
            case AnimationCurve curve: return new AnimationCurve(curve.keys);
            case Array array:
                var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map), i);
                return newArray;
            case IList list when value.GetType().IsGenericType:
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) newList.Add(Copy(item, map));
                return newList;
        }
        Type type = value.GetType();
        if (type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine") return value;
        object copy = Activator.CreateInstance(type, true);
        CopyFields(value, copy, type, null, map);
        return copy;
    }
}
