/*
 * Drives one collectible, hazard or prop in the run: Awake loads its config by itemId and finds
 * its box collider and ObstacleAi, and Update pulls attracted items toward the player and tests
 * for a hit each frame. A hit fires once, through OnHit, which applies game effects to Player and
 * User, spawns world and UI effects, and plays a sound. Static sound counters are shared by every
 * Item so rapid pickups form rising sound runs. The static Create overloads load a prefab
 * asynchronously, take an instance from CachePools and copy state onto it; Remove either
 * deactivates the item or returns it to the pool.
 */
using UnityEngine;
using System;

public class Item : MonoBehaviour
{
	/// <summary>
	/// Callback given each spawned item after its prefab has loaded and been placed.
	/// </summary>
	public delegate void Handle(Item item);

	public static float MagnetRange = 20f;
	public static float GoldCoinConvertRange = 20f;

	public int itemId;
	private ConfigItemData m_data;
	private BoxCollider m_collider;
	private ObstacleAi m_oai;
	/// <summary>
	/// When set, Remove only deactivates the GameObject and does not free it to CachePools or
	/// unregister it from LayerDefine.
	/// </summary>
	private bool m_isIntegrated;
	/// <summary>
	/// Latches after the first hit so OnHit runs once; only the Init overloads clear it.
	/// </summary>
	private bool m_isHit;
	private bool m_isAttracted;

	private static int _shuiguoSndPlayContinuousCnt = 0;
	private static int _shuiguoSndPlayCnt = 0;
	private static float _lastShuiguoSndPlayTime = 0;
	private static int _coinSndPlayContinuousCnt = 0;
	private static int _coinSndPlayCnt = 0;
	private static float _lastCoinSndPlayTime = 0;

	public ConfigItemData data{ get{ return m_data; } }
	public ItemDef.MainType mainType{ get{ return (ItemDef.MainType)m_data.type;} }
	public ItemDef.SubType subType{ get{ return (ItemDef.SubType)m_data.sub_type;} }

	public bool isIntegrated{ get{ return m_isIntegrated;} set{ m_isIntegrated = value; } }
	public bool canAttract{ get{ return m_data.attract != 0; } }
	/// <summary>
	/// Setting this also pauses or resumes the ObstacleAi, so its movement cannot fight the pull
	/// toward the player in Update.
	/// </summary>
	public bool isAttracted{ get{ return m_isAttracted; } 
		set{
			m_isAttracted = value;

			if(m_oai != null)
			{
				m_oai.paused = value;
			}
		} 
	}

	public bool isFaraway{get{
			// True once the player is more than 20 units past the item along z, e.g. player z 130
			// and item z 100.
			return Player.Instance.cachedTr.position.z > transform.position.z + 20;
		}}

	public GameObject colliderGameObject{get{return m_collider.gameObject;}}

	/// <summary>
	/// Jump pad launch settings handed to Player.JumpPad on hit; zero until set by
	/// Init(ConfigMapObjectData) or copied from a prefab.
	/// </summary>
	private JumpPadParms m_jumpPadParms = new JumpPadParms(Vector3.zero, 0, 0);

	public struct JumpPadParms
	{
		public Vector3 delta;
		public float height;
		public float duration;

		public JumpPadParms(Vector3 delta, float height, float duration)
		{
			this.delta = delta;
			this.height = height;
			this.duration = duration;
		}
	}

