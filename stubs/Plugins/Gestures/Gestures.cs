// FingerGestures stand-in: the gesture event objects (SwipeGesture, DragGesture) sent to the scene.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The phase of a gesture that lasts over several frames.</summary>
public enum ContinuousGesturePhase
{
    Started = 1,
    Updated,
    Ended,
}

/// <summary>A recognized gesture, sent as the argument of the recognizer's message.</summary>
public abstract class Gesture
{
    /// <summary>The fingers that made the gesture.</summary>
    public IList<FingerGestures.Finger> Fingers { get; internal set; }

    /// <summary>The recognizer that sent this gesture.</summary>
    public GestureRecognizer Recognizer { get; internal set; }

    /// <summary>Screen position where the gesture began.</summary>
    public Vector2 StartPosition { get; internal set; }

    /// <summary>Screen position now.</summary>
    public Vector2 Position { get; internal set; }

    /// <summary>The object under the press point (ray cast from the main camera), or null.</summary>
    public GameObject Selection { get; internal set; }
}

/// <summary>A gesture with a Started / Updated / Ended life.</summary>
public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; internal set; }
}

/// <summary>A quick press, move and release.</summary>
public class SwipeGesture : Gesture
{
    public FingerGestures.SwipeDirection Direction { get; internal set; }

    /// <summary>Screen movement from press to release, in pixels.</summary>
    public Vector2 Move { get; internal set; }

    /// <summary>Seconds from press to release.</summary>
    public float Duration { get; internal set; }

    /// <summary>Pixels per second.</summary>
    public float Velocity { get; internal set; }
}

/// <summary>A press held and moved.</summary>
public class DragGesture : ContinuousGesture
{
    /// <summary>Screen movement since the previous event of this drag, in pixels.</summary>
    public Vector2 DeltaMove { get; internal set; }

    /// <summary>Screen movement since the press, in pixels.</summary>
    public Vector2 TotalMove { get; internal set; }
}
