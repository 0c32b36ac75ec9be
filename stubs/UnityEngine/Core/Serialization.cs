// Stand-in for the Unity engine: what Unity's serializer does to script fields. New components get
// empty strings, arrays, lists and [Serializable] objects instead of nulls, and Instantiate copies the
// serialized fields of a GameObject tree, pointing references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] f)) return f;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))
                        && IsSerializable(fi.FieldType))
                        list.Add(fi);
            return cache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Because an array or list is checked only through its element type, nested
            // collections such as arrays of arrays or lists of arrays count as serializable here;
            // Unity's serializer does not serialize those.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine";
        }

        internal static void InitDefaults(object obj, int depth = 0)
        {
            // Nesting stops after 6 levels here, and CopyValue likewise leaves null deeper than 6,
            // whereas Unity's serializer has a depth limit of 10.
            if (depth > 6) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                if (t == typeof(string)) f.SetValue(obj, string.Empty);
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    object v = Activator.CreateInstance(t, true);
                    if (!(v is IList) && !(v is UnityEventBase)) InitDefaults(v, depth + 1);
                    f.SetValue(obj, v);
                }
            }
        }

        internal static Object Instantiate(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map, 0);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Transform t) CopyFields(t, pair.Value, map, 0);
            clone.name = src.name + "(Clone)";
            Engine.roots.Add(clone);
            clone.inScene = true;
            if (clone.activeInHierarchy) Engine.ActivationChanged(clone, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, src.transform is RectTransform, false);
            g.tag = src.tag;
            g.layer = src.layer;
            if (!src.activeSelf) g.SetActive(false);
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null)
            {
                g.transform.parentInternal = parent;
                parent.children.Add(g.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v.GetType().IsValueType) return v;
            if (v is UnityEventBase) return Activator.CreateInstance(v.GetType(), true);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map, depth));
                return copy;
            }
            if (depth > 6) return null;
            object clone = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }
    }
}
