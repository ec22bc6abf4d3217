/*
 * Applies timed status effects to the player. A buff id selects a config record and, through
 * Create, a subclass whose OnStart, OnEnd and OnUpdate hooks apply and undo one gameplay change.
 * Start sets the remaining time and attaches a looping sound, a voice line and a pooled particle
 * effect, then runs OnStart either at once or after a robot transform animation. OnUpdate counts
 * the time down; when it runs out, stacked layers are spent one at a time before End undoes the
 * change and queues any follow-up buffs on the player. Destroy ends an active buff early and
 * releases its effect and audio objects.
 */
using System;
using UnityEngine;
using protobuf;

public class Buff
{
    /// <summary>
    /// 效果类型
    /// </summary>
    public enum Types
    {
        /// <summary>
        /// The type property divides the id by 100, so an id is a type value times 100 plus a
        /// level. Propeller is 100 and the other types step by ten from 110.
        /// </summary>
        None = 0
        , Propeller = 1 * 100
        , Sprint = 11 * 10
        , Magnet = 12 * 10
        , GoldCoinAdd = 13 * 10
        , EnergyFill = 14 * 10
        , Shield = 15 * 10
        , Stealth = 16 * 10
        , Accel = 17 * 10
        , Slow = 18 * 10
        , CoinConverter = 19 * 10
        , ManualSkillCDRatio = 20 * 10
        , God = 21 * 10
        , TeamGoldCoinAdd = 22 * 10
        , CoinConverterByObstacle = 23 * 10
        , Zoom = 24 * 10
        , EnergyFillAdd = 25 * 10
    }

    /// <summary>
    /// 重叠标志
    /// </summary>
    public enum OverlapFlags
    {
        /// <summary>
        /// The overlapFlags property converts the config overlap field to this enum, but nothing in
        /// this class branches on it.
        /// </summary>
        Alone = 0
        , Replace = 1
        , Overlap = 2
    }

    /// <summary>
    /// 特效位置类型
    /// </summary>
    public enum EffectPosTypes
    {
        /// <summary>
        /// Chooses which player transform Start parents the effect under; any config value outside
        /// this list falls back to RoleCenter.
        /// </summary>
        RoleCenter = 1
        , RoleHead = 2
        , RoleTail = 3
        , TransCenter = 4
    }

    #region
    // buff id
    protected int m_buffId;

    // buff 数据
    protected ConfigBuffData m_data;

    // 持续时间
    protected float m_remainSeconds;

    // 重叠时间计数器
    protected int m_overlapLayers;

    // 重叠时间
    protected float m_overlapTimes;

    // buff 特效
    protected GameObject m_effect;

    // 主角
    protected Player m_player;

