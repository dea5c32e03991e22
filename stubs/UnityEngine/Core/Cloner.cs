// Plain stand-in for Unity's Instantiate copy (engine not on any registry): serialized fields copied,
// references inside the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static object NewInstance(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObject(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            Transform t = root.transform;
            if (parent != null)
            {
                if (worldPositionStays && !position.HasValue)
                {
                    Vector3 pos = source.transform.position; Quaternion rot = source.transform.rotation;
                    t.m_parent = parent; parent.m_children.Add(t);
                    t.position = pos; t.rotation = rot;
                }
                else { t.m_parent = parent; parent.m_children.Add(t); }
            }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            PlayerLoop.RefreshActive(root);
            return root;
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            Transform st = source.transform;
            var tr = (Transform)NewInstance(st.GetType());
            var go = new GameObject(source.name, source.activeSelf, tr) { tag = source.tag, layer = source.layer };
            tr.localPosition = st.localPosition; tr.localRotation = st.localRotation; tr.localScale = st.localScale;
            if (st is RectTransform sr && tr is RectTransform r)
            {
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
            }
            map[source] = go;
            map[st] = tr;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)NewInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.AttachClone(copy);
                PlayerLoop.Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CloneObject(child.gameObject, map);
                cc.transform.m_parent = tr;
                tr.m_children.Add(cc.transform);
            }
            return go;
        }

        // Unity's serializer never leaves a serialized field of a [Serializable] class, array or list null.
        internal static void InitSerializedFields(object obj, int depth = 0)
        {
            // Nested objects are filled only eight levels down (depth 0 to 7), whereas Unity's
            // serializer goes ten levels before it stops.
            if (depth > 7) return;
            for (Type t = obj.GetType(); !StopAt(t) && t.Assembly != s_engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly || f.GetValue(obj) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray && Copyable(ft)) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Copyable(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && Copyable(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        f.SetValue(obj, value);
                        InitSerializedFields(value, depth + 1);
                    }
                }
        }

        static bool StopAt(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(Object) || t == typeof(ScriptableObject) || t == typeof(Transform);
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); !StopAt(t); t = t.BaseType)
            {
                bool engine = t.Assembly == s_engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized)) continue;
                    if (f.IsInitOnly && !engine) continue;
                    if (!Copyable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Copyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
            return t.IsSerializable || t.Assembly == s_engine;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object clone) ? clone : o;
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            // Reference sharing is kept here. If two fields point at one [Serializable] object,
            // array or list, the clone's two fields point at one copy, and a cycle is copied as a
            // cycle. Unity's serializer stores such values inline, so each field gets its own
            // separate copy.
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType && (t.Assembly == s_engine || !t.IsSerializable)) return value;
            object result = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewInstance(t);
            map[value] = result;
            CopyFields(value, result, map);
            return result;
        }
    }
}
