/*
 * Drives the single player craft each frame. It reads lane flags and mouse or touch drags, runs
 * the Animator state machine (including form changes between plane, robot and run), and moves the
 * root transform forward with lateral motion that depends on the fly mode. Update runs
 * HandleInput, HandleAnimation and HandleMove in that order, then ticks skills and buffs and
 * applies buffs queued by AddLateBuff. Setting baseId loads config data and skills; Init must come
 * after it because it reads _data to load effects asynchronously. Fields such as _curY, the track
 * indices, _isJump and m_isJumpPad carry state from input through animation to movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protobuf;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Maximum number of shield layers; matches the 0..3 range that AddShield clamps to.
    /// </summary>
    public const int ShieldMax = 3;
    public const float SpeedLimitMin = 25f;
    /// <summary>
    /// Caps both the value GetTotalSpeed returns and the base speed after SetSpeedup.
    /// </summary>
    public const float SpeedLimitMax = 50f;

    /// <summary>
    /// Assigned in Awake, so the most recent Awake wins. Several methods read isFlying through this
    /// rather than through this.
    /// </summary>
    public static Player Instance;
    /// <summary>
    /// Base forward speed before the ratios, damping and jump factor in GetTotalSpeed.
    /// </summary>
    public float speed = 30f;
    public float damping = 1f;
    /// <summary>
    /// Trackfly lateral speed is horizontalSpeed * horizontalDamping units per second: with 10 and
    /// 1 and a track width of 5, one lane change takes half a second.
    /// </summary>
    public float horizontalSpeed = 10f;
    public float horizontalDamping = 1f;
    /// <summary>
    /// Peak height of the sine arc added to _curY during a jump.
    /// </summary>
    public float jumpHeight = 5f;
    /// <summary>
    /// Added to speed by each SetSpeedup call outside task mode.
    /// </summary>
    public float speedDelta = 1f;
    public Transform HeadPoint;
    public Transform CenterPoint;
    public Transform TailPoint;
    public Transform cachedTr;
    /// <summary>
    /// May be null. It is vibrated in HandleMove and is the source of the accumulated offset in
    /// Flatfly.
    /// </summary>
    public Transform cachedTrChild;
    /// <summary>
    /// Hidden while stealthed and shown again when stealth ends; the array must be assigned because
    /// the isStealth setter reads its Length.
    /// </summary>
    public Transform[] stealthNodes;

    /// <summary>
    /// Target multiplier on the original scale; HandleMove eases localScale toward it at 10 units
    /// per second.
    /// </summary>
    [HideInInspector] public float scale = 1f;
    /// <summary>
    /// Read by HandleInput to shift the target track and by HandleAnimation to pick the turn
    /// animation. Forced to false in Freefly, Flatfly and during a jump pad.
    /// </summary>
    [HideInInspector] public bool leftPressed;
    [HideInInspector] public bool rightPressed;
    [HideInInspector] public CharacterController controller;

    /// <summary>
    /// Captured in Awake so that scale multiplies the prefab's own scale rather than compounding.
    /// </summary>
    private Vector3 _originScale = Vector3.one;
    private int _baseId;
    private ConfigPlayerData _data;
    /// <summary>
    /// Track indices: 0 is the centre and the lane x is track * trackWidth. _curTrack catches up to
    /// _targetTrack once the lateral move reaches it.
    /// </summary>
    private int _curTrack;
    private int _targetTrack;
    private SkinnedMeshRenderer _renderer;
    private Animator _animator;
    /// <summary>
    /// Cached once per frame in HandleAnimation. MoveFlyModes and IsPlayingAnim read this copy, so
    /// the jump arc is timed from the same frame's state.
    /// </summary>
    private AnimatorStateInfo _curStateInfo;
    private bool _isJump;
    private bool _isDrop;
    private FlyModes _flyMode;
    private bool _freeflyPressed;
    /// <summary>
    /// Drag position in the scaled units of TouchPositionTo3DWorld. The delta is the change since
    /// the previous frame, so a held but unmoving finger gives zero.
    /// </summary>
    private Vector3 _freeflyTouchPos = Vector3.zero;
    private Vector3 _freeflyTouchDelta = Vector3.zero;
    private TransformAnimTypes _transformAnimType;
    /// <summary>
    /// Form the current transformation starts from. After OnTransformEnd it equals
    /// _transformAnimType.
    /// </summary>
    private TransformAnimTypes _srcTransformAnimType;
    /// <summary>
    /// Callback run once when the transformation clip finishes, then cleared.
    /// </summary>
    private Utils.VoidHandle _transformedHandle;
    private bool _isPaused;
    /// <summary>
    /// Ground-following height baseline. In Trackfly it eases toward the floor and the jump arc is
    /// added on top of it.
    /// </summary>
    private float _curY;
    /// <summary>
    /// Starts true so no transformation plays until SetTransformAnim picks a different form.
    /// </summary>
    private bool _isTransformed = true;
    private bool m_isJumpPad;
    private Item.JumpPadParms m_jumpPadParms;
    /// <summary>
    /// Normalized progress along the jump pad curve, from 0 to 1.
    /// </summary>
    private float m_jumpPadTime;
    /// <summary>
    /// Hash codes of obstacles already counted during the current jump, so each is counted once;
    /// cleared by Jump.
    /// </summary>
    private List<int> m_jumpOverItems = new List<int>();
    private Bezier m_jumpPadPather = new Bezier();
    private bool _isDead;
    private bool _isGod;
    private bool _isStealth;
    /// <summary>
    /// Shield layers, kept in 0..3 by AddShield.
    /// </summary>
    private int _shield;
    /// <summary>
    /// Two independent multipliers on speed in GetTotalSpeed.
    /// </summary>
    private float _speedRatio1 = 1f;
    private float _speedRatio2 = 1f;
    private List<Skill> m_skills = new List<Skill>();
    private List<Buff> m_buffs = new List<Buff>();
    /// <summary>
    /// Buff ids queued by AddLateBuff and applied in Update after the buff tick.
    /// </summary>
    private List<int> m_buffIds = new List<int>();
    private System.Collections.IEnumerator _godBlinkHandle;
    /// <summary>
    /// State names for the current form, filled by BindAnimation. An empty name is never played
    /// because PlayAnim ignores it.
    /// </summary>
    public string animNull;
    public string animIdle;
    public string animLeft;
    public string animRight;
    public string animLeftRev;
    public string animRightRev;
    public string animJump;
    public string animDrop;
    public string animDie;
    public string animDie2;
    private GameObject m_transformEffect;
    private GameObject m_shieldEffect;
    private GameObject m_stealthEffect;
    private GameObject m_helicopter;
    /// <summary>
    /// Indexed by JetTypes. Max is only the array length, so SetJetType(JetTypes.Max) matches no
    /// slot and turns every jet off.
    /// </summary>
    private GameObject[] m_jetEffects = new GameObject[(int)JetTypes.Max];

    public int baseId
    {
        get { return _baseId; }
        
        set
        {
            // Setting the id loads the config and runs Setup, which appends the skills unlocked at
            // the player's level to m_skills.
            _baseId = value;
            _data = ConfigPlayerDataMgr.Get(value);

            Setup();
        }
    }

    public ConfigPlayerData data { get { return _data; } }

    public int targetTrack
    {
        get { return _targetTrack; }
        set { _targetTrack = value; }
    }

    public int curTrack
    {
        get { return _curTrack; }
        set { _curTrack = value; }
    }

    public float curY
    {
        get { return _curY; }
        set { _curY = value; }
    }

    public bool isJump { get { return _isJump; } }

    public FlyModes flyMode { get { return _flyMode; } }

    public bool isFlying
    {
        // Plane and Robot count as flying: GetFloorHeight adds the fly height for them and camera
        // states use names without the R_ prefix.
        get { return _transformAnimType == TransformAnimTypes.Plane || _transformAnimType == TransformAnimTypes.Robot; }
    }

    public bool isPlane { get { return _transformAnimType == TransformAnimTypes.Plane; } }

    public bool isRun { get { return _transformAnimType == TransformAnimTypes.Run; } }

    public bool isRobot { get { return _transformAnimType == TransformAnimTypes.Robot; } }

    public bool isTransformed { get { return _isTransformed; } }

    public float speedRatio1
    {
        get { return _speedRatio1; }
        set { _speedRatio1 = value; }
    }

    public float speedRatio2
    {
        get { return _speedRatio2; }
        set { _speedRatio2 = value; }
    }

    public bool isDead
    {
        get { return _isDead; }
        
        set
        {
            // Death stops the looped flying sound. HandleMove then switches to MoveDead unless a
            // Sprint buff is active.
            _isDead = value;
            if (_isDead)
            {
                StopFlyingSnd();
            }
        }
    }

    public bool isGod { get { return _isGod; } }

    public bool isStealth
    {
        get { return _isStealth; }
        
        set
        {
            _isStealth = value;

            // Stealth hides the listed nodes and shows the stealth effect. The effect is loaded
            // asynchronously in Init and may still be null.
            for (int i = 0; i < stealthNodes.Length; ++i)
            {
                stealthNodes[i].gameObject.SetActive(!_isStealth);
            }
            if (m_stealthEffect != null)
            {
                m_stealthEffect.SetActive(_isStealth);
            }
        }
    }

    public bool hasShield { get { return _shield > 0; } }

    public List<Skill> skills { get { return m_skills; } }

    public List<Buff> buffs { get { return m_buffs; } }

    public bool isJumpPad { get { return m_isJumpPad;} }

    void Awake()
    {
        // Binds the static accessor before anything else can use it.
        Instance = this;

        cachedTr = transform;
        _originScale = cachedTr.localScale;

        controller = GetComponentInChildren<CharacterController>();
        _renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        _animator = GetComponentInChildren<Animator>();

        // Binds names for the initial form, which is Plane as the enum's default value.
        BindAnimation(_transformAnimType);
    }

    void Start()
    {
    }

    public bool Init()
    {
        // Each load callback may run after Init returns, so the effect fields stay null until
        // their asset arrives; AddShield and OnOffHelicopter check for that. Both jet callbacks
        // call SetJetType with the captured Normal, so whichever jet loads last still leaves the
        // Normal jet shown.
        if (!string.IsNullOrEmpty(_data.propeller_effect))
        {
            Singleton<AssetMgr>.Instance.LoadEffect(_data.propeller_effect, prefab =>
            {
                Utils.Instantiate(prefab, CenterPoint);
            });
        }

        JetTypes jetType = JetTypes.Normal;
        if (!string.IsNullOrEmpty(_data.jet_effect))
        {
            Singleton<AssetMgr>.Instance.LoadEffect(_data.jet_effect, prefab =>
            {
                m_jetEffects[(int)JetTypes.Normal] = Utils.Instantiate(prefab, CenterPoint);
                SetJetType(jetType);
            });
        }
        if (!string.IsNullOrEmpty(_data.jet_effect2))
        {
            Singleton<AssetMgr>.Instance.LoadEffect(_data.jet_effect2, prefab =>
            {
                m_jetEffects[(int)JetTypes.Super] = Utils.Instantiate(prefab, CenterPoint);
                SetJetType(jetType);
            });
        }
        if (!string.IsNullOrEmpty(_data.trans_effect))
        {
            Singleton<AssetMgr>.Instance.LoadEffect(_data.trans_effect, prefab =>
            {
                m_transformEffect = Utils.Instantiate(prefab, CenterPoint);
                Utils.PlayEffect(m_transformEffect, false);
            });
        }

        Singleton<AssetMgr>.Instance.LoadEffect("Role_hudun_effect001", prefab =>
        {
            m_shieldEffect = Utils.Instantiate(prefab, cachedTr);
            m_shieldEffect.SetActive(false);
        });

        Singleton<AssetMgr>.Instance.LoadEffect("Role_phantom_effect01", prefab =>
        {
            m_stealthEffect = Utils.Instantiate(prefab, cachedTr);
            Utils.PlayEffect(m_stealthEffect, false);
        });

        Singleton<AssetMgr>.Instance.LoadMap("Helicopter", prefab =>
        {
            m_helicopter = Utils.Instantiate(prefab, cachedTr);
            m_helicopter.SetActive(false);
        });

        // Seeds the height baseline from the spawn position so the first frames do not ease from
        // zero.
        _curY = cachedTr.position.y;

        return true;
    }

    public void Free()
    {
        // Releases skills and buffs through their Destroy calls and stops the loop sound.
        ClearSkills();
        ClearBuffs();
        StopFlyingSnd();
    }

    public void SetFlyMode(FlyModes mode)
    {
        // Ends any jump and jump pad first so no arc or curve carries into the new mode.
        if (_isJump)
        {
            OnJumpEnd();
        }

        if (m_isJumpPad)
        {
            OnJumpPadEnd();
        }

        _flyMode = mode;
        // Resets to the centre lane, clears drag state, levels the roll that Freefly applies and
        // zeroes the child offsets that Flatfly applies.
        _curTrack = 0;
        _targetTrack = 0;
        _freeflyPressed = false;
        _freeflyTouchPos = Vector3.zero;
        _freeflyTouchDelta = Vector3.zero;
        _curY = cachedTr.position.y;
        cachedTr.rotation = Quaternion.identity;

        SetChildrenPos(Vector3.zero);
    }

    public void SetTransformAnimByScene(SceneController.Types type)
    {
        // Chooses the run form where the scene reports run mode at this position and the plane
        // form elsewhere, keeping any pending completion handle.
        if (Singleton<SceneHelper>.Instance.IsRunMode(type, cachedTr.position))
        {
            SetTransformAnim(TransformAnimTypes.Run, _transformedHandle);
        }
        else
        {
            SetTransformAnim(TransformAnimTypes.Plane, _transformedHandle);
        }
    }

    private void BindAnimation(TransformAnimTypes type)
    {
        // Robot drop and die names, and the plane drop name, are empty strings, so those states
        // are never started by PlayAnim.
        switch (type)
        {
            case TransformAnimTypes.Plane:

                animNull = AnimDef.Null;
                animIdle = AnimDef.PlaneIdle;
                animLeft = AnimDef.PlaneLeft;
                animRight = AnimDef.PlaneRight;
                animLeftRev = AnimDef.PlaneLeftRev;
                animRightRev = AnimDef.PlaneRightRev;
                animJump = AnimDef.PlaneJump;
                animDrop = AnimDef.PlaneDrop;
                animDie = AnimDef.PlaneDie;
                animDie2 = AnimDef.PlaneDie2;
                break;

            case TransformAnimTypes.Robot:

                animNull = AnimDef.Null;
                animIdle = AnimDef.RobotIdle;
                animLeft = AnimDef.RobotLeft;
                animRight = AnimDef.RobotRight;
                animLeftRev = AnimDef.RobotLeftRev;
                animRightRev = AnimDef.RobotRightRev;
                animJump = AnimDef.RobotJump;
                animDrop = AnimDef.RobotDrop;
                animDie = AnimDef.RobotDie;
                animDie2 = AnimDef.RobotDie2;
                break;

            case TransformAnimTypes.Run:

                animNull = AnimDef.Null;
                animIdle = AnimDef.RunIdle;
                animLeft = AnimDef.RunLeft;
                animRight = AnimDef.RunRight;
                animLeftRev = AnimDef.RunLeftRev;
                animRightRev = AnimDef.RunRightRev;
                animJump = AnimDef.RunJump;
                animDrop = AnimDef.RunDrop;
                animDie = AnimDef.RunDie;
                animDie2 = AnimDef.RunDie2;
                break;
        }
    }
    
    private void SetChildrenPos(Vector3 pos)
    {
        // Writes the same localPosition to every direct child. It serves both to offset the model
        // in Flatfly and to reset it to zero.
        for (int i = 0; i < cachedTr.childCount; ++i)
        {
            Transform child = cachedTr.GetChild(i);
            child.localPosition = pos;
        }
    }

    private Vector3 TouchPositionTo3DWorld()
    {
        Vector3 pos = Vector3.zero;
        
        // Scales x by 5 and y by 3, the same half-extents that Freefly clamps its position to
        // around its centre.
        pos = Utils.ScreenPositionNormalized(Input.mousePosition);

        return new Vector3(pos.x * 5f, pos.y * 3f, 0);
    }

    public bool IsTouch3DWorld()
    {
        // A press counts only when the UI camera's raycast hits nothing, so touches on UI widgets
        // do not steer.
        return !UICamera.Raycast(Input.mousePosition);
    }

    public bool IsTouchDown()
    {
        return Input.GetKeyDown(KeyCode.Mouse0);
    }

    private bool IsTouchMove()
    {
        return Input.GetKey(KeyCode.Mouse0);
    }

    public float GetFloorHeight(Vector3 pos)
    {
        // In a flying form the current fly height is added to the floor, so the lane-blocking
        // check and Trackfly height follow the flying altitude.
        float height = Singleton<SceneHelper>.Instance.GetFloorHeight(pos);

        if (isFlying)
        {
            height += Singleton<SceneHelper>.Instance.GetCurFlyHeight(pos);
        }

        return height;
    }

    private float GetTrackHeight(int track)
    {
        Vector3 targetPos = cachedTr.position;

        // Samples the floor at another lane's x while keeping the current y and z.
        targetPos.x = track * Singleton<SceneHelper>.Instance.trackWidth;

        return GetFloorHeight(targetPos);
    }

    /// Input
    private void HandleInput()
    {
        // On a jump pad, lane input is discarded and both tracks snap to the lane of the curve's
        // end point. The int cast truncates toward zero: end x 7.5 with width 5 gives 1.5, which
        // becomes track 1.
        if (m_isJumpPad)
        {
            leftPressed = false;
            rightPressed = false;

            _targetTrack = (int)(m_jumpPadPather.GetPoint(1f).x / Singleton<SceneHelper>.Instance.trackWidth);
            _curTrack = _targetTrack;
            return;
        }

        switch (_flyMode)
        {
            case FlyModes.Trackfly:
                
                // Integer half of the lane count: 5 lanes give 2, so tracks run from -2 to 2.
                int maxTrackNum = Singleton<SceneHelper>.Instance.GetCurTrackNum(cachedTr.position) / 2;

                int prevTarget = _targetTrack;

                if (leftPressed)
                {
                    // When a lane change is in progress in the other direction, _curTrack first
                    // jumps to the target so the new target counts from there. For example, with
                    // cur 0 and target 1, pressing left sets cur to 1 and target to 0.
                    if (_curTrack < _targetTrack)
                    {
                        _curTrack = _targetTrack;
                    }

                    _targetTrack = _curTrack - 1;
                }

                if (rightPressed)
                {
                    if (_curTrack > _targetTrack)
                    {
                        _curTrack = _targetTrack;
                    }

                    _targetTrack = _curTrack + 1;
                }

                _targetTrack = Mathf.Max(Mathf.Min(_targetTrack, maxTrackNum), -maxTrackNum);

                if (prevTarget != _targetTrack)
                {
                    // A new lane whose floor is more than 0.3 above the current height is treated
                    // as blocked and the previous target is restored. With y at 2, a floor of 2.5
                    // is rejected and a floor of 2.2 is accepted.
                    float trackHeight = GetTrackHeight(_targetTrack);

                    if (trackHeight - cachedTr.position.y > 0.3f)
                    {
                        _targetTrack = prevTarget;
                    }
                }

                break;

            case FlyModes.Freefly:
            case FlyModes.Flatfly:

                leftPressed = false;
                rightPressed = false;

                // A press starts a drag only off the UI. While held, the per-frame delta is
                // recorded; on release, the delta is cleared.
                if (IsTouchDown())
                {
                    _freeflyPressed = IsTouch3DWorld();

                    if (_freeflyPressed)
                    {
                        _freeflyTouchPos = TouchPositionTo3DWorld();
                        _freeflyTouchDelta = Vector3.zero;
                    }
                }
                else if (IsTouchMove())
                {
                    if (_freeflyPressed)
                    {
                        Vector3 curTouchPos = TouchPositionTo3DWorld();
                        _freeflyTouchDelta = curTouchPos - _freeflyTouchPos;
                        _freeflyTouchPos = curTouchPos;
                    }
                }
                else
                {
                    if (_freeflyPressed)
                    {
                        _freeflyPressed = false;
                        _freeflyTouchDelta = Vector3.zero;
                    }
                }

                break;
        }
    }

    private string TransformAnimByType(TransformAnimTypes srcType, TransformAnimTypes dstType)
    {
        // Returns the transition state for a form pair, or an empty string for any pair not
        // listed.
        if (srcType == TransformAnimTypes.Plane)
        {
            if (dstType == TransformAnimTypes.Robot) return AnimDef.TransPlaneToRobot;
            if (dstType == TransformAnimTypes.Run) return AnimDef.TransPlaneToRun;
        }
        else if (srcType == TransformAnimTypes.Robot)
        {
            if (dstType == TransformAnimTypes.Plane) return AnimDef.TransRobotToPlane;
            if (dstType == TransformAnimTypes.Run) return AnimDef.TransRobotToRun;
        }
        else if (srcType == TransformAnimTypes.Run)
        {
            if (dstType == TransformAnimTypes.Plane) return AnimDef.TransRunToPlane;
            if (dstType == TransformAnimTypes.Robot) return AnimDef.TransRunToRobot;
        }

        return string.Empty;
    }

    /// Animation
    private void HandleAnimation()
    {
        _curStateInfo = _animator.GetCurrentAnimatorStateInfo(0);

        // While a form change is pending, all other animation logic is skipped. The transition
        // clip is started and OnTransformBegin fires. Once the animator is in that state with
        // normalizedTime at or above 1, names are rebound to the new form and OnTransformEnd runs.
        if (!_isTransformed)
        {
            string animName = TransformAnimByType(_srcTransformAnimType, _transformAnimType);

            if (string.IsNullOrEmpty(animName))
            {
                // No transition clip exists for this pair, so the error is logged and this frame's
                // animation update stops here.
                Logger.Error("Error transform anim type {0} to {1}", _srcTransformAnimType, _transformAnimType);
                return;
            }

            if (!_curStateInfo.IsName(animName))
            {
                PlayAnim(animName);

                OnTransformBegin();
            }
            else
            {
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    _isTransformed = true;
                    BindAnimation(_transformAnimType);

                    OnTransformEnd();
                }
            }
            return;
        }

        // Priority order is: dead, jumping, dropping, turning left, turning right, neutral.
        if (_isDead)
        {
            if (_curStateInfo.IsName(animDie))
            {
                // The first death clip plays once and then the second death clip follows and is
                // left playing.
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    PlayAnim(animDie2);
                }
            }
            else if (_curStateInfo.IsName(animDie2))
            {
            }
        }
        else if (_isJump)
        {
            if (!_curStateInfo.IsName(animJump))
            {
                PlayAnim(animJump);
            }
        }
        else if (_isDrop)
        {
            if (!_curStateInfo.IsName(animDrop))
            {
                PlayAnim(animDrop);
            }
        }
        else if (leftPressed && !rightPressed)
        {
            if (!_curStateInfo.IsName(animLeft))
            {
                PlayAnim(animLeft);

                if (Instance.isFlying)
                {
                    // Camera states for flying forms have no prefix, while those for the run form
                    // carry the R_ prefix.
                    CameraController.Instance.ChangeState("Left", true);
                }
                else
                {
                    CameraController.Instance.ChangeState("R_Left", true);
                }
            }
        }
        else if (!leftPressed && rightPressed)
        {
            if (!_curStateInfo.IsName(animRight))
            {
                PlayAnim(animRight);

                if (Instance.isFlying)
                {
                    CameraController.Instance.ChangeState("Right", true);
                }
                else
                {
                    CameraController.Instance.ChangeState("R_Right", true);
                }
            }
        }
        else
        {
            if (Instance.isFlying)
            {
                // A camera already in a jump or normal state is left alone, so a jump camera
                // started by Jump is not cut short here.
                if (CameraController.Instance.currentStateName != "Jump" 
                    && CameraController.Instance.currentStateName != "Normal")
                {
                    CameraController.Instance.ChangeState("Normal", true);
                }
            }
            else
            {
                if (CameraController.Instance.currentStateName != "R_Jump"
                    && CameraController.Instance.currentStateName != "R_Normal")
                {
                    CameraController.Instance.ChangeState("R_Normal", true);
                }
            }

            // A finished turn clip is followed by its reverse clip, and a finished reverse clip is
            // followed by idle; any other state falls straight to idle.
            if (_curStateInfo.IsName(animLeft))
            {
                if (_curStateInfo.normalizedTime >= 1f && !leftPressed)
                {
                    PlayAnim(animLeftRev);
                }
            }
            else if (_curStateInfo.IsName(animRight))
            {
                if (_curStateInfo.normalizedTime >= 1f && !rightPressed)
                {
                    PlayAnim(animRightRev);
                }
            }
            else if (_curStateInfo.IsName(animLeftRev))
            {
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    PlayAnim(animIdle);
                }
            }
            else if (_curStateInfo.IsName(animRightRev))
            {
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    PlayAnim(animIdle);
                }
            }
            else if (!_curStateInfo.IsName(animIdle))
            {
                PlayAnim(animIdle);
            }
        }
    }

    private void MoveJumpPad()
    {
        // Progress advances by deltaTime / duration, so a 0.8 s pad at 60 fps takes about 48
        // frames. The position is set directly, so forward speed does not apply during the pad.
        m_jumpPadTime += Time.deltaTime / m_jumpPadParms.duration;
        m_jumpPadTime = Mathf.Min(m_jumpPadTime, 1f);

        Vector3 padFlyPos = m_jumpPadPather.GetPoint(m_jumpPadTime);
        _curY = padFlyPos.y;
        // The craft is marked as dropping whenever the curve point is lower than the previous
        // position.
        _isDrop = cachedTr.position.y > padFlyPos.y;
        cachedTr.position = padFlyPos;

        if (m_jumpPadTime >= 1f)
        {
            OnJumpPadEnd();
        }
    }

    private void MoveFlyModes()
    {
        // Forward motion along the root's facing direction applies in every fly mode.
        Vector3 delta = cachedTr.forward * GetTotalSpeed() * Time.deltaTime;
        Vector3 nextPos = cachedTr.position + delta;

        switch (_flyMode)
        {
            case FlyModes.Trackfly:
                
                float finalX = _targetTrack * Singleton<SceneHelper>.Instance.trackWidth;

                // MoveTowards lands exactly on finalX when it gets close enough, which lets the
                // exact equality test below mark the lane change as finished.
                nextPos.x = Mathf.MoveTowards(nextPos.x, finalX, Time.deltaTime * horizontalSpeed * horizontalDamping);

                if (object.Equals(nextPos.x, finalX))
                {
                    _curTrack = _targetTrack;
                }

                float floorHeight = GetFloorHeight(nextPos);

                // The baseline eases toward the floor at 10 units per second, so steps in the
                // floor are smoothed rather than snapped.
                _curY = Mathf.MoveTowards(_curY, floorHeight, Time.deltaTime * 10);

                // The arc starts only once the animator is actually in the jump state. y is _curY
                // + sin(t·π)·jumpHeight: at t = 0.5 with jumpHeight 5 it is _curY + 5, and it
                // returns to the baseline at t = 1.
                if (_isJump && _curStateInfo.IsName(animJump))
                {
                    float animTime = 1f;
                    nextPos.y = _curY + Mathf.Sin(_curStateInfo.normalizedTime * Mathf.PI * animTime) * jumpHeight;

                    if (_curStateInfo.normalizedTime < 1f)
                    {
                        // Each obstacle whose collider lies under the craft's next position counts
                        // as jumped over, once per jump.
                        Item[] allItems = LayerDefine.Instance.AllItems();

                        for (int i = 0; i < allItems.Length; ++i)
                        {
                            if (allItems[i].mainType != ItemDef.MainType.Obstacle) continue;
                            if (m_jumpOverItems.FindIndex(code => code == allItems[i].GetHashCode()) >= 0) continue;

                            if (Singleton<SceneHelper>.Instance.IsDownwardHitObject(nextPos, allItems[i].colliderGameObject))
                            {
                                m_jumpOverItems.Add(allItems[i].GetHashCode());
                                OnJumpOverObstacle(allItems[i]);
                            }
                        }
                    }
                    else
                    {
                        // When the clip completes, the landing height becomes the new baseline and
                        // the jump ends.
                        _curY = nextPos.y;
                        OnJumpEnd();
                    }
                }
                else
                {
                    nextPos.y = _curY;
                }

                // Still dropping while the baseline is above the floor.
                _isDrop = _curY > floorHeight;
                break;

            case FlyModes.Freefly:

                {
                    // The craft moves toward the drag delta times 2 at up to 60 units per second.
                    // It is then clamped to ±5 in x around 0 and to ±3 in y around the fly height.
                    // Roll is -6 degrees per unit of x, so x = 5 gives -30 degrees.
                    Vector3 flyZeroPos = new Vector3(0f, Singleton<SceneHelper>.Instance.GetCurFlyHeight(cachedTr.position), 0f);

                    nextPos = Vector3.MoveTowards(nextPos, nextPos + _freeflyTouchDelta * 2f, Time.deltaTime * 60f);
                    nextPos.x = Mathf.Min(Mathf.Max(nextPos.x, flyZeroPos.x - 5f), flyZeroPos.x + 5f);
                    nextPos.y = Mathf.Min(Mathf.Max(nextPos.y, flyZeroPos.y - 3f), flyZeroPos.y + 3f);

                    Vector3 localAngle = cachedTr.rotation.eulerAngles;
                    localAngle.z = -nextPos.x * 6f;
                    cachedTr.rotation = Quaternion.Euler(localAngle);
                }
                break;

            case FlyModes.Flatfly:
                {
                    // Flatfly moves the children instead of the root. Drag x maps to x and drag y
                    // maps to z, scaled by 5, and the offset builds up from cachedTrChild, clamped
                    // to ±8 in x and ±3.5 in z.
                    Vector3 localPos = Vector3.zero;

                    Vector3 delta2 = new Vector3(_freeflyTouchDelta.x, 0f, _freeflyTouchDelta.y);

                    if (cachedTrChild != null)
                    {
                        localPos = cachedTrChild.localPosition;
                    }

                    localPos = Vector3.MoveTowards(localPos, localPos + delta2 * 5f, Time.deltaTime * 60f);
                    localPos.x = Mathf.Min(Mathf.Max(localPos.x, -8f), 8f);
                    localPos.z = Mathf.Min(Mathf.Max(localPos.z, -3.5f), 3.5f);

                    SetChildrenPos(localPos);
                }
                break;
        }

        // The root position is written once, after the mode-specific adjustments.
        cachedTr.position = nextPos;
    }

    private void MoveDead()
    {
        // A dead flying form stays where it is; a dead runner settles to the floor at 10 units per
        // second with no forward motion.
        if (isFlying)
        {
            return;
        }

        Vector3 nextPos = cachedTr.position;

        float floorHeight = GetFloorHeight(nextPos);

        nextPos.y = Mathf.MoveTowards(nextPos.y, floorHeight, Time.deltaTime * 10);

        _curY = nextPos.y;
        _isDrop = cachedTr.position.y > nextPos.y;

        cachedTr.position = nextPos;
    }

    /// Move
    private void HandleMove()
    {
        // An active Sprint buff keeps normal movement running even after death.
        if (_isDead && !HasBuffs(Buff.Types.Sprint))
        {
            MoveDead();
        }
        else
        {
            if (m_isJumpPad)
            {
                MoveJumpPad();
            }
            else
            {
                MoveFlyModes();
            }
        }

        cachedTr.localScale = Vector3.MoveTowards(cachedTr.localScale, (_originScale * scale), Time.deltaTime * 10f);

        // The child jitters only while alive in a flying form outside Flatfly, because Flatfly
        // uses the child's position as its steering offset.
        if (cachedTrChild != null && !_isDead && isFlying && _flyMode != FlyModes.Flatfly)
        {
            cachedTrChild.localPosition = Utils.Vibrate(Vector3.zero, new Vector3(0.02f, 0.02f, 0), scale);
        }
    }

    void Update()
    {
        // Pausing also freezes skill and buff updates, so their timers do not advance.
        if (_isPaused) return;

        // The order matters: input sets the targets, and the animation step caches the state info
        // that movement then reads to time the jump arc.
        HandleInput();
        HandleAnimation();
        HandleMove();

        for (int i = 0; i < m_skills.Count; ++i)
        {
            m_skills[i].OnUpdate();
        }

        bool needrefresh = false;

        // Iterates backwards so RemoveAt does not skip the next buff.
        for (int i = m_buffs.Count - 1; i >= 0; --i)
        {
            m_buffs[i].OnUpdate();

            if (m_buffs[i].isEnd)
            {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);

                needrefresh = true;
            }
        }

        // Queued buffs are applied only after the tick loop, because AddBuff can remove and add
        // entries in m_buffs. They are applied last-queued first.
        for (int i = m_buffIds.Count - 1; i >= 0; --i)
        {
            AddBuff(m_buffIds[i]);
            m_buffIds.RemoveAt(i);
        }

        // Only expirations need this refresh; AddBuff refreshes the HUD itself.
        if (needrefresh)
        {
            SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
        }

        // Statistics
        if (Singleton<SceneHelper>.Instance.type == SceneController.Types.Terrain)
        {
            // Only forward progress beyond the user's recorded total is added. For example, z at
            // 120 with a total of 100 adds 20 to this craft's distance.
            float delta = cachedTr.position.z - Singleton<User>.Instance.GetTotalDistance();

            if (delta > 0f)
            {
                Singleton<User>.Instance.FindFlyData(_baseId).distance += delta;
            }
        }
    }
    
    public float GetTotalSpeed()
    {
        // With speed 30 and all factors at 1 the result is 30, or 21 while jumping. With ratios of
        // 2 and 1, 60 is capped to 50, and a jump gives 42.
        float total = speed * _speedRatio1 * _speedRatio2 * damping;

        if (_isJump)
        {
            total *= 0.7f;
        }

        total = Mathf.Min(total, SpeedLimitMax);

        return total;
    }

    public bool IsPlayingAnim(string stateName)
    {
        return _curStateInfo.IsName(stateName);
    }

    public void PlayAnim(string stateName, float duration = 0f)
    {
        // Empty names, such as the empty drop and death names of some forms, are ignored; a
        // duration of 0 switches states without blending.
        if (string.IsNullOrEmpty(stateName)) return;

        _animator.CrossFade(stateName, duration);
    }

    private void Setup()
    {
        // The player record is looked up by the config id. Skills whose open level is at or below
        // the player's level are appended.
        protobuf.pbPlayer playerInfo = Singleton<User>.Instance.FindPlayer(_data.id);
        if (playerInfo == null)
        {
            Logger.Error("Player can't be null");
            return;
        }

        // load skills
        List<ConfigSkillData> cfgSkills = ConfigSkillDataMgr.GetByJob(_data.id);

        for (int i = 0; i < cfgSkills.Count; ++i)
        {
            if (cfgSkills[i].open_lv <= playerInfo.lv)
            {
                m_skills.Add(new Skill(cfgSkills[i].id));
            }
        }
    }

    public void OnOffScripts(bool on)
    {
        // Turning this off also stops Update, which means input, movement, buffs and skills all
        // stop.
        enabled = on;
        controller.enabled = on;
    }

    /// Skills
    public void CastPassiveSkill(Skill.PassiveTypes type)
    {
        // Casts every skill of the matching passive type, not just the first one.
        for (int i = 0; i < m_skills.Count; ++i)
        {
            if (m_skills[i].passiveType == type)
            {
                m_skills[i].Cast();
            }
        }
    }

    public Skill FindSkillByUIPos(int pos)
    {
        Skill retSkill = null;

        // Returns the highest-level skill at this UI slot, or null. On equal levels the first one
        // in the list is kept.
        for (int i = 0; i < m_skills.Count; ++i)
        {
            Skill skill = m_skills[i];

            if (skill.data.ui_pos == pos)
            {
                if (retSkill == null || retSkill.level < skill.level)
                {
                    retSkill = skill;
                }
            }
        }

        return retSkill;
    }

    public Skill FindMaxLvSkill(int type)
    {
        Skill skill = null;

        for (int i = 0; i < m_skills.Count; ++i)
        {
            Skill tmp = m_skills[i];

            if (tmp.type == type)
            {
                if (skill == null || skill.level < tmp.level)
                {
                    skill = tmp;
                }
            }
        }

        return skill;
    }

    /// <summary>
    /// Resolves the slot to a skill type, then returns the highest-level skill of that type in the
    /// list, which may belong to a different slot.
    /// </summary>
    public Skill FindSkillByUIPosMaxLv(int pos)
    {
        Skill skill = FindSkillByUIPos(pos);

        if (skill != null)
        {
            skill = FindMaxLvSkill(skill.type);
        }

        return skill;
    }

    public void ClearSkills()
    {
        // Each skill is destroyed before the list is cleared.
        for (int i = 0; i < m_skills.Count; ++i)
        {
            m_skills[i].Destroy();
        }
        m_skills.Clear();
    }

    /// Buffs
    public void AddBuff(int buffId)
    {
        // Create may return null for an unknown id, in which case nothing changes.
        Buff buff = Buff.Create(buffId);
        if (buff == null)
        {
            return;
        }

        // Buffs of other types in the same mutex group are removed before stacking is resolved.
        BuffMutex(buff);

        // Alone buffs skip the lookup, so several buffs of that type can coexist. Other kinds
        // expect at most one existing buff of the same type.
        if (buff.overlapFlags != Buff.OverlapFlags.Alone)
        {
            List<Buff> buffs = FindBuffs(buff.type);
            if (buffs.Count > 0)
            {
                if (buffs.Count > 1)
                {
                    Logger.Error("Overlap buffs count = {0}, must be 1.", buffs.Count);
                }

                // Replace: a lower-level newcomer is dropped, and an equal or higher one replaces
                // the existing buff.
                if (buff.overlapFlags == Buff.OverlapFlags.Replace)
                {
                    if (buff.level < buffs[0].level)
                    {
                        return;
                    }
                }
                else if (buff.overlapFlags == Buff.OverlapFlags.Overlap)
                {
                    if (buff.level < buffs[0].level)
                    {
                        buffs[0].overlapTimes += buff.Duration;
                        return;
                    }
                    else
                    {
                        buff.overlapTimes += buffs[0].remainSeconds;
                    }
                }

                // A replaced Sprint is marked invalid before it is destroyed.
                if (buffs[0].type == Buff.Types.Sprint)
                {
                    buffs[0].To<Buff_Sprint>().isValid = false;
                }

                buffs[0].Destroy();
                m_buffs.Remove(buffs[0]);
            }
        }

        buff.Start();
        m_buffs.Add(buff);

        SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
    }

    public void AddBuff(Buff.Types type, int level)
    {
        // Ids encode the type times 100 plus the level, so type 3 at level 2 gives 302.
        int buffId = (int)type * 100 + level;
        AddBuff(buffId);
    }

    public void AddLateBuff(int buffId)
    {
        // Queued buffs are applied in Update after the buff tick instead of changing m_buffs
        // immediately.
        m_buffIds.Add(buffId);
    }

    public void AddLateBuff(Buff.Types type, int level)
    {
        int buffId = (int)type * 100 + level;
        AddLateBuff(buffId);
    }

    public void RemoveBuff(Buff.Types type)
    {
        // Removes every buff of the type, iterating backwards so no entry is skipped.
        for (int i = m_buffs.Count - 1; i >= 0; --i)
        {
            if (m_buffs[i].type == type)
            {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);
            }
        }
    }

    public bool HasBuffs(Buff.Types type)
    {
        for (int i = 0; i < m_buffs.Count; ++i)
        {
            if (m_buffs[i].type == type)
            {
                return true;
            }
        }
        return false;
    }

    public List<Buff> FindBuffs(int buffId)
    {
        // Returns a new list on each call, which is empty when there is no match.
        List<Buff> buffs = new List<Buff>();

        for (int i = 0; i < m_buffs.Count; ++i)
        {
            if (m_buffs[i].buffId == buffId)
            {
                buffs.Add(m_buffs[i]);
            }
        }
        return buffs;
    }

    public List<Buff> FindBuffs(Buff.Types type)
    {
        List<Buff> buffs = new List<Buff>();

        for (int i = 0; i < m_buffs.Count; ++i)
        {
            if (m_buffs[i].type == type)
            {
                buffs.Add(m_buffs[i]);
            }
        }
        return buffs;
    }

    public void ClearBuffs()
    {
        for (int i = 0; i < m_buffs.Count; ++i)
        {
            m_buffs[i].Destroy();
        }
        m_buffs.Clear();
    }

    private void BuffMutex(Buff buff)
    {
        // A mutex value of 0 means the buff belongs to no group. Buffs of the same type are left
        // for AddBuff's stacking rules.
        if (buff.data.mutex == 0)
        {
            return;
        }

        for (int i = m_buffs.Count - 1; i >= 0; --i)
        {
            if (m_buffs[i].type != buff.type && m_buffs[i].data.mutex == buff.data.mutex)
            {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);
            }
        }
    }

    public void SetPause(bool val)
    {
        _isPaused = val;
    }

    public void SetScale(float scale)
    {
        this.scale = scale;
    }

    public void Jump()
    {
        // A jump is allowed only in Trackfly, while alive, when not already jumping or on a pad,
        // and after any form change has finished.
        if (_flyMode != FlyModes.Trackfly 
            || _isDead
            || _isJump 
            || m_isJumpPad
            || !_isTransformed)
        {
            return;
        }

        _isJump = true;

        if (Instance.isFlying)
        {
            CameraController.Instance.ChangeState("Jump", true);
        }
        else
        {
            CameraController.Instance.ChangeState("R_Jump", true);
        }

        // Clears the list so obstacles cleared in earlier jumps can be counted again.
        m_jumpOverItems.Clear();

        SoundManager.PlayJumpSnd();

        // Statistics
        Singleton<User>.Instance.AddKupaoResultJumps(1);
    }

    private void OnJumpEnd()
    {
        // Only the flag is cleared; the landing height is already set by MoveFlyModes before it
        // calls this.
        _isJump = false;
    }

    private void OnJumpOverObstacle(Item item)
    {
        Logger.Debug("Jump over obstacle {0}", item.name);

        // An obstacle is counted only in task mode when the dungeon objective is jumping over
        // obstacles.
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            ConfigDungeonData data = Singleton<User>.Instance.dungeonData;

            switch ((User.ObjectiveTypes)data.objective_type)
            {
                case User.ObjectiveTypes.JumpObstacleTimes:
                    Singleton<User>.Instance.AddKupaoResultJumpObstacleTimes(1);
                    break;
            }
        }
    }
    
    public void SetTransformAnim(TransformAnimTypes type, Utils.VoidHandle handle)
    {
        // Asking for the current form is ignored and leaves any pending handle in place. Otherwise
        // the handle replaces any earlier one, and the clip starts on the next HandleAnimation.
        if (type == _transformAnimType) return;

        _srcTransformAnimType = _transformAnimType;
        _transformAnimType = type;
        _isTransformed = false;
        _transformedHandle = handle;
    }

    private void OnTransformBegin()
    {
        // Jets go off for the duration of the change. The form test uses the destination, because
        // _transformAnimType is already set: plane to robot picks Transform, while run to plane
        // picks no camera change.
        SetJetType(JetTypes.Max);
        
        if (Instance.isFlying)
        {
            if (_srcTransformAnimType == TransformAnimTypes.Plane)
            {
                CameraController.Instance.ChangeState("Transform", true);
            }
            else if (_srcTransformAnimType == TransformAnimTypes.Robot)
            {
                CameraController.Instance.ChangeState("F_RobotTransform", true);
            }
        }
        if (Instance.isRun)
        {
            if (_srcTransformAnimType == TransformAnimTypes.Plane)
            {
                CameraController.Instance.ChangeState("R_PlaneTransform", true);
            }
            else if (_srcTransformAnimType == TransformAnimTypes.Robot)
            {
                CameraController.Instance.ChangeState("R_RunTransform", true);
            }
        }
    }

    private void OnTransformEnd()
    {
        // The change is complete: the handle runs once and is cleared, then the controller centre
        // and jets are set for the new form.
        _srcTransformAnimType = _transformAnimType;

        if (_transformedHandle != null)
        {
            _transformedHandle();
            _transformedHandle = null;
        }

        if (_transformAnimType == TransformAnimTypes.Plane)
        {
            // The plane form uses a centre height of 0.5 and the other forms use 1, and the run
            // form shows no jet.
            controller.center = new Vector3(controller.center.x, 0.5f, controller.center.z);

            SetJetType(JetTypes.Normal);
        }
        else if (_transformAnimType == TransformAnimTypes.Robot)
        {
            controller.center = new Vector3(controller.center.x, 1f, controller.center.z);

            SetJetType(JetTypes.Robot);
        }
        else
        {
            controller.center = new Vector3(controller.center.x, 1f, controller.center.z);

            SetJetType(JetTypes.Max);
        }

        Utils.PlayEffect(m_transformEffect, false);
    }

    public void AddShield(int value)
    {
        // Has no effect until the shield effect has loaded. The sum is clamped to 0..3: 2 + 2
        // becomes 3 and 2 - 5 becomes 0.
        if (m_shieldEffect == null) return;

        _shield += value;
        _shield = Mathf.Max(Mathf.Min(_shield, 3), 0);

        // Sub-objects numbered 1 to 3 are shown up to the current count, and the whole effect is
        // hidden at 0.
        for (int i = 1; i <= 3; ++i)
        {
            GameObject go = Utils.Find(m_shieldEffect, string.Format("hudun00{0}", i));
            if (go != null)
            {
                go.SetActive(i <= _shield);
            }
        }

        if (m_shieldEffect.activeSelf && _shield <= 0)
        {
            m_shieldEffect.SetActive(false);
        }
        else if (!m_shieldEffect.activeSelf && _shield > 0)
        {
            m_shieldEffect.SetActive(true);
        }
    }

    public void SetSpeedup()
    {
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            // Task mode takes its increment from the dungeon data instead of speedDelta; both
            // paths are capped at SpeedLimitMax.
            speed += Singleton<User>.Instance.dungeonData.GetDeltaSpeed();
        }
        else
        {
            speed += speedDelta;
        }

        speed = Mathf.Min(speed, SpeedLimitMax);

        if (!Module<KupaoModeMgr>.Instance.taskMode)
        {
            // SpeedUP Tips
            Singleton<AssetMgr>.Instance.LoadEffect("UI_Speedupui_effect001", prefab =>
            {
                Utils.BindAutoFreePools(Singleton<CachePools>.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3f);
            });

            // On & change sound to fast
            if (SoundManager.CurrentMusicLayer != null && SoundManager.CurrentMusicLayer.clip != null)
            {
                string musicName = SoundManager.CurrentMusicLayer.clip.name;
                // Swaps the last character of the current clip name for 2, so a clip named bgm1
                // would switch to bgm2.
                musicName = musicName.Remove(musicName.Length - 1) + "2";
                SoundManager.PlayMusic(musicName);
            }

            // Speedup flying snd
            PlaySpeedupFlyingSnd();
        }
    }

    public void SetJetType(JetTypes type)
    {
        // Enables only the slot matching the type and disables the rest; Max matches none.
        for (int i = 0; i < m_jetEffects.Length; ++i)
        {
            if (i != (int)type)
            {
                Utils.PlayEffect(m_jetEffects[i], false);
            }
            else
            {
                Utils.PlayEffect(m_jetEffects[i], true);
            }
        }
    }

    public void OnOffHelicopter(bool OnOff)
    {
        if (m_helicopter != null)
        {
            m_helicopter.SetActive(OnOff);
        }
        // Jets are turned off whether the helicopter is being shown or hidden.
        SetJetType(JetTypes.Max);
    }

    public void SetJetBroken()
    {
        StartCoroutine(JetBrokenJob());
    }

    private IEnumerator JetBrokenJob()
    {
        // The jet flickers off and on with shrinking gaps of 0.4, 0.3 and 0.2 s, then five 0.1 s
        // gaps, about 1.4 s in all, and ends off.
        SetJetType(JetTypes.Max);
        yield return new WaitForSeconds(0.4f);

        SetJetType(JetTypes.Normal);
        yield return new WaitForSeconds(0.3f);

        SetJetType(JetTypes.Max);
        yield return new WaitForSeconds(0.2f);

        SetJetType(JetTypes.Normal);
        yield return new WaitForSeconds(0.1f);

        SetJetType(JetTypes.Max);
        yield return new WaitForSeconds(0.1f);

        SetJetType(JetTypes.Normal);
        yield return new WaitForSeconds(0.1f);

        SetJetType(JetTypes.Max);
        yield return new WaitForSeconds(0.1f);

        SetJetType(JetTypes.Normal);
        yield return new WaitForSeconds(0.1f);

        SetJetType(JetTypes.Max);
    }

    public void JumpPad(Vector3 jumpPadPos, Item.JumpPadParms jpp)
    {
        // Ignored while dead or already on a pad. The duration must be positive because
        // MoveJumpPad divides by it.
        if (_isDead || m_isJumpPad)
        {
            return;
        }

        if (jpp.duration <= 0f)
        {
            Logger.Error("Jump pad duration illegal");
            return;
        }

        if (_isJump)
        {
            OnJumpEnd();
        }

        // Both inner control points sit at the midpoint raised by height. For example, start
        // (0,0,0), end (0,0,20) and height 6 give (0,6,10).
        Vector3 start = cachedTr.position;
        Vector3 end = jumpPadPos + jpp.delta;
        Vector3 mid = start + (end - start) * 0.5f;
        mid.y += jpp.height;

        m_jumpPadPather.SetBezier(start, mid, mid, end);

        m_jumpPadParms = jpp;
        m_jumpPadTime = 0f;
        m_isJumpPad = true;

        if (Instance.isFlying)
        {
            CameraController.Instance.ChangeState("BigJump", true);
        }
        else
        {
            CameraController.Instance.ChangeState("R_BigJump", true);
        }
    }

    private void OnJumpPadEnd()
    {
        // Resets progress so the next pad starts from the beginning of its curve.
        m_jumpPadTime = 0f;
        m_isJumpPad = false;
    }

    private void SetTransparent(float value)
    {
        // Writes the alpha of every material's colour on the renderer.
        Material[] materials = _renderer.materials;

        for (int i = 0; i < materials.Length; ++i)
        {
            Material mtl = materials[i];
            Color color = mtl.color;
            color.a = value;
            mtl.color = color;
        }
    }

    public void God(bool OnOff, float duration)
    {
        // Sets only the flag read through isGod.
        _isGod = OnOff;
    }

    private IEnumerator GodBlinkJob(float duration)
    {
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;

            // Alpha oscillates once per second between 0.5 (sine at 1) and 1 (sine at -1),
            // starting at 0.75.
            float value = 0.5f + (1f - Mathf.Sin(elapsedTime * Mathf.PI * 2)) / 4f;
            SetTransparent(value);

            yield return null;
        }
    }

    public void PlayRainbowEnterVoice()
    {
        // Voice and loop clip names are the lowercased eng_name plus a fixed suffix.
        SoundManager.PlayVoice(string.Format("{0}_caihong", _data.eng_name.ToLower()));
    }

    public void PlayRelayVoice()
    {
        SoundManager.PlayVoice(string.Format("{0}_jiaojie", _data.eng_name.ToLower()));
    }

    public void PlayManualSkillVoice()
    {
        SoundManager.PlayVoice(string.Format("{0}_jineng", _data.eng_name.ToLower()));
    }

    public void PlayNormalFlyingSnd()
    {
        SoundManager.PlayLoopAudio(string.Format("{0}_normal_speed", _data.eng_name.ToLower()));
    }

    public void PlaySpeedupFlyingSnd()
    {
        SoundManager.PlayLoopAudio(string.Format("{0}_fast_speed", _data.eng_name.ToLower()));
    }

    private void StopFlyingSnd()
    {
        // Stops whichever loop sound is playing, normal or fast.
        SoundManager.StopLoopAudioPlay();
    }

    /// <summary>
    /// Trackfly steps between lanes and can jump; Freefly drags the root in x and y; Flatfly drags
    /// the children in x and z.
    /// </summary>
    public enum FlyModes
    {
        Trackfly,
        Freefly,
        Flatfly,
    }

    public enum TransformAnimTypes
    {
        Plane,
        Robot,
        Run,
    }

    /// <summary>
    /// Max is the slot count of m_jetEffects and doubles as the "no jet" value.
    /// </summary>
    public enum JetTypes
    {
        Normal,
        Super,
        Robot,
        Max,
    }

    /// <summary>
    /// Full state paths matched by IsName and passed to CrossFade. An empty value means the form
    /// has no such state.
    /// </summary>
    public class AnimDef
    {
        public const string Null = "Base Layer.null";

        public const string PlaneIdle = "Base Layer.game_idle";
        public const string PlaneLeft = "Base Layer.game_move_left_01";
        public const string PlaneRight = "Base Layer.game_move_right_01";
        public const string PlaneLeftRev = "Base Layer.game_move_left_02";
        public const string PlaneRightRev = "Base Layer.game_move_right_02";
        public const string PlaneJump = "Base Layer.game_jump";
        public const string PlaneDrop = "";
        public const string PlaneDie = "Base Layer.game_die";
        public const string PlaneDie2 = "Base Layer.game_die_02";

        public const string RobotIdle = "Base Layer.game_transform_idle";
        public const string RobotLeft = "Base Layer.game_robot_move_left";
        public const string RobotRight = "Base Layer.game_robot_move_right";
        public const string RobotLeftRev = "Base Layer.game_robot_move_left_02";
        public const string RobotRightRev = "Base Layer.game_robot_move_right_02";
        public const string RobotJump = "Base Layer.game_transform_jump";
        public const string RobotDrop = "";
        public const string RobotDie = "";
        public const string RobotDie2 = "";

        public const string RunIdle = "Base Layer.game_run_idle";
        public const string RunLeft = "Base Layer.game_run_move_left_01";
        public const string RunRight = "Base Layer.game_run_move_right_01";
        public const string RunLeftRev = "Base Layer.game_run_move_left_02";
        public const string RunRightRev = "Base Layer.game_run_move_right_02";
        public const string RunJump = "Base Layer.game_run_jump";
        public const string RunDrop = "Base Layer.game_run_down";
        public const string RunDie = "Base Layer.game_run_die";
        public const string RunDie2 = "Base Layer.game_run_die_02";

        public const string TransPlaneToRobot = "Base Layer.game_transform_robot";
        public const string TransPlaneToRun = "Base Layer.game_transform_run";
        public const string TransRobotToPlane = "Base Layer.game_transform_plane";
        public const string TransRobotToRun = "Base Layer.game_robot_transform_run";
        public const string TransRunToPlane = "Base Layer.game_run_transform_plane";
        public const string TransRunToRobot = "Base Layer.game_run_transform_robot";
    }
}