    // 音频源
    protected AudioSource m_audioSource;
    #endregion
    #region
    // 构造一个buff
    public Buff(int buffId)
    {
        // The config record is fetched once and cached, and every property and hook below reads
        // m_data; the player is captured as the current Player.Instance.
        this.m_buffId = buffId;
        this.m_data = ConfigBuffDataMgr.Get(buffId);
        this.m_player = Player.Instance;
    }
    // 获取 buff id
    public int buffId
    {
        get { return this.m_buffId; }
    }
    // 获取 buff 类型
    public Types type
    {
        // Integer division drops the level: id 11005 gives 110, which is Sprint, and id 10003
        // gives 100, which is Propeller.
        get { return (Types)(this.m_buffId / 100); }
    }
    // 获取 buff 等级
    public int level
    {
        // Keeps the last two decimal digits, so id 11005 has level 5 and levels range from 0 to
        // 99.
        get { return this.m_buffId % 100; }
    }
    // 获取 buff 重叠类型
    public OverlapFlags overlapFlags
    {
        get { return (OverlapFlags)this.m_data.overlap; }
    }
    // 获取 buff 值
    public float value
    {
        // Each stacked layer adds another full config value: a value of 1.5 with two layers gives
        // 1.5 * 3 = 4.5. Most subclasses read this once in OnStart, while Sprint reads it every
        // frame.
        get { return this.m_data.value * (this.m_overlapLayers + 1); }
    }
    // 获取 配置
    public ConfigBuffData data
    {
        get { return this.m_data; }
    }
    // 获取 buff 剩余时间
    public float remainSeconds
    {
        get { return this.m_remainSeconds; }
    }
    // 获取/设置 重叠次数
    public int overlapLayers
    {
        get { return this.m_overlapLayers; }
        // Raising this extends the buff, because OnUpdate spends one layer at each expiry and
        // restarts the timer at Duration instead of ending.
        set { this.m_overlapLayers = value; }
    }
    // 获取/设置 重叠增加时间
    public float overlapTimes
    {
        get { return this.m_overlapTimes; }
        // A running buff only gets the difference from the previous extra time: old 2, new 5 and
        // remaining 4 give 7. When the timer is at zero, only the stored value changes, and
        // Duration picks it up at the next Start.
        set
        {
            // 存在时间
            if (this.m_remainSeconds > 0.0f)
                this.m_remainSeconds += value - this.m_overlapTimes;
            // 重叠时间
            this.m_overlapTimes = value;
            
        }
    }
    // 是否结束了
    public bool isEnd { get { return this.m_remainSeconds <= 0.0f; } }
    // 获取持续时间
    public float Duration { get { return this.m_data.duration * DurationRatio() + this.m_overlapTimes; } }
    // 将 Buff 安全的类型化
    public T To<T>() where T : Buff
    {
        // Returns null instead of throwing when this buff is not a T.
        return this as T;
    }
    // 开始效果
    public void Start()
    {
        // Duration is config duration * DurationRatio() + overlapTimes. The 0.1 s floor keeps a
        // zero or negative result from leaving the buff already ended, which would make the effect
        // callback bail out and OnUpdate never reach End.
        this.m_remainSeconds = this.Duration;
        // 最少 0.1 秒
        this.m_remainSeconds = Math.Max(this.m_remainSeconds, 0.1f);

        // buff 音效
        if (!string.IsNullOrEmpty(this.m_data.snd) && this.m_audioSource == null)
        {
            // Created only while no source exists, so a restarted buff reuses its looping source.
            // It is parented under the sound manager and starts playing only in SetSndEffect, when
            // OnStart runs.
            this.m_audioSource = new GameObject(this.m_data.snd).AddComponent<AudioSource>();
            this.m_audioSource.transform.parent = SoundManager.Instance.transform;
            this.m_audioSource.transform.localPosition = Vector3.zero;
            this.m_audioSource.playOnAwake = false;
            this.m_audioSource.loop = true;
            this.m_audioSource.clip = Singleton<AssetMgr>.Instance.LoadSound(this.m_data.snd);
        }
        if (!string.IsNullOrEmpty(this.m_data.voice))
        {
            // The voice clip name is the player's lower-cased eng_name, an underscore, then the
            // config voice key.
            SoundManager.PlayVoice(string.Format("{0}_{1}", Player.Instance.data.eng_name.ToLower(), this.m_data.voice));
        }
        
        // buff 特效
        if (!string.IsNullOrEmpty(this.m_data.effect))
        {
            // The effect loads asynchronously. If the buff has ended before the callback arrives,
            // nothing is attached, and a null prefab leaves m_effect unset.
            Singleton<AssetMgr>.Instance.LoadEffect(this.m_data.effect, delegate (GameObject prefab)
            {
                if (this.isEnd)
                    return;
                if (prefab != null)
                {
                    switch ((EffectPosTypes)this.m_data.effect_pos)
                    {
                        case EffectPosTypes.RoleHead: this.m_effect = Singleton<CachePools>.Instance.Alloc(prefab, this.m_player.HeadPoint); break;
                        case EffectPosTypes.RoleTail: this.m_effect = Singleton<CachePools>.Instance.Alloc(prefab, this.m_player.TailPoint); break;
                        case EffectPosTypes.TransCenter: this.m_effect = Singleton<CachePools>.Instance.Alloc(prefab, this.m_player.cachedTr); break;
                        case EffectPosTypes.RoleCenter:
                        default: this.m_effect = Singleton<CachePools>.Instance.Alloc(prefab, this.m_player.CenterPoint); break;
                    }
                    // Pooled objects keep their previous transform, so local position, rotation
                    // and scale are reset after reparenting.
                    this.m_effect.transform.localPosition = Vector3.zero;
                    this.m_effect.transform.localRotation = Quaternion.identity;
                    this.m_effect.transform.localScale = Vector3.one;

                    Utils.PlayEffect(this.m_effect, true);
                }
            }, false);
        }
        // When the config robot flag is set and the player is not yet in robot form, OnStart waits
        // until the transform animation completes; otherwise the effect applies immediately.
        if (m_data.robot == 0 || m_player.isRobot)
        {
            this.OnStart();
        }
        else
        {
            m_player.SetTransformAnim(Player.TransformAnimTypes.Robot, () =>
            {
                this.OnStart();
            });
        }
    }
    // 结束效果
    private void End()
    {
        // OnEnd runs before the timer is zeroed. Then, if the buff needs robot form and the player
        // is in it, the player's form is set from the current scene type.
        this.OnEnd();
        this.m_remainSeconds = 0.0f;
        if (m_data.robot != 0 && m_player.isRobot)
        {
            m_player.SetTransformAnimByScene(Singleton<SceneHelper>.Instance.type);
        }

        // Follow-up buffs from config go to the player's late buff queue instead of being started
        // here.
        for (int i = 0; i < this.m_data.end_buffs.Length; ++i)
            this.m_player.AddLateBuff(this.m_data.end_buffs[i]);
    }
    // 销毁效果
    public void Destroy()
    {
        // Ending first lets the subclass undo its change before the effect object goes back to the
        // pool.
        if (!this.isEnd)
            this.End();

        // 释放任何非托管的资源
        if (this.m_effect != null)
        {
            Singleton<CachePools>.Instance.Free(this.m_effect);
            this.m_effect = null;
        }
        if (this.m_audioSource != null)
        {
            GameObject.Destroy(this.m_audioSource.gameObject);
            this.m_audioSource = null;
        }
    }
    // 刷新效果
    public virtual void OnUpdate()
    {
        // Nothing happens once the timer is at zero, so an ended buff never reaches End a second
        // time from here.
        if (this.m_remainSeconds > 0)
        {
            this.m_remainSeconds -= Time.deltaTime;
            this.m_remainSeconds = Math.Max(this.m_remainSeconds, 0.0f);
            // 当前持续时间小于等于 0.0 表示结束了
            if (this.m_remainSeconds <= 0.0f)
            {
                // 看看是否需要重叠
                if (this.m_overlapLayers > 0)
                {
                    // Each layer buys one more full Duration, and value drops by one config value
                    // at the same moment. For example, a 5 s buff with 2 layers lasts 15 s in
                    // total.
                    this.m_overlapLayers -= 1;
                    // 重置持续时间
                    this.m_remainSeconds = this.Duration;
                }
                else
                {
                    this.End();
                }
            }
        }
    }
    // 持续时间比例
    protected virtual float DurationRatio()
    {
        // A ratio of 1 leaves the configured duration unchanged; subclasses can scale it per
        // player level.
        return 1.0f;
    }
    // 承载开始
    protected virtual void OnStart()
    {
        // Camera state and sound are turned on here and off in OnEnd, so overrides that call base
        // on both sides keep them paired.
        this.SetCameraEffect(true);
        this.SetSndEffect(true);
    }
    // 承载结束
    protected virtual void OnEnd()
    {
        // Stops the particle effect but leaves it attached; Destroy is what returns it to the
        // pool.
        Utils.PlayEffect(this.m_effect, false);
        this.SetCameraEffect(false);
        this.SetSndEffect(false);
    }
    // 设置 声音效果
    protected void SetSndEffect(bool active)
    {
        if (this.m_audioSource != null)
        {
            if (active)
            {
                // Sound plays only if audio is enabled when the buff starts; enabling audio later
                // does not start it.
                if (SoundManager.AudioEnable)
                {
                    this.m_audioSource.Play();
                }
            }
            else
            {
                this.m_audioSource.Stop();
                GameObject.Destroy(this.m_audioSource.gameObject);
            }
        }
    }
    // 设置 摄像机效果
    protected void SetCameraEffect(bool change)
    {
        // With no camera effect configured, there is neither a push nor a pop.
        if (string.IsNullOrEmpty(this.m_data.camera_effect))
            return;

        if (change)
        {
            // The push at start and the pop at end pass the same config key.
            CameraController.Instance.PushState(this.m_data.camera_effect);
        }
        else
        {
            CameraController.Instance.PopState(this.m_data.camera_effect);
        }
    }

