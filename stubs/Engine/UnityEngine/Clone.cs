// Stand-in for the Unity engine: Object.Instantiate. Clones a hierarchy with new component instances
// (their field initialisers run) given copies of the serialized fields, with references into the cloned
// hierarchy remapped to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Other objects are copied shallowly with MemberwiseClone, so a list or class
                // field is shared with the original; Unity's Instantiate copies their serialized
                // data instead.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject root;
            Runtime.BeginHold();
            try
            {
                root = CloneTree(srcGo, map, pairs);
                foreach (var (src, dst) in pairs)
                {
                    CopyFields(src, dst, map);
                }
                root.name = srcGo.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldPositionStays);
                }
                if (pose != null)
                {
                    root.transform.position = pose.Value.position;
                    root.transform.rotation = pose.Value.rotation;
                }
            }
            finally
            {
                Runtime.EndHold();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name);
            if (src.m_Transform is RectTransform)
            {
                Transform.ReplaceWithRect(go);
            }
            go.m_Transform.CopyFrom(src.m_Transform);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components.Skip(1).ToArray())
            {
                if (!c.m_Destroyed)
                {
                    Component d = Runtime.CreateComponent(go, c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)d).m_Enabled = b.m_Enabled;
                    }
                    map[c] = d;
                    pairs.Add((c, d));
                }
            }
            foreach (Transform child in src.m_Transform.m_Children.ToArray())
            {
                GameObject cg = CloneTree(child.gameObject, map, pairs);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
                Runtime.SetScene(cg, go.m_Scene);
            }
            return go;
        }

        /// <summary>Fields copied: the serialized ones (public or [SerializeField]) of game types; every field of the
        /// engine stand-in's own types past Object/Component/MonoBehaviour (their bookkeeping).</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    bool engineType = k.Assembly == engine;
                    if ((engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) && (Serializable(f.FieldType) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Any struct counts as serializable here; Unity serializes only structs marked
            // [Serializable] and its own built-in types.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    // Listeners added at run time are not serialized: the clone keeps its own (new) event.
                    if (f.GetValue(dst) == null && v != null)
                    {
                        f.SetValue(dst, Activator.CreateInstance(v.GetType(), true));
                    }
                    continue;
                }
                f.SetValue(dst, Copy(v, map, depth));
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case string _:
                    return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    }
                    return na;
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list)
                    {
                        nl.Add(Copy(e, map, depth + 1));
                    }
                    return nl;
            }
            Type t = v.GetType();
            // Past depth 8 a nested object is shared with the original rather than copied; Unity's
            // serializer instead stops at its own depth limit and drops the deeper data.
            if (t.IsValueType || depth > 8)
            {
                return v;
            }
            // The copy keeps the value's run-time type; Unity, without SerializeReference,
            // rebuilds a nested class as the field's declared type, so a derived instance is not
            // preserved.
            object n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }
}
