// HOTween (Holoville) stand-in: HOTween.To / HOTween.From and the hidden object that drives the tweens each frame.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Starts tweens. They advance by Time.deltaTime (so they follow Time.timeScale), from the frame
    /// after the one that created them, driven by a hidden "HOTween" object that lives across scenes.
    /// </summary>
    public static class HOTween
    {
        static readonly List<Tweener> s_tweens = new List<Tweener>();
        static HOTweenRunner s_runner;

        /// <summary>Tweens the target's properties from their current values to those in <paramref name="parms"/>.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Add(target, duration, parms, false);
        }

        /// <summary>Sets the target's properties to the values in <paramref name="parms"/> at once and tweens them back to the values they had.</summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            return Add(target, duration, parms, true);
        }

        static Tweener Add(object target, float duration, TweenParms parms, bool isFrom)
        {
            if (target == null || (target is UnityEngine.Object uo && uo == null))
            {
                Debug.LogWarning("HOTween: the tween target is null or destroyed; no tween is made.");
                return null;
            }
            if (parms == null) parms = new TweenParms();
            EnsureRunner();
            Tweener tweener = new Tweener(target, duration, parms, isFrom);
            s_tweens.Add(tweener);
            return tweener;
        }

        static void EnsureRunner()
        {
            if (s_runner != null) return;
            GameObject go = new GameObject("HOTween");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_runner = go.AddComponent<HOTweenRunner>();
        }

        /// <summary>Advances every live tween by one frame; called by the runner's Update.</summary>
        internal static void Tick(float deltaTime)
        {
            int frame = Time.frameCount;
            foreach (Tweener t in s_tweens.ToArray())
            {
                if (t.destroyed || t.m_createdFrame == frame) continue;
                t.Advance(deltaTime);
            }
            s_tweens.RemoveAll(t => t.destroyed);
        }
    }

    /// <summary>One running tween.</summary>
    public class Tweener
    {
        sealed class Channel
        {
            public string name;
            public Func<object> get;
            public Action<object> set;
            public Type type;
            public object given;
            public bool relative;
            public object start;
            public object end;
        }

        const double Epsilon = 1e-6;

        readonly object m_target;
        readonly float m_duration;
        readonly float m_delay;
        readonly EaseType m_ease;
        readonly TweenDelegate.TweenCallback m_onComplete;
        readonly List<Channel> m_channels = new List<Channel>();
        internal readonly int m_createdFrame;
        double m_elapsed;
        bool m_started;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            m_target = target;
            m_duration = duration < 0f ? 0f : duration;
            m_delay = parms.m_delay;
            m_ease = parms.m_ease;
            m_onComplete = parms.m_onComplete;
            m_createdFrame = Time.frameCount;

            foreach (TweenParms.PropSpec spec in parms.m_props)
            {
                Channel c = Bind(target, spec);
                if (c != null) m_channels.Add(c);
            }

            if (isFrom)
            {
                // The given value is where it starts (at once); the current value is where it goes back to.
                foreach (Channel c in m_channels)
                {
                    object current = c.get();
                    object from = TweenValues.Convert(c.given, c.type);
                    c.start = c.relative ? TweenValues.Add(current, from) : from;
                    c.end = current;
                    c.set(c.start);
                }
                m_started = true;
            }
        }

        /// <summary>True once the tween has reached its end.</summary>
        public bool isComplete { get; private set; }

        /// <summary>True once the tween has ended, by completing or by stopping early.</summary>
        public bool destroyed { get; private set; }

        static Channel Bind(object target, TweenParms.PropSpec spec)
        {
            Type tt = target.GetType();
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            Channel c = new Channel { name = spec.name, given = spec.value, relative = spec.relative };
            System.Reflection.PropertyInfo p = null;
            for (Type t = tt; t != null && p == null; t = t.BaseType)
                p = t.GetProperty(spec.name, flags | System.Reflection.BindingFlags.DeclaredOnly);
            if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
            {
                c.type = p.PropertyType;
                c.get = () => p.GetValue(target, null);
                c.set = v => p.SetValue(target, v, null);
            }
            else
            {
                System.Reflection.FieldInfo f = null;
                for (Type t = tt; t != null && f == null; t = t.BaseType)
                    f = t.GetField(spec.name, flags | System.Reflection.BindingFlags.DeclaredOnly);
                if (f == null || f.IsInitOnly)
                {
                    Debug.LogWarning("HOTween: " + tt.Name + " has no writable property or field \"" + spec.name + "\"; it is not tweened.");
                    return null;
                }
                c.type = f.FieldType;
                c.get = () => f.GetValue(target);
                c.set = v => f.SetValue(target, v);
            }
            if (!TweenValues.CanTween(c.type) || TweenValues.Convert(spec.value, c.type) == null)
            {
                Debug.LogWarning("HOTween: \"" + spec.name + "\" of " + tt.Name + " (" + c.type.Name + ") cannot be tweened to "
                    + (spec.value == null ? "null" : spec.value.GetType().Name) + ".");
                return null;
            }
            return c;
        }

        /// <summary>Moves the tween on by <paramref name="deltaTime"/> seconds; ends it when the target is gone or the end is reached.</summary>
        internal void Advance(float deltaTime)
        {
            if (destroyed) return;
            if (m_target is UnityEngine.Object uo && uo == null)
            {
                destroyed = true;
                return;
            }
            m_elapsed += deltaTime;
            if (m_elapsed + Epsilon < m_delay) return;

            bool done;
            try
            {
                if (!m_started)
                {
                    m_started = true;
                    foreach (Channel c in m_channels)
                    {
                        c.start = c.get();
                        object given = TweenValues.Convert(c.given, c.type);
                        c.end = c.relative ? TweenValues.Add(c.start, given) : given;
                    }
                }
                double run = m_elapsed - m_delay;
                done = m_duration <= 0f || run + Epsilon >= m_duration;
                float eased = done ? 1f : Core.Easing.EaseCurves.Evaluate(m_ease, (float)(run / m_duration));
                foreach (Channel c in m_channels)
                    c.set(done ? c.end : TweenValues.Lerp(c.start, c.end, eased));
            }
            catch (Exception e)
            {
                Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                destroyed = true;
                return;
            }

            if (!done) return;
            isComplete = true;
            destroyed = true;
            if (m_onComplete == null) return;
            try
            {
                m_onComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>The arithmetic of the value types a tween can move.</summary>
    static class TweenValues
    {
        /// <summary>
        /// Only these nine types can be tweened in this stub, and Bind refuses any other with a
        /// warning; HOTween itself also moves strings, Color32 and uint values through its plugins.
        /// </summary>
        public static bool CanTween(Type t)
        {
            return t == typeof(float) || t == typeof(double) || t == typeof(int) || t == typeof(Vector2) || t == typeof(Vector3)
                || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Rect);
        }

        /// <summary>The given value as the member's type, or null when it cannot be one.</summary>
        public static object Convert(object v, Type t)
        {
            if (v == null) return null;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(float) || t == typeof(double) || t == typeof(int))
            {
                if (!(v is IConvertible)) return null;
                try { return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture); }
                catch (Exception) { return null; }
            }
            if (t == typeof(Vector3))
            {
                if (v is Vector2 a) return (Vector3)a;
                if (v is Vector4 b) return (Vector3)b;
            }
            if (t == typeof(Vector2))
            {
                if (v is Vector3 a) return (Vector2)a;
                if (v is Vector4 b) return (Vector2)b;
            }
            if (t == typeof(Vector4))
            {
                if (v is Vector3 a) return (Vector4)a;
                if (v is Vector2 b) return (Vector4)b;
            }
            if (t == typeof(Quaternion) && v is Vector3 euler) return Quaternion.Euler(euler);
            return null;
        }

        public static object Add(object a, object b)
        {
            switch (a)
            {
                case float f: return f + (float)b;
                case double d: return d + (double)b;
                case int i: return i + (int)b;
                case Vector2 v2: return v2 + (Vector2)b;
                case Vector3 v3: return v3 + (Vector3)b;
                case Vector4 v4: return v4 + (Vector4)b;
                case Color c: Color o = (Color)b; return new Color(c.r + o.r, c.g + o.g, c.b + o.b, c.a + o.a);
                case Quaternion q: return q * (Quaternion)b;
                case Rect r: Rect s = (Rect)b; return new Rect(r.x + s.x, r.y + s.y, r.width + s.width, r.height + s.height);
            }
            return b;
        }

        /// <summary>Unclamped interpolation, so eases that overshoot (Back, Elastic) go past the end and return.</summary>
        public static object Lerp(object a, object b, float t)
        {
            switch (a)
            {
                case float f: return f + ((float)b - f) * t;
                case double d: return d + ((double)b - d) * t;
                case int i: return (int)Math.Round(i + ((int)b - i) * (double)t);
                case Vector2 v2: { Vector2 e = (Vector2)b; return new Vector2(v2.x + (e.x - v2.x) * t, v2.y + (e.y - v2.y) * t); }
                case Vector3 v3: { Vector3 e = (Vector3)b; return new Vector3(v3.x + (e.x - v3.x) * t, v3.y + (e.y - v3.y) * t, v3.z + (e.z - v3.z) * t); }
                case Vector4 v4: { Vector4 e = (Vector4)b; return new Vector4(v4.x + (e.x - v4.x) * t, v4.y + (e.y - v4.y) * t, v4.z + (e.z - v4.z) * t, v4.w + (e.w - v4.w) * t); }
                case Color c: { Color e = (Color)b; return new Color(c.r + (e.r - c.r) * t, c.g + (e.g - c.g) * t, c.b + (e.b - c.b) * t, c.a + (e.a - c.a) * t); }
                case Quaternion q: return Quaternion.SlerpUnclamped(q, (Quaternion)b, t);
                case Rect r: { Rect e = (Rect)b; return new Rect(r.x + (e.x - r.x) * t, r.y + (e.y - r.y) * t, r.width + (e.width - r.width) * t, r.height + (e.height - r.height) * t); }
            }
            return t < 1f ? a : b;
        }
    }
}

namespace Holoville.HOTween.Core
{
    /// <summary>The hidden component on the "HOTween" object that advances the tweens each frame.</summary>
    sealed class HOTweenRunner : MonoBehaviour
    {
        /// <summary>
        /// Only Update drives tweens here; HOTween also offers tweens run in LateUpdate, in
        /// FixedUpdate or on unscaled time through its UpdateType setting.
        /// </summary>
        void Update() { Holoville.HOTween.HOTween.Tick(Time.deltaTime); }
    }
}
