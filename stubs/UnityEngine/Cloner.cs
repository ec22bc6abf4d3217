// Unity engine stand-in: Object.Instantiate. Deep-copies a hierarchy and the serialized fields of its
// components (public or [SerializeField], not [NonSerialized]); references to objects inside the
// copied hierarchy are remapped to their copies, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)CloneSerializable(original, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(srcGo, null, map);
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component src && !(src is Transform)) CopyFields(src, kv.Value, map);
            clone.name = srcGo.name + "(Clone)";
            Runtime.AdoptIntoScene(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_activeSelf = src.m_activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (parent != null)
            {
                dst.transform.m_parent = parent;
                parent.m_children.Add(dst.transform);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = dst;
                dst.m_components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledRaw(b.enabled);
            }
            foreach (Transform child in src.transform.m_children)
                if (!child.m_destroyed) CloneTree(child.m_gameObject, dst.transform, map);
            return dst;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_fields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object value;
                if (TryClone(f.GetValue(src), f.FieldType, map, out value)) f.SetValue(dst, value);
            }
        }

        static object CloneSerializable(object src, Dictionary<object, object> map)
        {
            object dst = Activator.CreateInstance(src.GetType(), true);
            map[src] = dst;
            CopyFields(src, dst, map);
            return dst;
        }

        static bool TryClone(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null) return true;
            if (value is Object o)
            {
                object mapped;
                result = o.m_destroyed ? null : map.TryGetValue(o, out mapped) ? mapped : o;
                return true;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (value is Array a)
            {
                Type e = t.GetElementType();
                Array copy = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object item;
                    if (TryClone(a.GetValue(i), e, map, out item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                foreach (object item in (IList)value)
                {
                    object c;
                    copy.Add(TryClone(item, e, map, out c) ? c : null);
                }
                result = copy;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass)
            {
                object mapped;
                // Two fields that point at one [Serializable] object keep sharing its copy here,
                // whereas Unity's serializer writes such objects inline, so its clone gives each
                // field its own instance.
                result = map.TryGetValue(value, out mapped) ? mapped : CloneSerializable(value, map);
                return true;
            }
            // Values of other types are left out, so the clone keeps whatever its constructor set
            // for them.
            return false;
        }
    }
}
