/*
 * Camera for the treasure map that follows TreasurePlayer with a lerped offset and can be dragged
 * with the mouse or touch. A press outside the UI stops following, and following stays off until
 * canFollowTarget is set true again. Dragging moves the camera in x and z by five times the
 * world-space pointer delta.
 */
using UnityEngine;

public class TreasureCamera : MonoBehaviour
{
    public static TreasureCamera Instance;
    public bool canMove = true;
    public Vector3 offsetPos;
    Transform _cachedTr;
    Vector3 resultPosition;
    Transform _target;
    public float damping = 25.0f;
    bool _isTouchMoving = false;
    Vector3 _lastTouchPos;
    bool _canFollowTarget = true;
    public bool canFollowTarget
    {
        get
        {
            return _canFollowTarget;
        }

        set
        {
            _canFollowTarget = value;
        }
    }

	void Start ()
	{
        Instance = this;
        _cachedTr = transform;
        InputMgr.OnTouchMoveEvent += OnTouchMove;
	}
	
	void OnDestroy ()
	{
        Instance = null;
        InputMgr.OnTouchMoveEvent -= OnTouchMove;
	}

    void OnTouchMove(float deltaMove)
    {
        Debug.Log("OnTouchMove() - deltaMove:" + deltaMove);
    }

    bool IsTouchUI()
    {
        return UICamera.Raycast(Input.mousePosition);
    }

	void Update ()
	{
        // Input over the UI is ignored entirely, so pressing a button neither starts a drag nor
        // stops following.
        if (IsTouchUI())
        {
            return;
        }
        if (Input.GetMouseButtonDown (0))
        {
            _canFollowTarget = false;
            _isTouchMoving = true;
            _lastTouchPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetMouseButtonUp (0))
        {
            _isTouchMoving = false;
        }

        if (_isTouchMoving) 
		{
            Vector3 curTouchPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 deltaPos = curTouchPos - _lastTouchPos;
            _lastTouchPos = curTouchPos;
            Vector3 tempPos = _cachedTr.position;
            tempPos.x += deltaPos.x*5;
            // Screen vertical motion maps to world z; a pointer delta of (0.2, 0.1) moves the
            // camera 1 in x and 0.5 in z.
            tempPos.z += deltaPos.y*5;
            _cachedTr.position = tempPos;
		}
    }

    void LateUpdate()
    {
        if (!_canFollowTarget)
        {
            return;
        }
        if (_target == null)
        {
            // The target is picked up lazily, and the frame that finds it skips the move.
            if (TreasurePlayer.Instance != null)
            {
                _target = TreasurePlayer.Instance.cachedTr;
            }
            return;
        }
        // The lerp factor damping * deltaTime, e.g. 25 * 0.02 = 0.5, closes half the remaining gap
        // per frame; Lerp clamps the factor, so 1 or more snaps straight to the target.
        resultPosition = _target.position + offsetPos;
        // Smoothly lerp
        _cachedTr.position = Vector3.Lerp(_cachedTr.position, resultPosition, damping * Time.deltaTime);
    }
}