    public static Buff Create(int buffId)
    {
        // 构造一个 buff
        Buff buff = null;
        // Uses the same id / 100 mapping as the type property, with one subclass per Types value
        // other than None. An id that matches none of them is logged and yields null, so callers
        // must check the result.
        switch ((Types)(buffId / 100))
        {
            case Types.Propeller:
                {
                    buff = new Buff_Propeller(buffId);
                    break;
                }
            case Types.Sprint:
                {
                    buff = new Buff_Sprint(buffId);
                    break;
                }
            case Types.Magnet:
                {
                    buff = new Buff_Magnet(buffId);
                    break;
                }
            case Types.GoldCoinAdd:
                {
                    buff = new Buff_GoldCoinAdd(buffId);
                    break;
                }
            case Types.EnergyFill:
                {
                    buff = new Buff_EnergyFill(buffId);
                    break;
                }
            case Types.Shield:
                {
                    buff = new Buff_Shield(buffId);
                    break;
                }
            case Types.Stealth:
                {
                    buff = new Buff_Stealth(buffId);
                    break;
                }
            case Types.Accel:
                {
                    buff = new Buff_Accel(buffId);
                    break;
                }
            case Types.Slow:
                {
                    buff = new Buff_Slow(buffId);
                    break;
                }
            case Types.CoinConverter:
                {
                    buff = new Buff_CoinConverter(buffId);
                    break;
                }
            case Types.ManualSkillCDRatio:
                {
                    buff = new Buff_ManualSkillCDRatio(buffId);
                    break;
                }
            case Types.God:
                {
                    buff = new Buff_God(buffId);
                    break;
                }
            case Types.TeamGoldCoinAdd:
                {
                    buff = new Buff_TeamGoldCoinAdd(buffId);
                    break;
                }
            case Types.CoinConverterByObstacle:
                {
                    buff = new Buff_CoinConverterByObstacle(buffId);
                    break;
                }
            case Types.Zoom:
                {
                    buff = new Buff_Zoom(buffId);
                    break;
                }
            case Types.EnergyFillAdd:
                {
                    buff = new Buff_EnergyFillAdd(buffId);
                    break;
                }
            default:
                Logger.Error("Unknown buff type by id {0}", buffId);
                break;
        }

        return buff;
    }
    #endregion
}

