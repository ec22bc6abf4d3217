/*
 * Moves, slides, animates and rotates a single obstacle based on its distance to Player.Instance.
 * Each behaviour waits until the player comes within its own trigger distance, and then it stays
 * on. Settings come from inspector fields, from another ObstacleAi or from config data, and every
 * Init overload ends in Init(). Init resets the triggers, restores the node's local pose, applies
 * a random x, and hides the item outside its active distance window. The item setter must run
 * before Init, because Init reads m_item.
 */
using UnityEngine;

public class ObstacleAi : MonoBehaviour
{
    #region AI_VARIABLES
    #region AI_CONSTANTS
    /// <summary>
    /// Defaults for the public tunables: trigger distances are in world units and speeds are in
    /// units per second.
    /// </summary>
    public const float MotionTriggerDistanceDefault = 100f;
    public const float MotionSpeedDefault = 20f;

    public const float ActionTriggerDistanceDefault = 40f;
    public const float ActionMoveDistanceDefault = 3f;
    public const float ActionMoveSpeedDefault = 10f;

    public const float AnimTriggerDistanceDefault = 40f;

    public const float RotationTriggerDistanceDefault = 60f;
    #endregion // AI_CONSTANTS

    public enum MotionTypes
    {
        Static,
        Forward,
        Backward,
        Bounce,
    }
    /// <summary>
    /// Forward and Backward drift along world z at motionSpeed. Bounce bobs along y around
    /// m_originPos, and Static does not move.
    /// </summary>
    public MotionTypes motionType;
    public float motionTriggerDistance = MotionTriggerDistanceDefault;
    public float motionSpeed = MotionSpeedDefault;

    public enum ActionTypes
    {
        None,
        KeepLeft,
        KeepRight,
        Ascend,
        Descend,
    }
    public ActionTypes actionType;
    public float actionTriggerDistance = ActionTriggerDistanceDefault;
    public float actionMoveDistance = ActionMoveDistanceDefault;
    public float actionMoveSpeed = ActionMoveSpeedDefault;

    /// <summary>
    /// A comma-separated list of animator state names played in order. Empty entries are skipped,
    /// so "open,,idle" queues open and then idle.
    /// </summary>
    public string animName = string.Empty;
    public float animTriggerDistance = AnimTriggerDistanceDefault;

    /// <summary>
    /// Comma-separated candidate x positions, of which each Init picks one.
    /// </summary>
    public string randomPositionX = string.Empty;

    /// <summary>
    /// A window on the user's total distance outside which the item is hidden. A value of zero
    /// turns that bound off.
    /// </summary>
    public float activeDistanceMin;
    public float activeDistanceMax;

    // For firerings only //
    public enum RotateTypes
    {
        None,
        CycleX,
        CycleY,
        CycleZ,
        AngleX,
        AngleY,
        AngleZ,
    }
    public RotateTypes rotationType;
    public float rotationTriggerDistance = RotationTriggerDistanceDefault;
    public float rotationAngles;
    /// <summary>
    /// Shared by all instances. Each Init of a Cycle obstacle advances it by 5 degrees (wrapping at
    /// 360), so successive rings start 0, 5, 10 degrees out of phase.
    /// </summary>
    private static float m_startAngles = 0f;
    ////////////////////////

    private Item m_item;
    private Vector3 m_nodePos = Vector3.zero;
    private Quaternion m_nodeRot = Quaternion.identity;
    private Vector3 m_originPos = Vector3.zero;
    private Vector3 m_motionDir = Vector3.zero; // 0 means none, positive means forward, negative means backward.
    /// <summary>
    /// Only the axis that matches actionType is written and read: x for the Keep types, y for
    /// Ascend and Descend.
    /// </summary>
    private Vector3 m_actionDstPos = Vector3.zero;
    private Quaternion m_rotationAngles = Quaternion.identity;
    private Animator m_animator;
    private System.Collections.Generic.Queue<string> m_anims = new System.Collections.Generic.Queue<string>();

    /// <summary>
    /// Trigger latches that stay true until the next Init.
    /// </summary>
    private bool m_motionTriggered = false;
    private bool m_actionTriggered = false;
    private bool m_animTriggered = false;
    private bool m_rotationTriggered = false;

