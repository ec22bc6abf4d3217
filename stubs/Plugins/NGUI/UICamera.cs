// Part of the NGUI stand-in: UICamera (UI event state; typed clicks come in through UICamera.Click) and MouseOrTouch.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The state of one touch, or of the mouse.</summary>
public class MouseOrTouch
{
    public Vector2 pos;
    public Vector2 lastPos;
    public Vector2 delta;
    public Vector2 totalDelta;
    public Camera pressedCam;
    public GameObject last;
    public GameObject current;
    public GameObject pressed;
    public GameObject dragged;
    public float clickTime;
    public bool touchBegan = true;
    public bool pressStarted;
    public bool dragStarted;
}

/// <summary>
/// The camera that delivers UI events. Screen input belongs to the world here, so Raycast never hits
/// the UI; the player's typed "click <path>" comes in through Click, which sends the object
/// OnPress(true), OnPress(false) and OnClick as a tap would.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>Every enabled UICamera.</summary>
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    /// <summary>The camera of the event being processed (kept afterwards, as NGUI does).</summary>
    public static Camera currentCamera;

    /// <summary>The UICamera of the event being processed.</summary>
    public static UICamera current;

    /// <summary>The touch being processed, while an event is delivered.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>Id of the touch being processed: -1 is the left mouse button.</summary>
    public static int currentTouchID = -1;

    /// <summary>The object under the last click or ray.</summary>
    public static GameObject hoveredObject;

    /// <summary>The object that received the last press.</summary>
    public static GameObject selectedObject;

    public static RaycastHit lastHit;
    public static Vector2 lastTouchPosition = Vector2.zero;

    static readonly Dictionary<int, MouseOrTouch> s_touches = new Dictionary<int, MouseOrTouch>();

    /// <summary>Layers this camera sends events to.</summary>
    public int eventReceiverMask = -1;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Update()
    {
        if (currentCamera == null) currentCamera = cachedCamera;
        // As NGUI's touch processing: a touch counts as begun only on the frame it goes down.
        foreach (Touch t in Input.touches) GetTouch(t.fingerId).touchBegan = t.phase == TouchPhase.Began;
        if (s_held != null && Time.frameCount > s_heldFrame + 1) Release();
    }

    /// <summary>Screen input never hits the UI here: typed clicks reach objects through Click.</summary>
    public static bool Raycast(Vector3 inPos)
    {
        hoveredObject = null;
        lastHit = new RaycastHit();
        return false;
    }

    /// <summary>The state of a touch by its id, made on first use.</summary>
    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch touch;
        if (!s_touches.TryGetValue(id, out touch))
        {
            touch = new MouseOrTouch();
            s_touches[id] = touch;
        }
        return touch;
    }

    /// <summary>The UICamera that sees the object's layer, or the first one.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int bit = 1 << layer;
        for (int i = 0; i < list.size; i++)
        {
            UICamera uc = list[i];
            Camera cam = uc.cachedCamera;
            if (cam != null && (cam.cullingMask & bit) != 0 && (uc.eventReceiverMask & bit) != 0) return uc;
        }
        return list.size > 0 ? list[0] : null;
    }

    static GameObject s_held;
    static int s_heldFrame;

    /// <summary>True while a click's press waits for its release.</summary>
    public static bool Busy { get { return s_held != null; } }

    /// <summary>
    /// A click on an object, as a tap on it would give: OnPress(true) now, then OnPress(false) and
    /// OnClick once a whole frame has seen it held (buttons that act while held get that frame).
    /// Returns false, sending nothing, when the object is not active in the hierarchy, when its
    /// UIButton is not enabled, or when its collider is disabled.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return false;
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return false;

        UICamera uc = FindCameraForLayer(go.layer);
        current = uc;
        if (uc != null && uc.cachedCamera != null)
        {
            currentCamera = uc.cachedCamera;
            Vector3 sp = currentCamera.WorldToScreenPoint(go.transform.position);
            lastTouchPosition = new Vector2(sp.x, sp.y);
        }

        MouseOrTouch touch = GetTouch(-1);
        touch.pos = touch.lastPos = lastTouchPosition;
        touch.delta = touch.totalDelta = Vector2.zero;
        touch.pressedCam = currentCamera;
        touch.current = touch.last = go;
        touch.pressed = go;
        touch.dragged = null;
        touch.touchBegan = true;
        touch.pressStarted = true;
        touch.dragStarted = false;

        currentTouchID = -1;
        currentTouch = touch;
        hoveredObject = go;
        lastHit = new RaycastHit { collider = col, point = go.transform.position, distance = 0f };

        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        selectedObject = go;
        touch.touchBegan = false;
        currentTouch = null;
        current = null;
        s_held = go;
        s_heldFrame = Time.frameCount;
        return true;
    }

    /// <summary>The release of a click: OnPress(false), then OnClick if the object is still there.</summary>
    static void Release()
    {
        GameObject go = s_held;
        s_held = null;
        MouseOrTouch touch = GetTouch(-1);
        currentTouchID = -1;
        currentTouch = touch;
        if (go != null)
        {
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (go != null && go.activeInHierarchy)
            {
                touch.clickTime = Time.realtimeSinceStartup;
                go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            }
        }
        touch.pressed = null;
        touch.pressStarted = false;
        currentTouch = null;
    }
}
