// Unity engine stand-in: Input, fed by the player stand-in's typed input. Each queued action takes
// one frame: a mouse press, move or release at a screen point, or a key press (down, then up on the
// next frame). The finger is reported both as the mouse and as touch 0, as on a device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        enum Kind { Down, Move, Up, Key }

        struct Action
        {
            public Kind kind;
            public Vector3 position;
            public KeyCode key;
        }

        static readonly Queue<Action> s_queue = new Queue<Action>();
        static bool s_mouseHeld, s_mouseDown, s_mouseUp;
        static Vector3 s_mousePosition, s_lastMousePosition;
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Acceleration is always zero in this stub; Unity reports the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static void QueueMouseDown(Vector3 position) { s_queue.Enqueue(new Action { kind = Kind.Down, position = position }); }
        public static void QueueMouseMove(Vector3 position) { s_queue.Enqueue(new Action { kind = Kind.Move, position = position }); }
        public static void QueueMouseUp(Vector3 position) { s_queue.Enqueue(new Action { kind = Kind.Up, position = position }); }
        public static void QueueKey(KeyCode key) { s_queue.Enqueue(new Action { kind = Kind.Key, key = key }); }

        /// <summary>True while queued actions remain to be played.</summary>
        public static bool Busy { get { return s_queue.Count > 0 || s_held.Count > 0; } }

        internal static void BeginFrame()
        {
            s_lastMousePosition = s_mousePosition;
            foreach (KeyCode k in s_held) s_up.Add(k);
            s_held.Clear();
            if (s_queue.Count == 0) return;
            Action a = s_queue.Dequeue();
            switch (a.kind)
            {
                case Kind.Down: s_mousePosition = s_lastMousePosition = a.position; s_mouseDown = s_mouseHeld = true; break;
                case Kind.Move: s_mousePosition = a.position; break;
                case Kind.Up: s_mousePosition = a.position; s_mouseUp = true; s_mouseHeld = false; break;
                case Kind.Key: s_down.Add(a.key); s_held.Add(a.key); break;
            }
        }

        internal static void EndFrame()
        {
            s_mouseDown = s_mouseUp = false;
            s_down.Clear();
            s_up.Clear();
        }

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        /// <summary>
        /// Buttons 1 and 2 never report pressed in this stub, unlike Unity, which tracks all mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
        public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }

        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_mouseDown : s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 ? s_mouseUp : s_up.Contains(key); }
        public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_mouseHeld : s_held.Contains(key); }

        /// <summary>
        /// Only the two mouse axes answer here, from the change since the last frame times 0.1. Any
        /// other name gives 0; Unity reads its configured axes and throws for an unknown name.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            Vector3 d = s_mousePosition - s_lastMousePosition;
            if (axisName == "Mouse X") return d.x * 0.1f;
            if (axisName == "Mouse Y") return d.y * 0.1f;
            return 0f;
        }

        /// <summary>The finger is also touch 0 while it is down, and on the frame it lifts.</summary>
        public static int touchCount { get { return s_mouseHeld || s_mouseUp ? 1 : 0; } }

        public static Touch[] touches
        {
            get
            {
                if (touchCount == 0) return new Touch[0];
                Vector2 delta = s_mousePosition - s_lastMousePosition;
                TouchPhase phase = s_mouseDown ? TouchPhase.Began : s_mouseUp ? TouchPhase.Ended : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                return new[] { new Touch { fingerId = 0, position = s_mousePosition, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
            }
        }

        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