    private bool m_soundPlayed = false;

    // the following variables are reserved for pause/resume task.
    private bool m_paused = false;
    #endregion // AI_VARIABLES

    #region AI_PROPERTIES
    public bool paused
    {
        get { return m_paused; }
        set { m_paused = value; }
    }
    public Item item
    {
        get { return m_item; }
        set
        {
            m_item = value;
            // When the component sits on a child of the item, the child's local pose is captured
            // so Init can restore it when the obstacle is reused. The value must not be null.
            if (this.transform != m_item.transform)
            {
                m_nodePos = this.transform.localPosition;
                m_nodeRot = this.transform.localRotation;
            }
        }
    }
    public Vector3 originPos
    {
        get { return m_originPos; }
        set { m_originPos = value; }
    }
    #endregion // AI_PROPERTIES

    #region AI_INTERFACES
    public void Init()
    {
        if (this.transform != m_item.transform)
        {
            this.transform.localPosition = m_nodePos;
            this.transform.localRotation = m_nodeRot;
        }

        m_animator = GetComponent<Animator>();

        // The origin is taken after the pose is restored, so motion and slides are relative to the
        // node's rest position.
        m_originPos = this.transform.position;

        switch (motionType)
        {
            case MotionTypes.Static: m_motionDir = Vector3.zero; break;
            case MotionTypes.Forward: m_motionDir = Vector3.forward; break;
            case MotionTypes.Backward: m_motionDir = Vector3.back; break;
            case MotionTypes.Bounce: m_motionDir = Vector3.up; break;
        }

        switch (actionType)
        {
            case ActionTypes.None: break;
            // For example, at x = 5 with a move distance of 3, KeepLeft targets x = 2.
            case ActionTypes.KeepLeft: m_actionDstPos.x = this.transform.position.x - actionMoveDistance; break;
            case ActionTypes.KeepRight: m_actionDstPos.x = this.transform.position.x + actionMoveDistance; break;
            case ActionTypes.Ascend: m_actionDstPos.y = this.transform.position.y + actionMoveDistance; break;
            case ActionTypes.Descend: m_actionDstPos.y = this.transform.position.y - actionMoveDistance; break;
        }

        switch (rotationType)
        {
            case RotateTypes.None: break;
            case RotateTypes.CycleX: this.transform.Rotate(m_startAngles, 0f, 0f); break;
            case RotateTypes.CycleY: this.transform.Rotate(0f, m_startAngles, 0f); break;
            case RotateTypes.CycleZ: this.transform.Rotate(0f, 0f, m_startAngles); break;
            case RotateTypes.AngleX: m_rotationAngles = Quaternion.Euler(rotationAngles, 0f, 0f); break;
            case RotateTypes.AngleY: m_rotationAngles = Quaternion.Euler(0f, rotationAngles, 0f); break;
            case RotateTypes.AngleZ: m_rotationAngles = Quaternion.Euler(0f, 0f, rotationAngles); break;
        }

        // Relies on CycleX to CycleZ being contiguous in the enum.
        if (rotationType >= RotateTypes.CycleX && rotationType <= RotateTypes.CycleZ)
        {
            m_startAngles += 5f;
            m_startAngles %= 360f;
        }

        m_motionTriggered = false;
        m_actionTriggered = false;
        m_animTriggered = false;
        m_rotationTriggered = false;

        m_soundPlayed = false;

        m_paused = false;

        // The queue is rebuilt on every Init, so replayed obstacles run their animations from the
        // start again.
        m_anims.Clear();
        if (!string.IsNullOrEmpty(animName))
        {
            string[] names = animName.Split(',');
            for (int i = 0; i < names.Length; ++i)
                if (!string.IsNullOrEmpty(names[i]))
                    m_anims.Enqueue(names[i]);
        }

        if (!string.IsNullOrEmpty(randomPositionX))
        {
            string[] positions = randomPositionX.Split(',');
            // Only x is replaced; y and z keep the item's current position. If the chosen entry
            // fails to parse, nothing moves.
            Vector3 pos = item.transform.position;
            if (float.TryParse(positions[Utils.Rnd(0, positions.Length)], out pos.x))
            {
                // For example, item x 2 with candidate "-1.5" gives a shift of -3.5. The origin
                // and slide target move by the same amount, so behaviours stay relative to the new
                // spot.
                float shiftX = pos.x - item.transform.position.x;
                item.transform.position = pos;
                m_originPos.x += shiftX;
                m_actionDstPos.x += shiftX;
            }
        }

        if (activeDistanceMin > 0 || activeDistanceMax > 0)
        {
            float totalDist = Singleton<User>.Instance.GetTotalDistance();
            // For example, with min 500 and max 2000, a total of 300 hides the item and 1000 shows
            // it. With max 0, any total above 500 shows it.
            if ((activeDistanceMin > 0 && activeDistanceMin > totalDist)
                || (activeDistanceMax > 0 && activeDistanceMax < totalDist))
                item.gameObject.SetActive(false);
            else if (!item.gameObject.activeSelf)
                item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Copies every tunable from another instance, then re-initialises this one.
    /// </summary>
    public void Init(ObstacleAi other)
    {
        motionType = other.motionType;
        motionTriggerDistance = other.motionTriggerDistance;
        motionSpeed = other.motionSpeed;

        actionType = other.actionType;
        actionTriggerDistance = other.actionTriggerDistance;
        actionMoveDistance = other.actionMoveDistance;
        actionMoveSpeed = other.actionMoveSpeed;

        animName = other.animName;
        animTriggerDistance = other.animTriggerDistance;

        randomPositionX = other.randomPositionX;

        activeDistanceMin = other.activeDistanceMin;
        activeDistanceMax = other.activeDistanceMax;

        rotationType = other.rotationType;
        rotationTriggerDistance = other.rotationTriggerDistance;
        rotationAngles = other.rotationAngles;

        Init();
    }

    /// <summary>
    /// Same as above, but the values come from a config row.
    /// </summary>
    public void Init(ConfigMapObjectData cmod)
    {
        motionType = cmod.motion_type;
        motionTriggerDistance = cmod.motion_trigger_distance;
        motionSpeed = cmod.motion_speed;

        actionType = cmod.action_type;
        actionTriggerDistance = cmod.action_trigger_distance;
        actionMoveDistance = cmod.action_move_distance;
        actionMoveSpeed = cmod.action_move_speed;

        animName = cmod.anim_name;
        animTriggerDistance = cmod.anim_trigger_distance;

        randomPositionX = cmod.rnd_x;

        activeDistanceMin = cmod.active_distance_min;
        activeDistanceMax = cmod.active_distance_max;

        rotationType = cmod.rotation_type;
        rotationTriggerDistance = cmod.rotation_trigger_distance;
        rotationAngles = cmod.rotation_angles;

        Init();
    }

    /// <summary>
    /// Plays the item's hit sound at most once per Init, when the player comes within
    /// snd_trigger_dist. It returns quietly if there is no player, item or data.
    /// </summary>
    void _UpdateSndPlay()
    {
        if (m_soundPlayed || Player.Instance == null || m_item == null || m_item.data == null)
            return;

        if ((Player.Instance.cachedTr.position - transform.position).magnitude > m_item.data.snd_trigger_dist)
            return;

        SoundManager.PlayAudio(m_item.data.hit_soundfx);
        m_soundPlayed = true;
    }

    void Update()
    {
        // Nothing moves, animates or triggers while paused or when there is no player.
        if (Player.Instance == null || m_paused)
            return;

        Vector3 pos = this.transform.position;
        Vector3 bounceOffset = Vector3.zero;

        // motion
        if (m_motionTriggered)
        {
            // Static has a zero direction, so this leaves it in place.
            if (motionType != MotionTypes.Bounce)
                pos += m_motionDir * Time.deltaTime * motionSpeed;
            else
            {
                // A sine with a period of one real-time second, scaled by timeScale so it flattens
                // when time is stopped. With an amplitude of 0.5, it gives a y offset of ±0.5.
                float ptm = Mathf.Sin(Time.realtimeSinceStartup * Mathf.PI * 2) * Time.timeScale;
                // pos restarts from the origin each frame so the bob never accumulates into the
                // position.
                pos = m_originPos;
                bounceOffset = m_motionDir * ptm * 0.5f;
            }
        }
        else
        {
            // The trigger is checked this frame but movement starts on the next one.
            Vector3 dir = Player.Instance.cachedTr.position - pos;
            if (dir.magnitude <= motionTriggerDistance)
                m_motionTriggered = true;
        }

        // action
        Vector3 actionStartPos = pos;
        if (m_actionTriggered)
        {
            if (actionType == ActionTypes.KeepLeft)
            {
                pos.x -= Time.deltaTime * actionMoveSpeed;
                // Clamping stops at the target. For example, from 0 with distance 3 at speed 10, x
                // reaches -3 after 0.3 s and stays there.
                pos.x = Mathf.Max(m_actionDstPos.x, pos.x);
            }
            else if (actionType == ActionTypes.KeepRight)
            {
                pos.x += Time.deltaTime * actionMoveSpeed;
                pos.x = Mathf.Min(m_actionDstPos.x, pos.x);
            }
            else if (actionType == ActionTypes.Ascend)
            {
                pos.y += Time.deltaTime * actionMoveSpeed;
                pos.y = Mathf.Min(m_actionDstPos.y, pos.y);
            }
            else if (actionType == ActionTypes.Descend)
            {
                pos.y -= Time.deltaTime * actionMoveSpeed;
                pos.y = Mathf.Max(m_actionDstPos.y, pos.y);
            }
        }
        else
        {
            Vector3 dir = Player.Instance.cachedTr.position - pos;
            if (dir.magnitude <= actionTriggerDistance)
                m_actionTriggered = true;
        }

        // animation
        if (m_animator != null)
        {
            AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
            if (m_animTriggered)
            {
                if (m_anims.Count > 0)
                {
                    // Crossfades to the head of the queue until it is playing, then dequeues once
                    // a non-looping state finishes. A looping state stays at the head for good.
                    if (!info.IsName(m_anims.Peek()))
                        m_animator.CrossFade(m_anims.Peek(), 0f);
                    else if (info.normalizedTime >= 1f && !info.loop)
                        m_anims.Dequeue();
                }
            }
            else
            {
                // Until triggered, the obstacle is held in the "game_init" state.
                if (!info.IsName("game_init"))
                    m_animator.CrossFade("game_init", 0f);

                Vector3 dir = Player.Instance.cachedTr.position - pos;
                if (dir.magnitude <= animTriggerDistance)
                    m_animTriggered = true;
            }
        }

        // rotation
        switch (rotationType)
        {
            case RotateTypes.None: break;
            // Cycle types spin without stopping at 200 degrees per second, with no trigger.
            case RotateTypes.CycleX: this.transform.Rotate(Time.deltaTime * 200f, 0f, 0f); break;
            case RotateTypes.CycleY: this.transform.Rotate(0f, Time.deltaTime * 200f, 0f); break;
            case RotateTypes.CycleZ: this.transform.Rotate(0f, 0f, Time.deltaTime * 200f); break;
            case RotateTypes.AngleX:
            case RotateTypes.AngleY:
            case RotateTypes.AngleZ:
                if (m_rotationTriggered)
                {
                    // Turns toward the target local rotation at 30 degrees per second, so a
                    // 90-degree turn takes 3 s.
                    this.transform.localRotation = Quaternion.RotateTowards(this.transform.localRotation, m_rotationAngles, Time.deltaTime * 30f);
                }
                else if ((Player.Instance.cachedTr.position - pos).magnitude <= rotationTriggerDistance)
                    m_rotationTriggered = true;
                break;
        }

        // Bounce reset pos to the origin, so the slide is added to m_originPos here; otherwise it
        // would be lost on the next frame.
        if (motionType == MotionTypes.Bounce)
            m_originPos += pos - actionStartPos;
        // The bob offset is applied to the transform only and never stored.
        this.transform.position = pos + bounceOffset;

        _UpdateSndPlay();
    }
    #endregion // AI_INTERFACES
}