public class Buff_Propeller : Buff
{
    // 构造 喷气背包
    public Buff_Propeller(int buffId) : base(buffId) { }
    // 承载持续时间比例
    protected override float DurationRatio()
    {
        // With ratio_flags set, the configured duration is multiplied by the jet_time of the
        // player's level entry instead of by 1.
        if (this.m_data.ratio_flags == 0)
            return base.DurationRatio();

        pbPlayer player = Singleton<User>.Instance.FindPlayer(this.m_player.baseId);
        return ConfigPlayerLvDataMgr.GetData(player.base_id, player.lv).jet_time;
    }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // speedRatio1 holds this buff's value while it lasts and is reset to 1 in OnEnd.
        this.m_player.speedRatio1 = this.value;
        if(this.m_player.isRobot)
        {
            // Robot form, plane and other players each get a different jet type.
            this.m_player.SetJetType(Player.JetTypes.Robot);
        }
        // 小飞机木有1级与3级喷射背包器
        else if (this.m_player.isPlane)
        {
            this.m_player.SetJetType(Player.JetTypes.Super);
        }
        else
        {
            this.m_player.SetJetType(Player.JetTypes.Max);
        }
    }
    // 承载结束
    protected override void OnEnd()
    {
        base.OnEnd();
        this.m_player.speedRatio1 = 1.0f;
        //小飞机木有1级与3级喷射背包器
        if (this.m_player.isRobot || this.m_player.isPlane)
        {
            // On end, robots and planes go back to Normal, while other players keep Max.
            this.m_player.SetJetType(Player.JetTypes.Normal);
        }
        else
        {
            this.m_player.SetJetType(Player.JetTypes.Max);
        }
    }
}

public class Buff_Sprint : Buff
{
    /// <summary>
    /// Set once the last two seconds are reached, after SetJetBroken has been called, so that call
    /// happens only once.
    /// </summary>
    bool m_isBroken;
    /// <summary>
    /// When false, OnEnd skips the RelayOrEnd call on the challenge mode.
    /// </summary>
    bool m_isValid = true;

    // 构造 机器人冲刺
    public Buff_Sprint(int buffId) : base(buffId) { }

