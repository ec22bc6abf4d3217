// Part of the NGUI stand-in: UITweener, the base of the tweens, played frame by frame in Update.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween plays over real frames in its Update (on the unscaled clock unless ignoreTimeScale is off)
/// and applies its value each frame; when a Once tween ends it disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    /// <summary>The tween whose onFinished delegates are running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public bool steeperCurves;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool m_started;
    float m_startTime;
    float m_factor;
    float m_direction = 1f;

    /// <summary>Factor change per second, signed by the play direction.</summary>
    public float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * m_direction; }
    }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!m_started)
        {
            m_started = true;
            m_startTime = time + delay;
        }
        if (time < m_startTime) return;

        m_factor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (m_factor > 1f || m_factor < 0f) m_factor -= Mathf.Floor(m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = 2f - m_factor;
                m_direction = -m_direction;
            }
            else if (m_factor < 0f)
            {
                m_factor = -m_factor;
                m_direction = -m_direction;
            }
            m_factor = Mathf.Clamp01(m_factor);
        }

        bool ended = style == Style.Once && (duration <= 0f || (m_direction > 0f ? m_factor >= 1f : m_factor <= 0f));
        if (!ended)
        {
            Sample(m_factor, false);
            return;
        }

        m_factor = Mathf.Clamp01(m_factor);
        Sample(m_factor, true);
        enabled = false;
        Finish();
    }

    /// <summary>Runs the onFinished delegates once. A list set by one of them (SetOnFinished) replaces this one.</summary>
    void Finish()
    {
        List<EventDelegate> running = onFinished;
        if (running == null || running.Count == 0) return;
        UITweener previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(running);
        }
        finally
        {
            current = previous;
        }
    }

    /// <summary>Applies the value at a factor, shaped by the method.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        float v;
        switch (method)
        {
            case Method.EaseIn:
                v = 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
                if (steeperCurves) v = v * v;
                break;
            case Method.EaseOut:
                v = Mathf.Sin(f * Mathf.PI * 0.5f);
                if (steeperCurves) v = 1f - (1f - v) * (1f - v);
                break;
            case Method.EaseInOut:
                v = 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
                if (steeperCurves) v = v < 0.5f ? 2f * v * v : 1f - 2f * (1f - v) * (1f - v);
                break;
            case Method.BounceIn:
                v = 1f - Bounce(1f - f);
                break;
            case Method.BounceOut:
                v = Bounce(f);
                break;
            default:
                v = f;
                break;
        }
        OnUpdate(v, isFinished);
    }

    /// <summary>A ball dropped from 1 to 0 that bounces three times, as a 0..1 curve.</summary>
    static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) return k * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    /// <summary>Applies the shaped factor (0 at from, 1 at to) to the target.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Plays from the current factor towards the end (forward) or the start, enabling the tween.</summary>
    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Goes back to the start of the current direction, applies that value and waits the delay again.</summary>
    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = m_direction < 0f ? 1f : 0f;
        Sample(m_factor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished = new List<EventDelegate>();
        EventDelegate.Add(onFinished, del);
    }
}
