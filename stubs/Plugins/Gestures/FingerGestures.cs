// FingerGestures stand-in: the FingerGestures class with its Finger and SwipeDirection types.
using UnityEngine;

/// <summary>Holds the finger and direction types of the gesture plug-in. The mouse is finger 0.</summary>
public static class FingerGestures
{
    /// <summary>The direction of a swipe, in screen space (y up).</summary>
    [System.Flags]
    public enum SwipeDirection
    {
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8,
    }

    /// <summary>One finger on the screen (here: the mouse).</summary>
    public class Finger
    {
        internal Finger(int index) { Index = index; }

        /// <summary>The finger's number; the mouse is 0.</summary>
        public int Index { get; private set; }

        public bool IsDown { get; internal set; }

        /// <summary>Screen position now, in pixels.</summary>
        public Vector2 Position { get; internal set; }

        /// <summary>Screen position where the finger went down.</summary>
        public Vector2 StartPosition { get; internal set; }
    }

    /// <summary>The mouse as a finger; the recognizers keep it current.</summary>
    internal static readonly Finger Mouse = new Finger(0);
}
