// Stand-in for the Unity engine, written for this build: Instantiate (deep copy of a tree, serialized fields copied, references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return InstantiateTree(go, parent, worldPositionStays, position, rotation, out _);
            if (original is Component c)
            {
                InstantiateTree(c.gameObject, parent, worldPositionStays, position, rotation, out Dictionary<Object, Object> map);
                return map[c];
            }
            Object copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject InstantiateTree(GameObject src, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyNodes(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component sc && !(sc is Transform))
                    CopyFields(sc, pair.Value, sc.GetType(), map, 0);
            clone.name = src.name + "(Clone)";
            if (!Object.IsNull(parent)) clone.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            Engine.MakeLive(clone);
            Engine.RefreshTree(clone);
            return clone;
        }

        static GameObject CopyNodes(GameObject src, GameObject parentClone, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parentClone != null)
            {
                t.m_Parent = parentClone.transform;
                parentClone.transform.m_Children.Add(t);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
                CopyNodes(child.m_GameObject, go, map);
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // This stub counts nested arrays and lists (int[][], List<List<int>>) as serialized
            // and copies them, while Unity does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsInterface || t.IsAbstract) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (IsSerialized(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                try { f.SetValue(dst, CopyValue(f.GetValue(src), map, depth)); }
                catch (Exception e) { Debug.LogWarning("Instantiate: cannot copy " + type.Name + "." + f.Name + ": " + e.Message); }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // In this stub, a null field stays null in the clone. Unity's serializer gives the
            // clone an empty string, an empty array or list, or a new instance of a serializable
            // class instead.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (depth > 8) return value;
            object obj = Activator.CreateInstance(t, true);
            CopyFields(value, obj, t, map, depth + 1);
            return obj;
        }
    }
}
