/*
 * Tracks one configured skill's active duration and cooldown, which OnUpdate counts down each
 * frame, and applies the skill's sound and buffs to the player. Cast resets both timers and then
 * either applies the buffs at once or loads an effect. For a manual skill the effect plays as a
 * slow-motion sequence with the HUD hidden and a God buff, and the buffs are applied only when
 * OnUpdate sees that animation finish. Destroy removes any effect still held.
 */
using System;
using UnityEngine;

public class Skill
{
    public enum PassiveTypes
    {
        None = 0,
        Appear,
        Dead,
        PickupPropeller,
        PickupMagnet,
        PickupGoldStar,
        KillBoss,
    }

    const float SlowMotionValMin = 0.5f;
    const float SlowMotionValMax = 1.0f;

    public Skill(int skillId)
    {
        m_skillId = skillId;
        m_data = ConfigSkillDataMgr.Get(skillId);
    }

    public int skillId { get { return m_skillId; } }
    /// <summary>
    /// The id packs type and level together, so 1203 gives type 12 and level 3.
    /// </summary>
    public int type { get { return m_skillId / 100; } }
    public int level { get { return m_skillId % 100; } }
    public PassiveTypes passiveType { get { return (PassiveTypes)m_data.passive_type; } }
    /// <summary>
    /// Config type 1 marks a manual skill, which takes the slow-motion effect path in Cast.
    /// </summary>
    public bool isManual { get { return m_data.type == 1; } }
    public bool isCasting { get { return m_remainSeconds > 0; } }
    public bool isCD { get { return m_cdSeconds > 0; } }
    public float cdSeconds { get { return m_cdSeconds; } }
    public bool isEnd { get { return m_remainSeconds <= 0; } }
    public float remainSeconds { get { return m_remainSeconds; } }
    public ConfigSkillData data { get { return m_data; } }
    public float cdRatio { get { return m_cdRatio; } set { m_cdRatio = value; } }
    /// <summary>
    /// Cooldown scaled by cdRatio, so 10 s at ratio 0.8 gives 8 s.
    /// </summary>
    public float cdMax { get { return m_data.cooldown * m_cdRatio; } }


    public void OnUpdate()
    {
        if (m_remainSeconds > 0)
        {
            m_remainSeconds -= Time.deltaTime;
            // Clamping to zero means OnEnd fires once, on the frame the duration runs out.
            m_remainSeconds = Math.Max(m_remainSeconds, 0.0f);

            if (m_remainSeconds <= 0)
            {
                OnEnd();
            }
        }

        if (m_cdSeconds > 0)
        {
            m_cdSeconds -= Time.deltaTime;
            m_cdSeconds = Math.Max(m_cdSeconds, 0.0f);

            if (m_cdSeconds <= 0)
            {
                OnCDEnd();
            }
        }

        if (m_effectAnimator != null)
        {
            AnimatorStateInfo info = m_effectAnimator.GetCurrentAnimatorStateInfo(0);

            // Once layer 0's state has played through, the effect is returned to the pool, the
            // buffs are applied and the HUD is shown again.
            if (info.normalizedTime >= 1.0f)
            {
                Singleton<CachePools>.Instance.Free(m_effectAnimator);
                m_effectAnimator = null;
                ApplyBuffs();
                SingletonWindow<HUDWindow>.Instance.Active(true);
            }

            // Time scale follows animation progress, held between 0.5 and 1. At normalizedTime 0.3
            // the scale is 0.5, at 0.8 it is 0.8, and at completion it returns to 1.
            Time.timeScale = Math.Max(Math.Min(info.normalizedTime, 1.0f), SlowMotionValMin);
        }
    }

    void OnEnd()
    {
    }

    void OnCDEnd()
    {
    }

    void ApplyBuffs()
    {
        if (!String.IsNullOrEmpty(m_data.snd))
        {
            SoundManager.PlayAudio(m_data.snd);
        }

        for (int i = 0; i < m_data.buffs.Length; i++)
        {
            Player.Instance.AddBuff(m_data.buffs[i]);
        }
    }

    public void Cast()
    {
        m_remainSeconds = m_data.duration;
        // Both timers have a 0.1 s floor, so a zero duration or cooldown still makes isCasting and
        // isCD true for at least one update.
        m_remainSeconds = Math.Max(m_remainSeconds, 0.1f);

        m_cdSeconds = cdMax;
        m_cdSeconds = Math.Max(m_cdSeconds, 0.1f);

        if (!String.IsNullOrEmpty(m_data.effect))
        {
            // A previous effect that is still playing is destroyed before the new one loads.
            if (m_effectAnimator != null)
            {
                UnityEngine.Object.Destroy(m_effectAnimator.gameObject);
                m_effectAnimator = null;
            }

            // The buffs are applied inside the load callback, so they wait for the effect asset.
            Singleton<AssetMgr>.Instance.LoadEffect(m_data.effect, delegate (GameObject prefab)
            {
                GameObject effectInst = Singleton<CachePools>.Instance.Alloc(prefab, LayerDefine.Instance.Effects);

                if (isManual)
                {
                    m_effectAnimator = effectInst.GetComponent<Animator>();

                    Player.Instance.AddBuff(Buff.Types.God, 1);
                    SingletonWindow<HUDWindow>.Instance.Active(false);
                    Time.timeScale = SlowMotionValMin;
                }
                else
                {
                    Utils.BindAutoFreePools(effectInst, 3);
                    ApplyBuffs();
                }
            }, false);
        }
        else
        {
            ApplyBuffs();
        }
    }

    public void Destroy()
    {
        // OnEnd runs only if the skill was still casting.
        if (!isEnd)
        {
            OnEnd();
        }

        if (m_effectAnimator != null)
        {
            UnityEngine.Object.Destroy(m_effectAnimator.gameObject);
            m_effectAnimator = null;
        }
    }

    private int m_skillId = 0;
    private ConfigSkillData m_data = null;
    private float m_remainSeconds = 0.0f;
    private float m_cdSeconds = 0.0f;
    private Animator m_effectAnimator = null;
    private float m_cdRatio = 1.0f;
}
