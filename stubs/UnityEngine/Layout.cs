// Unity engine stand-in: reads the plain JSON layouts that stand in for scenes, prefabs and assets
// (see DESIGN.md, "Layouts"). An object: name, optional active/layer/tag, components (type name ->
// serialized fields), children. A field value: number, string, bool, array, [x,y,z] for a vector,
// a nested object for a [Serializable] class, "@path/to/object" for a reference within the layout.
// An asset: {"type": "...", "name": "...", "fields": {...}}; in a field, an asset of the field's
// type may also be written {"name": "...", <field>: <value>...}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public static class Layout
    {
        class Context
        {
            public string source;
            public List<GameObject> sceneRoots;
            public GameObject prefabRoot;
            public readonly List<Action> jobs = new List<Action>();
        }

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static readonly Dictionary<string, MemberInfo> s_members = new Dictionary<string, MemberInfo>();

        /// <summary>Builds the root objects of a scene layout (a JSON array of objects), not yet in the scene.</summary>
        public static List<GameObject> ReadScene(string json, string source)
        {
            JsonData data = JsonMapper.ToObject(json);
            Context ctx = new Context { source = source, sceneRoots = new List<GameObject>() };
            foreach (JsonData node in data) ctx.sceneRoots.Add(Build(node, null, ctx));
            Finish(ctx);
            return ctx.sceneRoots;
        }

        /// <summary>Reads the main asset of a bundle or resource: a prefab (an object layout) or an asset.</summary>
        public static Object ReadAsset(string json, string source)
        {
            JsonData data = JsonMapper.ToObject(json);
            Context ctx = new Context { source = source };
            Object result;
            if (Has(data, "type")) result = BuildAsset(data, ctx);
            else result = ctx.prefabRoot = Build(data, null, ctx);
            Finish(ctx);
            return result;
        }

        static void Finish(Context ctx)
        {
            foreach (Action job in ctx.jobs) job();
        }

        static bool Has(JsonData d, string key) { return d.IsObject && d.Keys.Contains(key); }

        static Object BuildAsset(JsonData node, Context ctx)
        {
            Type t = ResolveType((string)node["type"], ctx);
            Object asset = (Object)Activator.CreateInstance(t, true);
            asset.name = Has(node, "name") ? (string)node["name"] : t.Name;
            if (Has(node, "fields")) AssignFields(asset, node["fields"], ctx);
            return asset;
        }

        /// <summary>An asset written in place, of the field's type: its name and fields side by side.</summary>
        static Object BuildInline(JsonData node, Type t, Context ctx)
        {
            Object asset = (Object)Activator.CreateInstance(t, true);
            foreach (string key in node.Keys)
            {
                if (key == "name") asset.name = (string)node[key];
                else
                {
                    FieldInfo f = FindMember(t, key) as FieldInfo;
                    if (f == null) throw Error(ctx, t.Name + " has no field " + key);
                    f.SetValue(asset, Convert(node[key], f.FieldType, ctx));
                }
            }
            return asset;
        }

        static GameObject Build(JsonData node, Transform parent, Context ctx)
        {
            GameObject go = new GameObject(Has(node, "name") ? (string)node["name"] : "GameObject", true);
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            if (Has(node, "active")) go.m_activeSelf = (bool)node["active"];
            if (Has(node, "layer")) go.layer = node["layer"].IsString ? LayerMask.NameToLayer((string)node["layer"]) : (int)node["layer"];
            if (Has(node, "tag")) go.tag = (string)node["tag"];
            if (Has(node, "components"))
            {
                JsonData comps = node["components"];
                foreach (string typeName in comps.Keys)
                {
                    Type t = ResolveType(typeName, ctx);
                    if (!typeof(Component).IsAssignableFrom(t)) throw Error(ctx, typeName + " is not a component");
                    Component c = go.AddComponentRaw(t);
                    JsonData fields = comps[typeName];
                    if (fields != null && fields.IsObject) ctx.jobs.Add(() => AssignFields(c, fields, ctx));
                }
            }
            if (Has(node, "children"))
                foreach (JsonData child in node["children"]) Build(child, go.transform, ctx);
            return go;
        }

        static Exception Error(Context ctx, string message) { return new FormatException("layout " + ctx.source + ": " + message); }

        static Type ResolveType(string name, Context ctx)
        {
            Type t = FindType(name);
            if (t == null) throw Error(ctx, "unknown type " + name);
            return t;
        }

        /// <summary>Finds a type by its name in the loaded assemblies (UnityEngine first).</summary>
        public static Type FindType(string name)
        {
            Type t;
            if (s_types.TryGetValue(name, out t)) return t;
            t = typeof(Object).Assembly.GetType("UnityEngine." + name);
            if (t == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = asm.GetType(name);
                    if (t != null) break;
                }
            }
            if (t != null) s_types[name] = t;
            return t;
        }

        static MemberInfo FindMember(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MemberInfo m;
            if (s_members.TryGetValue(key, out m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetField(name, flags);
                if (m == null)
                {
                    PropertyInfo p = t.GetProperty(name, flags);
                    if (p != null && p.CanWrite) m = p;
                }
            }
            s_members[key] = m;
            return m;
        }

        static void AssignFields(object target, JsonData fields, Context ctx)
        {
            foreach (string key in fields.Keys)
            {
                MemberInfo m = FindMember(target.GetType(), key);
                if (m == null) throw Error(ctx, target.GetType().Name + " has no field " + key);
                if (m is FieldInfo f) f.SetValue(target, Convert(fields[key], f.FieldType, ctx));
                else
                {
                    PropertyInfo p = (PropertyInfo)m;
                    p.SetValue(target, Convert(fields[key], p.PropertyType, ctx));
                }
            }
        }

        static float F(JsonData d) { return d.IsDouble ? (float)(double)d : d.IsLong ? (long)d : (int)d; }

        static object Convert(JsonData v, Type t, Context ctx)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.IsObject) return Has(v, "type") ? BuildAsset(v, ctx) : BuildInline(v, t, ctx);
                string s = (string)v;
                if (!s.StartsWith("@"))
                {
                    Object placeholder = (Object)Activator.CreateInstance(t, true);
                    placeholder.name = s;
                    return placeholder;
                }
                GameObject go = ResolvePath(s.Substring(1), ctx);
                if (t == typeof(GameObject) || t == typeof(Object)) return go;
                Component c = go.GetComponent(t);
                if (c == null) throw Error(ctx, s + " has no " + t.Name);
                return c;
            }
            if (t == typeof(string)) return v.IsString ? (string)v : v.ToJson();
            if (t == typeof(int)) return v.IsInt ? (int)v : v.IsLong ? (int)(long)v : (int)(double)v;
            if (t == typeof(float)) return F(v);
            if (t == typeof(double)) return v.IsDouble ? (double)v : F(v);
            if (t == typeof(long)) return v.IsLong ? (long)v : v.IsInt ? (int)v : (long)(double)v;
            if (t == typeof(bool)) return (bool)v;
            if (t == typeof(byte) || t == typeof(short) || t == typeof(uint) || t == typeof(ushort))
                return System.Convert.ChangeType(v.IsInt ? (int)v : (long)v, t);
            if (t.IsEnum) return v.IsString ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t == typeof(Vector2)) return new Vector2(F(v[0]), F(v[1]));
            if (t == typeof(Vector3)) return new Vector3(F(v[0]), F(v[1]), v.Count > 2 ? F(v[2]) : 0f);
            if (t == typeof(Vector4)) return new Vector4(F(v[0]), F(v[1]), F(v[2]), F(v[3]));
            if (t == typeof(Quaternion))
                return v.Count == 4 ? new Quaternion(F(v[0]), F(v[1]), F(v[2]), F(v[3])) : Quaternion.Euler(F(v[0]), F(v[1]), F(v[2]));
            if (t == typeof(Color)) return new Color(F(v[0]), F(v[1]), F(v[2]), v.Count > 3 ? F(v[3]) : 1f);
            if (t == typeof(Rect)) return new Rect(F(v[0]), F(v[1]), F(v[2]), F(v[3]));
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                Array a = Array.CreateInstance(e, v.Count);
                for (int i = 0; i < v.Count; i++) a.SetValue(Convert(v[i], e, ctx), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                for (int i = 0; i < v.Count; i++) list.Add(Convert(v[i], e, ctx));
                return list;
            }
            if (t == typeof(object)) return Plain(v);
            object instance = Activator.CreateInstance(t, true);
            AssignFields(instance, v, ctx);
            return instance;
        }

        /// <summary>Plain .NET values for untyped fields: int, long, double, string, bool, object[], Dictionary.</summary>
        static object Plain(JsonData v)
        {
            if (v == null) return null;
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            if (v.IsDouble) return (double)v;
            if (v.IsString) return (string)v;
            if (v.IsBoolean) return (bool)v;
            if (v.IsArray)
            {
                object[] a = new object[v.Count];
                for (int i = 0; i < v.Count; i++) a[i] = Plain(v[i]);
                return a;
            }
            Dictionary<string, object> d = new Dictionary<string, object>();
            foreach (string k in v.Keys) d[k] = Plain(v[k]);
            return d;
        }

        static GameObject ResolvePath(string path, Context ctx)
        {
            Transform found = null;
            if (ctx.sceneRoots != null)
            {
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                GameObject root = ctx.sceneRoots.Find(r => r.name == rootName);
                if (root != null) found = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
            }
            else if (ctx.prefabRoot != null)
            {
                found = path.Length == 0 ? ctx.prefabRoot.transform : ctx.prefabRoot.transform.Find(path);
            }
            if (found == null) throw Error(ctx, "no object at @" + path);
            return found.gameObject;
        }
    }
}
