// Unity engine stand-in: Animator and clips. Nothing moves; an Animator knows the state it was told
// to play and how far it is into it. The states a layout declares (name, length, loop, events) set
// the length, and their events are sent to the object's scripts once their time has passed, as the
// clip would. An undeclared state lasts one second and does not loop. The first declared state is
// the default one, played when the Animator is enabled.
using System;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimationInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name) { return m_name != null && Animator.StripLayer(name) == m_name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public AnimatorCullingMode cullingMode;
        public float speed = 1f;
        /// <summary>The states of the controller, as a layout declares them (clip name, length, loop, events).</summary>
        public AnimationClip[] states = new AnimationClip[0];

        string m_state;
        float m_time;

        internal static string StripLayer(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(dot + 1);
        }

        AnimationClip Clip(string state)
        {
            foreach (AnimationClip c in states) if (c != null && c.name == state) return c;
            return null;
        }

        float Length(string state) { AnimationClip c = Clip(state); return c == null ? 1f : Mathf.Max(c.length, 0.0001f); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = StripLayer(stateName);
            m_time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Length(m_state);
            Runtime.TrackAnimator(this);
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = m_state == null ? 1f : Length(m_state);
            AnimationClip c = m_state == null ? null : Clip(m_state);
            return new AnimatorStateInfo { m_name = m_state, normalizedTime = m_time / length, length = length, loop = c != null && c.loop };
        }

        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
        {
            if (m_state == null) return new AnimationInfo[0];
            return new[] { new AnimationInfo { clip = Clip(m_state) ?? new AnimationClip { name = m_state }, weight = 1f } };
        }

        /// <summary>Starts the default state (the first declared) when enabled, as a controller does.</summary>
        void OnEnable()
        {
            if (m_state == null && states.Length > 0 && states[0] != null) Play(states[0].name);
        }

        public void Rebind()
        {
            m_state = null;
            m_time = 0f;
            OnEnable();
        }

        /// <summary>Advances the current state and fires the events whose time has passed.</summary>
        internal void Tick()
        {
            if (m_state == null || !isActiveAndEnabled) return;
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            if (dt <= 0f) return;
            string state = m_state;
            float before = m_time;
            m_time += dt;
            AnimationClip clip = Clip(state);
            if (clip == null || clip.events.Length == 0) return;
            float length = Length(state);
            foreach (AnimationEvent e in clip.events)
            {
                if (!clip.loop)
                {
                    if (before < e.time && m_time >= e.time) Fire(e);
                    continue;
                }
                float start = Mathf.Floor(before / length) * length;
                for (float at = start + e.time; at <= m_time; at += length)
                    if (at > before) Fire(e);
            }
        }

        void Fire(AnimationEvent e)
        {
            object arg = e.stringParameter != null ? (object)e.stringParameter : e.floatParameter != 0f ? (object)e.floatParameter : e.intParameter;
            gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
