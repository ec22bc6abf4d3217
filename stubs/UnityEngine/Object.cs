// Unity engine stand-in: the base of every engine object, with Unity's null semantics
// (a destroyed object compares equal to null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = string.Empty;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value ?? string.Empty; }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return m_id; }

        public override string ToString() { return m_name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Runtime.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A component, or a GameObject under a parent, marks the root of its hierarchy here,
            // whereas Unity only logs a warning and keeps nothing for an object that is not a
            // root.
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.GetComponents(type)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    /// <summary>Unity's ScriptableObject: a data asset.</summary>
    public class ScriptableObject : Object { }
}
