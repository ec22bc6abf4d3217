/*
 * Moves the player token around a ring of 28 map points after a dice roll. OnCastShaizi sets the
 * next and target indices and starts a three-stage state machine that Update runs. PreFly rises in
 * place to the flying height, and Flying hops point by point along the ring to the target. PostFly
 * drops to y = 0, re-enables camera follow and reports the landed item to the scene window.
 * IsFlying is true in any stage other than None.
 */
using UnityEngine;

public class TreasurePlayer : MonoBehaviour
{
    public static TreasurePlayer Instance;

    public Transform cachedTr;

    /// <summary>
    /// Number of points in TreasureView.map; all index arithmetic wraps modulo this value.
    /// </summary>
    const int MapCount = 28;

    PlayerAnimatorController _animCtrl;
    float _flyHeight = 2.5f;

    enum State
    {
        None,
        PreFly,
        Flying,
        PostFly
    }

    public bool IsFlying
    {
        get
        {
            return State.None != _state;
        }
    }

    State _state;
    int _currMapIdx;
    public int CurrentMapIdx
    {
        get
        {
            return _currMapIdx;
        }

        set
        {
            _currMapIdx = value;
        }
    }
    int _nextMapIdx;
    int _targetMapIdx;
    Vector3 _targetPos;

    void Awake()
    {
        Instance = this;
        cachedTr = transform;
        _animCtrl = GetComponentInChildren<PlayerAnimatorController>();

        if (_animCtrl == null)
        {
            _animCtrl = gameObject.AddComponent<PlayerAnimatorController>();
        }

        _currMapIdx = 0;
        _state = State.None;
    }

    void Start()
    {
        _animCtrl.PlayCityPlaneIdle();
        // Faces the next point on the ring when spawned.
        cachedTr.LookAt(TreasureView.Instance.map[(_currMapIdx + 1) % MapCount]);
    }

    void Update()
    {
        switch (_state)
        {
            case State.PreFly:
                _UpdatePreFly();
                break;
            case State.Flying:
                _UpdateFlying();
                break;
            case State.PostFly:
                _UpdatePostFly();
                break;
        }
    }

    void _UpdatePreFly()
    {
        float distance = (cachedTr.localPosition - _targetPos).magnitude;
        if (distance < 0.001f)
        {
            cachedTr.localPosition = _targetPos;
            // Only x and z change, so the flight keeps the raised height while heading to the next
            // point.
            _targetPos.x = TreasureView.Instance.map[_nextMapIdx].localPosition.x;
            _targetPos.z = TreasureView.Instance.map[_nextMapIdx].localPosition.z;

			if(_currMapIdx == 0)
			{
				// When taking off from index 0, the item at index 0 is made visible.
				TreasureView.Instance.mapItems[0].go.SetActive(true);
            }

            _state = State.Flying;
        }
        else
        {
            cachedTr.localPosition = Vector3.MoveTowards(cachedTr.localPosition, _targetPos, Time.deltaTime * 10.0f);
        }
    }

    void _UpdateFlying()
    {
        float distance = (cachedTr.localPosition - _targetPos).magnitude;
        if (distance < 0.001f)
        {
            cachedTr.localPosition = _targetPos;
            // Each arrival advances _currMapIdx, so the index always names the point last reached.
            _currMapIdx = _nextMapIdx;
            if (_currMapIdx == _targetMapIdx)
            {
                // Zeroing y turns the last stretch into a vertical drop, which PostFly carries
                // out.
                _targetPos.y = 0;

                // Items already eaten are not eaten again.
                if (!TreasureView.Instance.mapItems[_currMapIdx].isEaten)
                {
                    TreasureView.Instance.mapItems[_currMapIdx].Eat();
                }

                _state = State.PostFly;
                return;
            }
            else
            {
                _nextMapIdx = (_nextMapIdx + 1) % MapCount;
                _targetPos.x = TreasureView.Instance.map[_nextMapIdx].localPosition.x;
                _targetPos.z = TreasureView.Instance.map[_nextMapIdx].localPosition.z;
                cachedTr.LookAt(_targetPos);
            }

        }
        // Also runs on the frame that picked the next point, so movement does not pause at each
        // hop; speed is 10 units per second.
        cachedTr.localPosition = Vector3.MoveTowards(cachedTr.localPosition, _targetPos, Time.deltaTime * 10.0f);
    }

    void _UpdatePostFly()
    {
        float distance = (cachedTr.localPosition - _targetPos).magnitude;
        if (distance < 0.001f)
        {
            cachedTr.localPosition = _targetPos;
            TreasureCamera.Instance.canFollowTarget = true;
            SingletonWindow<TreasureSceneWindow>.Instance.OnFlyingEnd(TreasureView.Instance.mapItems[_currMapIdx].config);

            _state = State.None;
        }
        else
        {
            cachedTr.localPosition = Vector3.MoveTowards(cachedTr.localPosition, _targetPos, Time.deltaTime * 10.0f);
        }
    }

    public void OnCastShaizi(int diceNum)
    {
        // Zero or negative rolls leave the state unchanged.
        if (diceNum <= 0) return;



        _nextMapIdx = (_currMapIdx + 1) % MapCount;
        // From index 26 with a roll of 4, the next point is 27 and the target is (26 + 4) % 28 =
        // 2, so the path passes 27, 0, 1, 2.
        _targetMapIdx = (_currMapIdx + diceNum) % MapCount;

        // PreFly first rises straight up from the current position to _flyHeight (2.5) before any
        // horizontal move.
        _targetPos = cachedTr.localPosition;
        _targetPos.y = _flyHeight;

        cachedTr.LookAt(TreasureView.Instance.map[_nextMapIdx]);
        _state = State.PreFly;
    }
}
