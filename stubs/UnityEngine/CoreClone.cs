// Stands in for the Unity engine: Object.Instantiate, copying objects the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject tree or an asset. Fields copied: every field of stand-in types, and the public or
    /// [SerializeField] non-readonly fields of script types; others keep their initial value. References into
    /// the cloned tree (also inside arrays, lists, dictionaries, [Serializable] objects and delegates) point at
    /// the clones; Serializable objects, arrays and collections are copied, other objects shared.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags AnyInstance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        private static readonly Assembly s_stubs = typeof(Object).Assembly;

        /// <summary>
        /// Unlike Unity's serializer, this copies dictionaries, shares multidimensional arrays, and
        /// keeps an object held by two fields as one shared copy. Unity leaves dictionary and
        /// multidimensional array fields at their initial value and gives each field that holds a
        /// [Serializable] class its own copy.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if (srcRoot == null)
            {
                Object asset = (Object)New(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            List<GameObject> sources = new List<GameObject>();
            GameObject root = CloneTree(srcRoot, null, map, sources);
            root.name = srcRoot.name + "(Clone)";
            root.m_transform.m_localPosition = srcRoot.m_transform.position;
            root.m_transform.m_localRotation = srcRoot.m_transform.rotation;
            foreach (GameObject src in sources)
            {
                foreach (Component c in src.m_components)
                {
                    if (c is Transform) continue;
                    Component copy = (Component)map[c];
                    Behaviour b = c as Behaviour;
                    if (b != null) ((Behaviour)copy).enabled = b.enabled;
                    CopyFields(c, copy, map);
                }
            }
            foreach (GameObject src in sources) ((GameObject)map[src]).m_activeSelf = src.activeSelf;
            EngineLoop.OnActiveChanged(root, false);
            return (Object)map[original];
        }

        /// <summary>Makes the objects and components (fields not yet copied), all inactive.</summary>
        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> sources)
        {
            GameObject go = src.m_transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_activeSelf = false;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            sources.Add(src);
            go.m_transform.m_localPosition = src.m_transform.m_localPosition;
            go.m_transform.m_localRotation = src.m_transform.m_localRotation;
            if (parent != null)
            {
                go.m_transform.m_parent = parent;
                parent.m_children.Add(go.m_transform);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component copy = (Component)New(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_transform.m_children) CloneTree(child.m_gameObject, go.m_transform, map, sources);
            return go;
        }

        private static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool stub = t.Assembly == s_stubs;
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!stub && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object || v is string) return v;
            Type t = v.GetType();
            if (t.IsValueType)
            {
                // Structs outside System and UnityEngine are copied field by field whether or not
                // they are [Serializable], while Unity copies only [Serializable] ones.
                if (t.IsPrimitive || t.IsEnum || t.Namespace == "UnityEngine" || (t.Namespace ?? "").StartsWith("System")) return v;
                CopyFields(v, v, map); // v is a boxed copy already
                return v;
            }
            Delegate d = v as Delegate;
            if (d != null)
            {
                Delegate result = null;
                // Each invocation whose target lies in the cloned tree is rebound to that target's
                // copy, whereas Unity does not copy plain delegate fields at all, so they keep
                // their initial value.
                foreach (Delegate one in d.GetInvocationList())
                {
                    object target;
                    Delegate next = one.Target != null && map.TryGetValue(one.Target, out target)
                        ? Delegate.CreateDelegate(one.GetType(), target, one.Method) : one;
                    result = Delegate.Combine(result, next);
                }
                return result;
            }
            Array array = v as Array;
            if (array != null)
            {
                if (array.Rank != 1) return v;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[v] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in (IDictionary)v) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            if (t.Assembly == s_stubs || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")))
            {
                object copy = New(t);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