    public bool isValid
    {
        get { return this.m_isValid; }
        set { this.m_isValid = value; }
    }
    public override void OnUpdate()
    {
        // The base update runs first, so remainSeconds is already reduced for this frame.
        base.OnUpdate();
        this.m_player.speedRatio2 = this.value;
        if(this.m_isBroken)
        {
            // Speed fades with the remaining time: value 2, Duration 10 and 1.5 s remaining give 2
            // * 1.5 / 10 = 0.3.
            this.m_player.speedRatio2 = this.value * this.remainSeconds / this.Duration;
        }
        else if(this.remainSeconds <= 2.0f)
        {
            // Entered on the first frame with 2 s or less left; that frame still uses the full
            // value, and the fade starts on the next frame.
            this.m_player.SetJetBroken();
            this.m_isBroken = true;
        }
    }
    protected override void OnStart()
    {
        base.OnStart();
        this.m_player.speedRatio2 = this.value;
    }
    protected override void OnEnd()
    {
        base.OnEnd();
        // Sprint resets speedRatio2 to 0, while Accel and Slow reset it to 1.
        this.m_player.speedRatio2 = 0.0f;

        if(m_isValid)
        {
            // Asks the current kupao mode, taken as KupaoModeChallenge, to relay or end.
            Module<KupaoModeMgr>.Instance.To<KupaoModeChallenge>().RelayOrEnd();
        }
    }
}

public class Buff_Magnet : Buff
{
    // 构造 磁力电池
    public Buff_Magnet(int buffId) : base(buffId) { }
    // 承载持续时间比例
    protected override float DurationRatio()
    {
        // Uses the same level scaling as Buff_Propeller, taken from the magnet field.
        if (this.m_data.ratio_flags == 0)
            return base.DurationRatio();

        pbPlayer player = Singleton<User>.Instance.FindPlayer(this.m_player.baseId);
        return ConfigPlayerLvDataMgr.GetData(player.base_id, player.lv).magnet;
    }
    // 刷新效果
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Scans every item each frame; an item that is already attracted is skipped.
        Item[] items = LayerDefine.Instance.AllItems();
        for (int i = 0; i < items.Length; ++i)
        {
            // 不需要磁力，跳过
            if (!items[i].canAttract || items[i].isAttracted)
                continue;

            // Marks only items at or ahead of the player along z and within Item.MagnetRange in
            // straight-line distance.
            Vector3 itemPos = items[i].transform.position;
            Vector3 playerPos = this.m_player.cachedTr.position;
            // 道具在主角后边，跳过
            if (itemPos.z < playerPos.z)
                continue;
            // 比较距离
            if ((itemPos - playerPos).magnitude <= Item.MagnetRange)
            {
                items[i].isAttracted = true;
            }
        }
    }
}

public class Buff_GoldCoinAdd : Buff
{
    // 构造 金币增加
    public Buff_GoldCoinAdd(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // coinsRatio is replaced, not multiplied, so the last buff to start sets it and any buff
        // that ends resets it to 1.
        Singleton<User>.Instance.coinsRatio = this.value;
    }
    // 承载结束
    protected override void OnEnd()
    {
        base.OnEnd();
        Singleton<User>.Instance.coinsRatio = 1.0f;
    }
}

public class Buff_EnergyFill : Buff
{
    // 构造 能量灌注
    public Buff_EnergyFill(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // One-shot: value is truncated to an int energy grant, and OnEnd is not overridden.
        Singleton<User>.Instance.AddEnergy((int)this.value);
    }
}

public class Buff_Shield : Buff
{
    // 构造 无敌盾
    public Buff_Shield(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // The shield amount is value cast to int, so a config value of 2.7 grants 2.
        this.m_player.AddShield((int)this.value);
    }
}

public class Buff_Stealth : Buff
{
    // 构造 隐身衣
    public Buff_Stealth(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        this.m_player.isStealth = true;
    }
    // 承载结束
    protected override void OnEnd()
    {
        base.OnEnd();
        this.m_player.isStealth = false;
    }
}

public class Buff_Accel : Buff
{
    // 构造 加速带 与 电气护罩
    public Buff_Accel(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // Accel and Slow write the same speedRatio2 and differ only by config value; either one
        // ending resets it to 1.
        this.m_player.speedRatio2 = this.value;
    }
    // 承载结束
    protected override void OnEnd()
    {
        base.OnEnd();
        this.m_player.speedRatio2 = 1.0f;
    }
}

