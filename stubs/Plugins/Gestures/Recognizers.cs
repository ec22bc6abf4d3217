// FingerGestures stand-in: the recognizer components (GestureRecognizer, SwipeRecognizer, DragRecognizer).
using UnityEngine;

/// <summary>
/// A component that watches the mouse (UnityEngine.Input) each frame and sends its gesture message
/// (SendMessage, no receiver required) to its own GameObject, or to EventMessageTarget when set.
/// </summary>
public abstract class GestureRecognizer : MonoBehaviour
{
    /// <summary>The message sent; empty means the recognizer's default ("OnSwipe", "OnDrag").</summary>
    public string EventMessageName;

    /// <summary>The object the message goes to; null means this component's own GameObject.</summary>
    public GameObject EventMessageTarget;

    public bool UseSendMessage = true;

    protected abstract string DefaultMessageName { get; }

    bool m_tracking;

    void Update()
    {
        FingerGestures.Finger finger = FingerGestures.Mouse;
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            finger.IsDown = true;
            finger.StartPosition = pos;
            finger.Position = pos;
            m_tracking = true;
            OnPress(finger, pos);
            return;
        }
        if (!m_tracking) return;
        finger.Position = pos;
        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            finger.IsDown = false;
            m_tracking = false;
            OnRelease(finger, pos);
            return;
        }
        OnHeld(finger, pos);
    }

    void OnDisable()
    {
        m_tracking = false;
        OnCancel();
    }

    /// <summary>Called when the recognizer is disabled in the middle of a press.</summary>
    protected virtual void OnCancel() { }

    protected abstract void OnPress(FingerGestures.Finger finger, Vector2 pos);
    protected abstract void OnHeld(FingerGestures.Finger finger, Vector2 pos);
    protected abstract void OnRelease(FingerGestures.Finger finger, Vector2 pos);

    protected void Raise(Gesture gesture)
    {
        gesture.Recognizer = this;
        if (!UseSendMessage) return;
        GameObject to = EventMessageTarget != null ? EventMessageTarget : gameObject;
        string message = string.IsNullOrEmpty(EventMessageName) ? DefaultMessageName : EventMessageName;
        to.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The object hit by a ray from the main camera through a screen point, or null.</summary>
    protected static GameObject PickObject(Vector2 screenPos)
    {
        Camera cam = Camera.main;
        if (cam == null) return null;
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, float.PositiveInfinity, cam.cullingMask & Physics.DefaultRaycastLayers))
            return hit.collider.gameObject;
        return null;
    }

    /// <summary>The time base of gestures: real input time, unaffected by Time.timeScale.</summary>
    protected static float Now { get { return Time.unscaledTime; } }
}

/// <summary>Recognizes a swipe: a press, a move of at least MinDistance pixels, and a release within MaxDuration seconds.</summary>
public class SwipeRecognizer : GestureRecognizer
{
    public float MinDistance = 50f;
    public float MaxDuration = 1f;

    Vector2 m_start;
    float m_startTime;
    GameObject m_selection;

    protected override string DefaultMessageName { get { return "OnSwipe"; } }

    protected override void OnPress(FingerGestures.Finger finger, Vector2 pos)
    {
        m_start = pos;
        m_startTime = Now;
        m_selection = PickObject(pos);
    }

    protected override void OnHeld(FingerGestures.Finger finger, Vector2 pos) { }

    protected override void OnRelease(FingerGestures.Finger finger, Vector2 pos)
    {
        Vector2 move = pos - m_start;
        float duration = Now - m_startTime;
        float distance = move.magnitude;
        if (distance < MinDistance || duration > MaxDuration) return;
        FingerGestures.SwipeDirection dir;
        if (Mathf.Abs(move.x) >= Mathf.Abs(move.y)) dir = move.x > 0f ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
        else dir = move.y > 0f ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
        Raise(new SwipeGesture
        {
            Fingers = new[] { finger },
            StartPosition = m_start,
            Position = pos,
            Selection = m_selection,
            Direction = dir,
            Move = move,
            Duration = duration,
            Velocity = duration > 0f ? distance / duration : 0f,
        });
    }
}

/// <summary>
/// Recognizes a drag: Started on the first frame the held press has moved more than MoveTolerance
/// pixels, Updated on each later frame it moves, Ended on release.
/// </summary>
public class DragRecognizer : GestureRecognizer
{
    public float MoveTolerance = 5f;

    Vector2 m_start, m_last;
    GameObject m_selection;
    bool m_dragging;

    protected override string DefaultMessageName { get { return "OnDrag"; } }

    protected override void OnPress(FingerGestures.Finger finger, Vector2 pos)
    {
        m_start = m_last = pos;
        m_selection = PickObject(pos);
        m_dragging = false;
    }

    protected override void OnHeld(FingerGestures.Finger finger, Vector2 pos)
    {
        if (!m_dragging)
        {
            if ((pos - m_start).magnitude <= MoveTolerance) return;
            m_dragging = true;
            Send(finger, ContinuousGesturePhase.Started, pos);
            return;
        }
        if (pos != m_last) Send(finger, ContinuousGesturePhase.Updated, pos);
    }

    protected override void OnRelease(FingerGestures.Finger finger, Vector2 pos)
    {
        if (!m_dragging) return;
        m_dragging = false;
        Send(finger, ContinuousGesturePhase.Ended, pos);
    }

    protected override void OnCancel() { m_dragging = false; }

    void Send(FingerGestures.Finger finger, ContinuousGesturePhase phase, Vector2 pos)
    {
        DragGesture g = new DragGesture
        {
            Fingers = new[] { finger },
            StartPosition = m_start,
            Position = pos,
            Selection = m_selection,
            Phase = phase,
            DeltaMove = pos - m_last,
            TotalMove = pos - m_start,
        };
        m_last = pos;
        Raise(g);
    }
}