	private void Awake()
	{
		// With itemId 0 or no config, m_data stays null and Update returns at once, so the item
		// never moves or gets hit.
		if(itemId == 0)
		{
			Logger.Error("Item id is 0 by {0}", gameObject.name);
		}
		else
		{
			m_data = ConfigItemDataMgr.Get(itemId);
			
			if(m_data == null)
			{
				Logger.Error("Item config is null by {0}", gameObject.name);
			}
		}

		m_collider = Utils.FindComponentInThisOrChildren<BoxCollider>(transform);
		m_oai = Utils.FindComponentInThisOrChildren<ObstacleAi>(transform);

		if(m_oai != null)
		{
			// Back-reference so the ObstacleAi can reach its owning item.
			m_oai.item = this;
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Clears the hit and attraction latches and the jump pad settings so the item can be hit
	/// again.
	/// </summary>
	public void Init()
	{
		m_isHit = false;
		m_isAttracted = false;
		m_jumpPadParms = new JumpPadParms(Vector3.zero, 0, 0);

		if(m_oai != null)
		{
			m_oai.Init();
		}
	}

	/// <summary>
	/// Copies the prefab's state onto a pooled instance in Create; when the prefab has no cached
	/// ObstacleAi it is searched for on the prefab's hierarchy.
	/// </summary>
	private void Init(Item other)
	{
		m_isHit = other.m_isHit;
		m_isAttracted = other.m_isAttracted;
		m_jumpPadParms = other.m_jumpPadParms;
		
		if(m_oai != null)
		{
			if(other.m_oai != null)
			{
				m_oai.Init(other.m_oai);
			}
			else
			{
				m_oai.Init(Utils.FindComponentInThisOrChildren<ObstacleAi>(other.transform));
			}
		}
	}

	/// <summary>
	/// Sets up a map-placed item from level data: its jump pad settings and collider box come from
	/// the record instead of the prefab.
	/// </summary>
	private void Init(ConfigMapObjectData cmod)
	{
		m_isHit = false;
		m_isAttracted = false;
		m_jumpPadParms = cmod.jump_pad_jpp;
		m_collider.center = cmod.box_collider_center;
		m_collider.size = cmod.box_collider_size;

		if(m_oai != null)
		{
			m_oai.Init(cmod);
		}
	}

	private void Update()
	{		
		if(Player.Instance == null || m_data == null)
		{
			return;
		}
		
		// Moves toward the player's center at 1.2 times the player's total speed, at least 60
		// units per second; a total speed of 40 gives 48, raised to 60, while 100 gives 120.
		if(m_data.attract != 0 && m_isAttracted)
		{
			var vec = (Player.Instance.CenterPoint.position - transform.position);
			vec.Normalize();
			var speed = Player.Instance.GetTotalSpeed() * 1.2f;
			speed = Mathf.Max(speed, 60);
			transform.position += vec * Time.deltaTime * speed;
		}
		
		if(!m_isHit && CheckHit())
		{	
			m_isHit = true;
			
			OnHit();
		}
	}
	
	private bool CheckHit()
	{
		// Obstacles cannot hit a stealthed player or one whose z has passed the item; other kinds
		// are tested by bounds overlap alone.
		if(mainType == ItemDef.MainType.Obstacle)
		{
			if(Player.Instance.isStealth || Player.Instance.cachedTr.position.z > transform.position.z)
			{
				return false;
			}
		}

		return m_collider.bounds.Intersects(Player.Instance.controller.bounds);
	}

	private void OnHit()
	{
		// Game effects run first, so a fatal obstacle hit has already set isDead before
		// OnHitEffect checks it and skips the world effect.
		OnHitEvent();
		
		OnHitEffect(Player.Instance.cachedTr.position);
		
		OnHitUIEffect(Player.Instance.cachedTr.position);
		
		OnHitSoundFx(Player.Instance.cachedTr.position);
	}
	
	private void OnHitEffect(Vector3 effectPos)
	{
		if(string.IsNullOrEmpty(m_data.hit_effect) || Player.Instance.isDead)
		{
			return;
		}
		
		Singleton<AssetMgr>.Instance.LoadEffect(m_data.hit_effect, (prefab) =>
		                                        {
			var effect = Singleton<CachePools>.Instance.Alloc(prefab, LayerDefine.Instance.Effects2);
			effect.transform.position = effectPos;
			// The spawned effect is freed back to the pool after 1.5 seconds; the UI effect below
			// uses 3 seconds.
			Utils.BindAutoFreePools(effect, 1.5f);
		}, false);
	}
	
	private void OnHitUIEffect(Vector3 effectPos)
	{
		if(string.IsNullOrEmpty(m_data.hit_ui_effect))
		{
			return;
		}
		
		Singleton<AssetMgr>.Instance.LoadEffect(m_data.hit_ui_effect, (prefab) =>
		                                        {			
			Utils.BindAutoFreePools(Singleton<CachePools>.Instance.Alloc(prefab,  LayerDefine.Instance.Effects), 3f);
		}, false);
	}
	

	/// <summary>
	/// Sounds closer than 0.05 s to the last played one are dropped, and the timestamp moves only
	/// when a sound plays. A gap under 0.5 s steps the run counter 1, 2 … up to 8 and holds there;
	/// a longer gap resets the run and steps a separate counter 1 to 8, then 0. Pickups at 0, 0.2
	/// and 0.4 s with the slow counter at 2 play shuiguo3, shuiguo1, shuiguo2.
	/// </summary>
	private void _PlayShuiguoSnd()
	{
		var current = Time.realtimeSinceStartup;
		var diff = current - _lastShuiguoSndPlayTime;

		if (diff < 0.05f)
		{
			return;
		}
		
		if (diff < 0.5f)
		{
			_lastShuiguoSndPlayTime = current;
			_shuiguoSndPlayContinuousCnt++;

			if (_shuiguoSndPlayContinuousCnt > 8)
			{
				_shuiguoSndPlayContinuousCnt = 8;
			}
			SoundManager.PlayAudioNormally(string.Format("shuiguo{0:d}", _shuiguoSndPlayContinuousCnt));

			_shuiguoSndPlayCnt = 0;
		}
		else
		{
			_lastShuiguoSndPlayTime = current;
			_shuiguoSndPlayCnt++;

			if (_shuiguoSndPlayCnt > 8)
			{
				_shuiguoSndPlayCnt = 0;
			}
			SoundManager.PlayAudioNormally(string.Format("shuiguo{0:d}", _shuiguoSndPlayCnt));
			
			_shuiguoSndPlayContinuousCnt = 0;
		}
	}

	/// <summary>
	/// Same throttling and counters as _PlayShuiguoSnd for the yingbi sounds, except a gap of
	/// exactly 0.5 s still counts as a run.
	/// </summary>
	private void _PlayCoinSnd()
	{
		var current = Time.realtimeSinceStartup;
		var diff = current - _lastCoinSndPlayTime;
		
		if (diff < 0.05f)
		{
			return;
		}
		
		if (diff <= 0.5f)
		{
			_lastCoinSndPlayTime = current;
			_coinSndPlayContinuousCnt++;
			
			if (_coinSndPlayContinuousCnt > 8)
			{
				_coinSndPlayContinuousCnt = 8;
			}
			SoundManager.PlayAudioNormally(string.Format("yingbi{0:d}", _coinSndPlayContinuousCnt));

			
			_coinSndPlayCnt = 0;

		}
		else
		{
			_lastCoinSndPlayTime = current;
			_coinSndPlayCnt++;
			
			if (_coinSndPlayCnt > 8)
			{
				_coinSndPlayCnt = 0;
			}

			SoundManager.PlayAudioNormally(string.Format("yingbi{0:d}", _coinSndPlayCnt));
			
			_coinSndPlayContinuousCnt = 0;
		}
	}

	private void OnHitSoundFx(Vector3 effectPos)
	{
		switch(mainType)
		{
			case ItemDef.MainType.SceneProp:
			                // For these sub types this generic pickup sound plays in addition to
			                // any sound PlayScenePropSnd chooses, e.g. Magnet plays both.
			                switch((int)subType)
			{
				case (int)ItemDef.SubType.TreasureBox:
				case (int)ItemDef.SubType.Magnet:
				case (int)ItemDef.SubType.Propeller:
				case (int)ItemDef.SubType.GoldStar:
				case (int)ItemDef.SubType.Accel:
				case (int)ItemDef.SubType.Slow:
				case (int)ItemDef.SubType.Vigor:
				{
					SoundManager.PlayEatItemSnd();
					break;
				}
			}
			                
			                PlayScenePropSnd();
			                break;
			case ItemDef.MainType.Obstacle:
			                // Shoes01 obstacles make no crash sound; other obstacles pick the
			                // crash sound by whether the player holds a Shield buff.
			                if (subType != ItemDef.SubType.Shoes01)
			{
				if ( Player.Instance.HasBuffs(Buff.Types.Shield))
				{
					SoundManager.PlayAudio("pengzhuang2");
				}
				else
				{
					SoundManager.PlayAudio("pengzhuang");
				}
				
			}
			                break;
		}

	}
	
	private void PlayScenePropSnd()
	{
		// SubType values overlap across groups, so each case matches by number: Shield (3) also
		// matches GoldCoin, and DoubleGoldCoin (4) also matches GoldCoinBig.
		switch(subType)
		{
			case ItemDef.SubType.QiYiGuo:
			case ItemDef.SubType.TangGuo:
			case ItemDef.SubType.XiangJiao:
			case ItemDef.SubType.Battery02:
			case ItemDef.SubType.IceCream:
			case ItemDef.SubType.Ball01:
			case ItemDef.SubType.Drum02:
			case ItemDef.SubType.Pizza01:
			{
				_PlayShuiguoSnd();
				break;
			}
			case ItemDef.SubType.Shield:
			{
				_PlayCoinSnd();
				break;
			}
			case ItemDef.SubType.ColorCoin:
			{
				SoundManager.PlayColorCoinSnd();
				
				break;
			}
			case ItemDef.SubType.DoubleGoldCoin:
			case ItemDef.SubType.BangBangTang:
			case ItemDef.SubType.Battery01:
			case ItemDef.SubType.Cat01:
			case ItemDef.SubType.Shoes01:
			case ItemDef.SubType.Drum01:
			case ItemDef.SubType.Mask01:
			{
				SoundManager.PlayBigCoinSnd();
				break;
			}
			
			case ItemDef.SubType.Magnet:
			{
				SoundManager.PlayMagnetSnd();
				break;
			}
			case ItemDef.SubType.Propeller:
			{
				SoundManager.PlaySpeedUpFxSnd();
				break;
			}
			case ItemDef.SubType.Accel:
			{
				
				break;
			}
			case ItemDef.SubType.Slow:
			{
				
			
				break;
			}
			case ItemDef.SubType.TreasureBox:
			{
				SoundManager.PlayTreasureBoxSnd();
				break;
			}
		}
	}
	
	private void OnHitEvent()
	{
		switch(mainType)
		{
		case ItemDef.MainType.Obstacle:
			if(subType != ItemDef.SubType.Shoes01)
			{
				// God mode, the Propeller buff, an already dead player or a HUD transition make
				// the hit harmless; otherwise one shield charge is spent, or the player dies.
				if(
					!Player.Instance.isGod &&
					!Player.Instance.HasBuffs(Buff.Types.Propeller) &&
					!Player.Instance.isDead &&
					!SingletonWindow<HUDWindow>.Instance.isTransition
				)
				{
					if(Player.Instance.hasShield)
					{
						Player.Instance.AddShield(-1);
					}
					else
					{
						Player.Instance.isDead = true;
						// Returning here skips the dodge count and the removal at the end, so a
						// fatal obstacle stays in place.
						return;
					}
				}

				CheckDodgeBossTimes();
			}
			else
			{
				// Shoes01 is listed as an obstacle but grants a speed-up instead of damage.
				Player.Instance.SetSpeedup();
			}
			break;
		default:
			if(m_data.score_add != 0)
			{
				Singleton<User>.Instance.AddScore(Player.Instance.baseId, m_data.score_add);
			}
			
			if(m_data.gold_add != 0)
			{
				Singleton<User>.Instance.AddCoins(Player.Instance.baseId, m_data.gold_add);
			}
			
			// Energy is given only in the Terrain scene; task mode scales it by the dungeon's
			// energy_ratio when that is positive.
			if(m_data.energy_add != 0 && Singleton<SceneHelper>.Instance.type == SceneController.Types.Terrain)
			{
				if(Module<KupaoModeMgr>.Instance.taskMode)
				{
					var dd = Singleton<User>.Instance.dungeonData;
					Singleton<User>.Instance.AddEnergy(m_data.energy_add * (dd.energy_ratio > 0 ? dd.energy_ratio : 1));
				}
				else
				{
					float ratio = 1;
					float totalDistance = Singleton<User>.Instance.GetTotalDistance();
					// Ratio falls with total distance: below 5000 it is 2, so energy_add 10 gives
					// 20; at 7000 it is 1.8, giving 18; from 40000 on it stays 1.
					if (totalDistance < 5000f)
					{
						ratio = 2f;
					}
					else if (totalDistance < 10000f)
					{
						ratio = 1.8f;
					}
					else if (totalDistance < 20000f)
					{
						ratio = 1.6f;
					}
					else if (totalDistance < 30000f)
					{
						ratio = 1.4f;
					}
					else if (totalDistance < 40000f)
					{
						ratio = 1.2f;
					}
					
					Singleton<User>.Instance.AddEnergy(m_data.energy_add * ratio);
				}
			}
			
			if(!Player.Instance.isDead)
			{
				if(mainType == ItemDef.MainType.SceneProp)
				{
					if(subType == ItemDef.SubType.Propeller)
					{
						Player.Instance.CastPassiveSkill(Skill.PassiveTypes.PickupPropeller);
					}
					else if(subType == ItemDef.SubType.Magnet)
					{
						Player.Instance.CastPassiveSkill(Skill.PassiveTypes.PickupMagnet);
					}
					else if(subType == ItemDef.SubType.GoldStar)
					{
						Player.Instance.CastPassiveSkill(Skill.PassiveTypes.PickupGoldStar);
					}
					else if(subType == ItemDef.SubType.TreasureBox)
					{
						Singleton<User>.Instance.AddTreasure(Player.Instance.baseId, 1);
						Singleton<User>.Instance.AddKupaoResultRewardItems(m_data.id, 1);
					}
					else if(subType == ItemDef.SubType.JumpPad)
					{
						Player.Instance.JumpPad(transform.position, m_jumpPadParms);
					}
				}
				else if(mainType == ItemDef.MainType.Debris)
				{
					Singleton<User>.Instance.AddKupaoResultRewardItems(m_data.id, 1);
				}

				if(Module<KupaoModeMgr>.Instance.taskMode)
				{
					var dd = Singleton<User>.Instance.dungeonData;
					var objType = (User.ObjectiveTypes)dd.objective_type;
					// The objective's condition for the current star count supplies arg1, the item
					// id that counts toward the goal.
					var cond = dd.GetConditionByStar(Singleton<User>.Instance.numStars);
					
					if(objType == User.ObjectiveTypes.PickupItemsByMagnet)
					{
						if(Player.Instance.HasBuffs(Buff.Types.Magnet) && m_data.id == cond.arg1)
						{
							Singleton<User>.Instance.AddKupaoResultPickupItemsByMagnet(1);
						}
					}
					else if(objType == User.ObjectiveTypes.PickupItemsInRainbow)
					{
						if(Singleton<SceneHelper>.Instance.type == SceneController.Types.Rainbow && m_data.id == cond.arg1)
						{
							Singleton<User>.Instance.AddKupaoResultPickupItemsInRainbow(1);
						}
					}
				}
				
				for(int i = 0; i < m_data.buffs.Length; ++ i)
				{
					// Zero entries in the buff list are skipped.
					if(m_data.buffs[i] != 0)
					{
						Player.Instance.AddBuff(m_data.buffs[i]);
					}
				}
				
				Singleton<User>.Instance.AddKupaoResultPickupItems(m_data.id, 1);
			}
			break;
		}
		
		// A nonzero hit_flags keeps the item in the scene after it is hit.
		if(m_data.hit_flags == 0)
		{
			Remove(this);
		}
	}

	public void SetGoldCoinConvert()
	{
		if(m_data.conv_id == 0)
		{
			return;
		}

		var convData = ConfigItemConvDataMgr.Get(m_data.conv_id);
		var convPosList = convData.GetConvPosList();
		// The same uniform scale from the conversion config is applied to every spawned item.
		var convScale = new Vector3(convData.scale, convData.scale, convData.scale);
		
		for(int i = 0; i < convPosList.Count; ++ i)
		{
			var convPos = transform.position + convPosList[i];
			
			// The callback runs once per conversion position; this item is removed once, after
			// the loop, so every position is taken from it while it is still in place.
			Create(convData.item_id, transform.parent, convPos, transform.rotation, convScale, (item)=>{
				if(item.m_oai != null && m_oai != null)
				{
					// The spawned item takes this item's ObstacleAi origin so its motion stays
					// anchored where the original was.
					item.m_oai.originPos = m_oai.originPos;
				}

				SoundManager.PlayChangeToGoldCoinSnd();
			});
		}

		Remove(this);
	}

	/// <summary>
	/// Counts a dodge only in task mode, with a living player, for StrongBullet01 or StrongBullet02
	/// obstacles; OnHitEvent calls it after the player survives such a hit.
	/// </summary>
	public bool CheckDodgeBossTimes()
	{
		if(!Module<KupaoModeMgr>.Instance.taskMode)
		{
			return false;
		}
		
		if(Player.Instance == null || Player.Instance.isDead)
		{
			return false;
		}
		
		if(mainType != ItemDef.MainType.Obstacle)
		{
			return false;
		}
		
		if(subType != ItemDef.SubType.StrongBullet01 && subType != ItemDef.SubType.StrongBullet02)
		{
			return false;
		}
		
		Singleton<User>.Instance.AddKupaoResultDodgeBossTimes(1);
		
		return true;
	}

	private void Remove(Item item)
	{
		if(item == null)
		{
			return;
		}

		if(m_isIntegrated)
		{
			gameObject.SetActive(false);
		}
		else
		{
			LayerDefine.Instance.RemoveItem(item);
			Singleton<CachePools>.Instance.Free(item);
		}
	}
	
	/// <summary>
	/// Returns true once the load is requested, before the item exists; placement, Init from the
	/// prefab and the handle run later in the load callback.
	/// </summary>
	private static bool Create(ConfigItemData cid, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, Handle handle = null)
	{
		if(cid == null)
		{
			return false;
		}
		
		Singleton<AssetMgr>.Instance.LoadItem(cid.model, (prefab) =>
		                                      {
			var obj = Singleton<CachePools>.Instance.Alloc<Item>(prefab, parent);
			
			obj.transform.position = pos;
			obj.transform.rotation = rot;
			obj.transform.localScale = scale;
			
			obj.Init(prefab.GetComponent<Item>());
			
			// Only items parented under the Items layer are registered with LayerDefine, matching
			// the RemoveItem call in Remove.
			if(parent == LayerDefine.Instance.Items)
			{
				LayerDefine.Instance.AddItem(obj);
			}
			
			if(handle != null)
			{
				handle(obj);
			}
		}, true);

		return true;
	}
	
	public static bool Create(int itemId, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, Handle handle = null)
	{
		ConfigItemData cid = ConfigItemDataMgr.Get(itemId);
		
		if(cid == null)
		{
			return false;
		}
		
		return Create(cid, parent, pos, rot, scale, handle);
	}
	
	public static bool Create(ItemDef.MainType mainType, ItemDef.SubType subType, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, Handle handle = null)
	{
		ConfigItemData cid = ConfigItemDataMgr.Get(mainType, subType);
		
		if(cid == null)
		{
			return false;
		}
		
		return Create(cid, parent, pos, rot, scale, handle);
	}
	
	/// <summary>
	/// Places a map object by local transform relative to parent and sets it up from the level
	/// record; unlike the other overloads it does not register with LayerDefine.
	/// </summary>
	public static bool Create(ConfigMapObjectData cmod, Transform parent, Handle handle = null)
	{
		var cid = ConfigItemDataMgr.Get(cmod.item_id);

		if(cid == null)
		{
			return false;
		}

		Singleton<AssetMgr>.Instance.LoadItem(cid.model, (prefab) =>
		                                      {
			var item = Singleton<CachePools>.Instance.Alloc<Item>(prefab, parent);
			
			item.transform.localPosition = cmod.trans_pos;
			item.transform.localRotation = cmod.trans_rot;
			item.transform.localScale = cmod.trans_scale;
			
			item.Init(cmod);

			if(handle != null)
			{
				handle(item);
			}
		}, true);

		return true;
	}
}
