// Part of the NGUI stand-in: UIScrollView and UIDragScrollView (state only; nothing scrolls).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Horizontal;

    bool m_captured;
    Vector3 m_startPosition;
    Vector2 m_startClipOffset;

    void Awake() { Capture(); }

    void Capture()
    {
        if (m_captured) return;
        m_captured = true;
        m_startPosition = transform.localPosition;
        UIPanel panel = GetComponent<UIPanel>();
        m_startClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
    }

    /// <summary>Scrolls back to the start: the position (and panel clip offset) the view had at first.</summary>
    public void ResetPosition()
    {
        Capture();
        transform.localPosition = m_startPosition;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = m_startClipOffset;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    /// <summary>The scroll view this item's drags move.</summary>
    public UIScrollView scrollView;
}
