/*
 * Runs the storm scene, which uses only segment 0. Showing the scene builds that segment and
 * usually starts Job. Job plays the intro effects and sounds, then spawns the boss with a rising
 * difficulty. Segment 0's checkAddMapObjects callback fires the victory effects once the boss has
 * disappeared or ended, and records where the player stood. Update then clears the transmit flag
 * once the player is ExitDistanceMax away from that point. Hiding the scene stops Job and resets
 * all of this state.
 */
using UnityEngine;
using System.Collections;

/* 风暴场景控制器 */
public class StormController : SceneController
{
	public static StormController Instance = null;
	
	private GameObject m_bossObject = null;	// 锤子boss
	private int m_difficulty = 0;   // 难度系数
	
	private BossStrong m_bossScript = null;
	private bool m_giveReward = false;
	public const float ExitDistanceMax = 250f;
	/// <summary>
	/// Player position when the reward fired; Vector3.zero means no exit distance is measured, and
	/// Job and OnEnd reset it to that.
	/// </summary>
	private Vector3 m_exitStart = Vector3.zero;

	public override SceneController.Types type
	{
		get { return SceneController.Types.Storm; }
	}

	public int difficulty
	{
		get
		{
			return this.m_difficulty;
		}
		set
		{
			this.m_difficulty = value;
		}
	}

    protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

    void OnDestroy()
    {
        Instance = null;
    }

	void Start()
	{
        controllers[0].Show(false);	// 风暴只显示一场景，场景segID为0
    }
	
	void Update()
	{
		// OnEnd nulls m_bossObject, so the boss hiding and the exit check below both stop after
		// the scene ends.
		if (this.m_bossObject == null)
		{
			return;
		}
		
		if (this.m_bossObject.activeSelf && this.m_bossScript.isEnd)
		{
			// The boss is hidden rather than destroyed, so m_bossObject stays set and the exit
			// check keeps running.
			this.m_bossObject.SetActive(false);
		}

		if (this.m_exitStart != Vector3.zero)
		{
			// Example: reward at (0,0,100) and player at (0,0,350) gives a distance of 250, which
			// reaches the limit.
			if ((Player.Instance.cachedTr.position - this.m_exitStart).magnitude >= ExitDistanceMax)
			{
				Module<KupaoModeMgr>.Instance.KupaoMode.isTransmit = false;
			}
		}
	}

    void OnBegin()
    {
        controllers[0].checkAddMapObjects = () =>
        {
            if (this.m_bossScript == null)
            {
                return false;
            }

            if (!this.m_bossScript.isDisappear && !this.m_bossScript.isEnd)
            {
                return false;
            }

            // The effects, sounds and exit start fire at most once per boss; Job clears the flag
            // for the next boss.
            if (this.m_giveReward)
            {
                return false;
            }

			Singleton<AssetMgr>.Instance.LoadEffect("UI_Victory_effect001", delegate(GameObject prefab)
			       {
				   Utils.BindAutoFreePools(Singleton<CachePools>.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3);
			   }
			);

			SoundManager.PlayDazhuangDisappearSnd();
			
			Scheduler.RegisterEvent(500, new FunctionPointer(SoundManager.PlayBossShootedSnd));
			
            this.m_giveReward = true;
			this.m_exitStart = Player.Instance.cachedTr.position;
            return true;
        };
        controllers[0].Create();

		// In task mode the boss sequence waits for ManualStart.
		if (!Module<KupaoModeMgr>.Instance.taskMode)
		{
			StartCoroutine("Job");
		}

        GameObject go = Utils.Find(LayerDefine.Instance.Effects.gameObject, "Boss_Portal");
        if (go != null)
        {
            go.SetActive(false);
        }
    }

    IEnumerator Job()
    {
		// 切换BGM       
		SoundManager.CurrentMusicLayer.Stop();
		
		yield return new WaitForSeconds(1);     // 按剧情需求延迟1秒
		
		Singleton<AssetMgr>.Instance.LoadEffect("UI_boss_effect001", delegate(GameObject prefab)
		{
			Utils.BindAutoFreePools(Singleton<CachePools>.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3);
		}
		);

		SoundManager.PlayBeforeBossAppearSnd();
		
		yield return new WaitForSeconds(2);     // 按剧情需求延迟2秒
		
        Singleton<AssetMgr>.Instance.LoadCharacter("Character_strong", delegate(GameObject prefab)
		{
			this.m_bossObject = Utils.Instantiate(prefab, LayerDefine.Instance.Roles);
			this.m_bossScript = this.m_bossObject.GetComponent<BossStrong>();
			// Post-increment: the first boss gets 0, the next 1; OnEnd does not reset
			// m_difficulty.
			this.m_bossScript.difficulty = this.m_difficulty++;
		}
		);

        this.m_giveReward = false;
		this.m_exitStart = Vector3.zero;
        SoundManager.PlayDazhuangAppearSnd();

		yield return new WaitForSeconds(10);    // boss出场十秒后播放场景音乐
		
		SoundManager.PlayWooYunMusic();         // 播放场景音乐
    }
	
	void OnEnd()
	{
        controllers[0].Clear();	// 风暴只显示一场景，场景segID为0
		// Stopping by name works because Job is always started by its string name.
		StopCoroutine("Job");
		
		if (this.m_bossObject != null)
		{
			GameObject.Destroy(this.m_bossObject);
			this.m_bossObject = null;
		}
		
		this.m_bossScript = null;
        this.m_giveReward = false;
		this.m_exitStart = Vector3.zero;
	}

	protected override void OnShow(bool show)
	{
		base.OnShow(show);

		if (show)
		{
			this.OnBegin();
		}
		else
		{
			this.OnEnd();
		}
	}

	public void ManualStart()
	{
		StartCoroutine("Job");
	}
}