public class Buff_Slow : Buff
{
    // 构造 减速带 与 冰冻区域
    public Buff_Slow(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        this.m_player.speedRatio2 = this.value;
    }
    // 承载结束
    protected override void OnEnd()
    {
        base.OnEnd();
        this.m_player.speedRatio2 = 1.0f;
    }
}

public class Buff_CoinConverter : Buff
{
    // 构造 金币转换器
    public Buff_CoinConverter(int buffId) : base(buffId) { }
    // 承载持续时间比例
    protected override float DurationRatio()
    {
        // Uses the same level scaling as Buff_Propeller, taken from gold_time.
        if (this.m_data.ratio_flags == 0)
            return base.DurationRatio();

        pbPlayer player = Singleton<User>.Instance.FindPlayer(this.m_player.baseId);
        return ConfigPlayerLvDataMgr.GetData(player.base_id, player.lv).gold_time;
    }
    
    
    /// <summary>
    /// Only scene props with a nonzero conv_id qualify; subclasses override this filter.
    /// </summary>
    protected virtual bool IsConvert(Item item)
    {
        if (item.mainType != ItemDef.MainType.SceneProp)
            return false;
        if (item.data.conv_id == 0)
            return false;
        return true;
    }
    // 刷新效果
    public override void OnUpdate()
    {
        base.OnUpdate();
        Item[] items = LayerDefine.Instance.AllItems();
        for (int i = 0; i < items.Length; ++i)
        {
            if(!IsConvert(items[i]))
            {
                continue;
            }
            // Distance is measured in 3D with no ahead-of-player test like Buff_Magnet's, so items
            // behind the player within range convert too.
            if ((items[i].transform.position - this.m_player.cachedTr.position).magnitude <= Item.GoldCoinConvertRange)
            {
                items[i].SetGoldCoinConvert();
            }
        }
    }
}
public class Buff_CoinConverterByObstacle : Buff_CoinConverter
{
    // 构造 金币转换器 通过障碍物
    public Buff_CoinConverterByObstacle(int buffId) : base(buffId) { }

    protected override bool IsConvert(Item item)
    {
        // Same test as the base filter, but applied to obstacles instead of scene props.
        if (item.mainType != ItemDef.MainType.Obstacle)
            return false;
        if (item.data.conv_id == 0)
            return false;
        return true;
    }
}

public class Buff_ManualSkillCDRatio : Buff
{
    // 构造 干扰屏蔽器
    public Buff_ManualSkillCDRatio(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // Applies m_data.value rather than value, so stacked layers do not scale the ratio; OnEnd
        // is not overridden.
        Skill skill = this.m_player.FindSkillByUIPosMaxLv(0);
        skill.cdRatio = this.m_data.value;
    }
}
public class Buff_God : Buff
{
    // 构造 上帝护罩
    public Buff_God(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // Passes the full Duration, overlap time included, to the player.
        this.m_player.God(true, this.Duration);
    }
    // 承载结束
    protected override void OnEnd()
    {
        base.OnEnd();
        this.m_player.God(false, 0.0f);
    }
}
public class Buff_TeamGoldCoinAdd : Buff
{
    // 构造 组队金币增加
    public Buff_TeamGoldCoinAdd(int buffId) : base(buffId) { }
    // 承载开始
    protected override void OnStart()
    {
        base.OnStart();
        // OnEnd is not overridden, so the flag stays set after the buff ends.
        Singleton<User>.Instance.isDoubleScore = true;
    }
}

public class Buff_Zoom : Buff
{
    // 构造 变大变小
    public Buff_Zoom(int buffId) : base(buffId) { }

    protected override void OnStart()
    {
        // Uses the raw config value as the player's scale, which is set back to 1 in OnEnd.
        this.m_player.SetScale(this.m_data.value);
    }
    protected override void OnEnd()
    {
        this.m_player.SetScale(1.0f);
    }
}
public class Buff_EnergyFillAdd : Buff
{
    // 构造 能量增加比例
    public Buff_EnergyFillAdd(int buffId) : base(buffId) { }

    protected override void OnStart()
    {
        base.OnStart();
        // value includes stacked layers; OnEnd sets the ratio back to 1.
        Singleton<User>.Instance.energyRatio = value;
    }
    protected override void OnEnd()
    {
        base.OnEnd();
        Singleton<User>.Instance.energyRatio = 1f;
    }
}
