// Stand-in for the Unity engine's Instantiate (UnityEngine): deep copy of an object tree. Scripts'
// public and [SerializeField] fields of serializable types are copied as the engine serializes them;
// engine components copy their whole state; references into the copied tree point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate is done in two passes. CloneTree first builds the whole copy, making each object
    /// and component and recording every original-to-copy pair in the map. Only then does
    /// CopyFields fill the fields of every pair, so references into the tree can be looked up in
    /// the finished map. Reparenting and the Awake/OnEnable wake-up come last, once all fields are
    /// set.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool activate = true)
        {
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a component, such as a ScriptableObject,
            // gets every field copied here, private and non-serialized ones included, whereas
            // Unity's Instantiate copies only its serialized fields.
            if (srcRoot == null) return (Object)CopyPlain(original, new Dictionary<object, object>(), 0, true);
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (activate) Engine.ActivateTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag };
            dst.m_active = src.m_active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            dst.transform.m_localPosition = src.transform.m_localPosition;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1).Where(c => !c.m_destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = dst;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                dst.components.Add(copy);
                if (copy is MonoBehaviour mb) Engine.behaviours.Add(mb);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.m_children.Where(t => !t.m_destroyed))
            {
                Transform ct = CloneTree(child.gameObject, map, pairs).transform;
                Engine.roots.Remove(ct);
                ct.m_parent = dst.transform;
                dst.transform.m_children.Add(ct);
            }
            return dst;
        }

        static bool IsBookkeeping(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == null;

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); !IsBookkeeping(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (t.Assembly == engine || Serialized(f))
                    {
                        object v = CopyValue(f.GetValue(src), map, 0, t.Assembly == engine);
                        if (v != Skip) f.SetValue(dst, v);
                    }
        }

        /// <summary>A class the engine serializes by value: [Serializable], not generic, not from System.</summary>
        static bool Plain(Type t) => !t.IsAbstract && !t.IsGenericType && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static bool Serialized(FieldInfo f)
            => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
               && !f.IsLiteral && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
            return SerializableElement(t);
        }

        static bool SerializableElement(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
               || typeof(UnityEventBase).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == engine)
               || Plain(t);

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engineState)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object copy) ? copy : o;
                case UnityEventBase e: return e.CloneFor(map);
                case string _: return v;
                case Array a:
                    {
                        Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) n.SetValue(Element(CopyValue(a.GetValue(i), map, depth + 1, engineState)), i);
                        return n;
                    }
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object x in l) n.Add(Element(CopyValue(x, map, depth + 1, engineState)));
                        return n;
                    }
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (depth <= 7 && Plain(t)) return CopyPlain(v, map, depth + 1, false);
            return engineState ? Skip : v;
        }
        static object Element(object v) => v == Skip ? null : v;

        static object CopyPlain(object src, Dictionary<object, object> map, int depth, bool all)
        {
            Type type = src.GetType();
            object dst = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (all || Serialized(f))
                    {
                        object v = CopyValue(f.GetValue(src), map, depth, false);
                        if (v != Skip) f.SetValue(dst, v);
                    }
            return dst;
        }
    }
}
