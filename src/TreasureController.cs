using UnityEngine;

/// <summary>
/// The top level object for Treasure
/// This object contains our input handling logic
/// </summary>
public class TreasureController : MonoBehaviour
{
    public static TreasureController Instance;
    int _dragFingerIndex = -1;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Our drag event handler (with support for continuous gestures)
    /// </summary>
    void OnDrag(DragGesture gesture)
    {
        // flying?
        if (TreasurePlayer.Instance.IsFlying)
            return;

        FingerGestures.Finger finger = gesture.Fingers[0];

        // state transition?
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            // make sure the draggable object is being dragged
            if (gesture.Selection != TreasureView.Instance.gameObject)
                return;

            _dragFingerIndex = finger.Index;
            // Camera movement is switched off for the length of the drag so the camera and the
            // view don't both move.
            TreasureCamera.Instance.canMove = false;
        }
        else if (finger.Index == _dragFingerIndex)
        {
            if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                Vector3 pos = TreasureView.Instance.cachedTr.position;
                // Screen movement is scaled by 0.04 and negated, so the view moves opposite to the
                // finger; for example, a 100-pixel drag right moves it 4 units along -x.
                pos.x += -gesture.DeltaMove.x * 0.04f;
                pos.z += -gesture.DeltaMove.y * 0.04f;
                TreasureView.Instance.cachedTr.position = pos;

            }
            else
            {
                // Any phase other than Updated ends tracking, so a later drag has to start on the
                // view again.
                _dragFingerIndex = -1;
            }
        }
    }
}
