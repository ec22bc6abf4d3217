/*
 * Holds the signed-in player's state and the data for the current run as a singleton. Server
 * change messages are merged through RefreshUser, SetItemChange, SetPlayers, RefreshDungeon and
 * RefreshQualifyingRankChange, which match entries by id and sometimes notify open windows. A run
 * starts with ResetGameData, which builds one FlyData per team position and clears the counters.
 * Gameplay then feeds AddScore, AddCoins, AddEnergy and the AddKupaoResult* methods, and the
 * GetTotal*, GetLevel* and objective methods read the totals. Item use is also mirrored into
 * PlayerPrefs, keyed by user id and item id, so CommitUsedItems can send it with the stored run
 * timestamp and ClearUsedItemsPerfs can erase it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using protobuf;
using UnityEngine;
using Cmd;

class User : Singleton<User>
{
	// ======================================================
	// properties / fields
	// ======================================================
	private const string PerfsKeyKupaoTimestamp = "{0}.kupaotimestamp";
	/// <summary>
	/// PlayerPrefs key formatted with the user id and an item base id. For user 7 and item 3 it
	/// becomes "7.item.use.3". Its value is a running use count that AddKupaoResultUseItems adds to
	/// and ClearUsedItemsPerfs deletes.
	/// </summary>
	private const string PerfsKeyItemUse = "{0}.item.use.{1}";
	/// <summary>
	/// Upper clamp for m_energy in AddEnergy. It is also the divisor that turns config
	/// point_co/gold_co values into ratios: a point_co of 20 gives 0.2.
	/// </summary>
	public const float EnergyMax = 100;

	private int m_session_id;
	public int session_id
	{
		get { return m_session_id; }
		set { m_session_id = value; }
	}

	public string udid
	{
		get { return m_user.udid; }
	}

	public int id
	{
		get { return m_user.id; }
	}
	
	private uint m_session_timestamp_seconds;
	public uint session_timestamp_seconds
	{
		get { return m_session_timestamp_seconds; }
		set { m_session_timestamp_seconds = value; }
	}
	
	public int login_reward_timestamp
	{
		get { return m_user.login_reward_timestamp; }
	}
	
	public int login_reward_day
	{
		get { return m_user.login_reward_day; }
	}
	
	private pbUser m_user = new pbUser();
	public pbUser user
	{
		get { return m_user; }
		set 
		{ 
			// Replacing the whole record also stores udid -> id in PlayerPrefs, with the udid
			// string itself as the key. Merging through RefreshUser does not do this.
			m_user = value;
			PlayerPrefs.SetInt(m_user.udid, m_user.id);
			PlayerPrefs.Save();
		}
	}

	public string accountName
	{
		get { return m_user.acc_name; }
	}
	
	public string nickName
	{
		get { return m_user.nickname; }
	}
	
	public int lv
	{
		get { return m_user.lv; }
		set { m_user.lv = value; }
	}

	public int exp
	{
		get { return m_user.exp; }
		set { m_user.exp = value; }
	}

	public int gold
	{
		get { return m_user.gold; }
	}
	
	public int diamond
	{
		get { return m_user.diamond; }
	}
	
	public int vigor
	{
		get { return m_user.vigor; }
	}
	
	public int infiniteVigorLeftTime
	{
		// Seconds left until vigor_inf_timestamp. A result of zero or less means that timestamp
		// has already passed.
		get { return (m_user.vigor_inf_timestamp - Utils.UnixNowTicksInSecond()); }
	}
	
	public int infiniteItemLeftTime
	{
		// Same countdown for all_items_free_timestamp, going to zero or below once it has passed.
		get { return (m_user.all_items_free_timestamp - Utils.UnixNowTicksInSecond()); }
	}
	
	public int bestScore
	{
		get { return m_user.best_score; }
	}
	
	/// <summary>
	/// Local inventory, matched by base_id. SetItemChange replaces or merges it, and RemoveItems
	/// consumes from it.
	/// </summary>
	private List<pbItem> m_items = new List<pbItem>();
	public List<pbItem> items
	{
		get { return m_items; }
	}
	
	private pbTeamPosList m_team = new pbTeamPosList();
	public pbTeamPosList team
	{
		// Reads from the pbUser record, which RefreshUser replaces whole whenever a message
		// carries a team.
		get { return m_user.team; }
	}
	
	/// <summary>
	/// After SetPlayers this list is sorted ascending by base_id.
	/// </summary>
	private List<pbPlayer> m_players = new List<pbPlayer>();
	public List<pbPlayer> players
	{
		get { return m_players; }
		set { m_players = value; }
	}
	
	private pbKuPaoStart m_kupaoReady = new pbKuPaoStart();
	public pbKuPaoStart kupaoReady
	{
		get { return m_kupaoReady; }
		set { m_kupaoReady = value; }
	}
	
	private pbKuPaoStartACK m_kupaoStart = new pbKuPaoStartACK();
	public pbKuPaoStartACK kupaoStart
	{
		get { return m_kupaoStart; }
		set
		{
			// The start timestamp is persisted per user id so it stays available through
			// PlayerPrefs for CommitUsedItems, independent of this in-memory object.
			m_kupaoStart = value;
			string key = string.Format(PerfsKeyKupaoTimestamp, m_user.id);
			PlayerPrefs.SetInt(key, m_kupaoStart.timestamp);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Counters for the current run. ResetGameData replaces it with a new, empty result.
	/// </summary>
	private pbKuPaoResult m_kupaoResult = new pbKuPaoResult();
	public pbKuPaoResult kupaoResult
	{
		get { return m_kupaoResult; }
		set { m_kupaoResult = value; }
	}

	/// <summary>
	/// This and the three race ranks below are written only by RefreshQualifyingRankChange.
	/// </summary>
	private int m_qualifyRankChangeTimestamp;
	public int qualifyRankChangeTimestamp
	{
		get { return m_qualifyRankChangeTimestamp; }
	}

	private int m_goldRaceRank;
	public int goldRaceRank
	{
		get { return m_goldRaceRank; }
	}

	private int m_diamondRaceRank;
	public int diamondRaceRank
	{
		get { return m_diamondRaceRank; }
	}

	private int m_toyRaceRank;
	public int toyRaceRank
	{
		get { return m_toyRaceRank; }
	}
	
	/// <summary>
	/// Per-character run totals; id is the player's base_id. In score and coins, index 0 is the raw
	/// sum and index 1 is the sum after each addition is scaled by scoreRatio or coinsRatio and
	/// truncated.
	/// </summary>
	public class FlyData
	{
		public int id;
		public int treasure;
		public float distance;
		public int[] score = new int[2];
		public int[] coins = new int[2];

		public FlyData(int id)
		{
			this.id = id;
		}
	}
	/// <summary>
	/// Rebuilt by ResetGameData from the team positions. FindFlyData and every GetTotal* method
	/// walk it.
	/// </summary>
	private List<FlyData> m_flyDatas = new List<FlyData>();

	/// <summary>
	/// Keeps fractional seconds so that small additions are not lost. For example, three additions
	/// of 0.4 reach 1.2 here and give fly_seconds 1, whereas adding truncated ints would stay at 0.
	/// </summary>
	private class ObjectiveData
	{
		public float flySeconds;
		public float flySecondsByMagnet;
		public float flySecondsByPropeller;
		public float flySecondsByGoldStar;
	}
	private ObjectiveData m_objectiveData = new ObjectiveData();

	/// <summary>
	/// Config of the dungeon being played. GetLevelReward, GetObjectiveNum and CheckObjectiveStatus
	/// dereference it, so it must be set before they run.
	/// </summary>
	private ConfigDungeonData m_cddData;
	public ConfigDungeonData dungeonData
	{
		get { return m_cddData; }
		set { m_cddData = value; }
	}
	
	/// <summary>
	/// Multiplies each AddScore value into score[1]. It defaults to 1 and is not reset by
	/// ResetGameData.
	/// </summary>
	private float m_scoreRatio = 1;
	public float scoreRatio
	{
		get { return m_scoreRatio; }
		set { m_scoreRatio = value; }
	}

	private float m_coinsRatio = 1;
	public float coinsRatio
	{
		get { return m_coinsRatio; }
		set { m_coinsRatio = value; }
	}

	/// <summary>
	/// Kept within 0..EnergyMax by AddEnergy and zeroed by ResetGameData. There is no public
	/// setter.
	/// </summary>
	private float m_energy;
	public float energy
	{
		get { return m_energy; }
	}
	
	private float m_energyRatio = 1;
	public float energyRatio
	{
		get { return m_energyRatio; }
		set { m_energyRatio = value; }
	}
	

	private int m_singleReviveCount;
	public int singleReviveCount
	{
		get { return m_singleReviveCount; }
		set { m_singleReviveCount = value; }
	}

	private int m_teamReviveCount;
	public int teamReviveCount
	{
		get { return m_teamReviveCount; }
		set { m_teamReviveCount = value; }
	}

	private bool m_isDoubleScore;
	public bool isDoubleScore
	{
		get { return m_isDoubleScore; }
		set { m_isDoubleScore = value; }
	}

	public float dungeonFlySeconds
	{
		get { return m_objectiveData.flySeconds; }
	}
	
	private List<pbDungeon> m_dungeons = new List<pbDungeon>();
	public List<pbDungeon> dungeons
	{
		get { return m_dungeons; }
	}

	/// <summary>
	/// Stars reached in this run. It selects the objective condition and drives GetLevelReward, and
	/// ResetGameData zeroes it.
	/// </summary>
	private int m_numStars;
	public int numStars
	{
		get { return m_numStars; }
		set { m_numStars = value; }
	}

	/// <summary>
	/// RefreshDungeon sets this to the id of the most recently added dungeon.
	/// </summary>
	private int m_playUnlockAni;
	public int playUnlockAni
	{
		get { return m_playUnlockAni; }
		set { m_playUnlockAni = value; }
	}
	
	/// <summary>
	/// Numbering starts at 1 to match the config objective_type values cast in GetObjectiveNum. The
	/// values count up from there, so Score is 12 and PickupItemsAndCheckDistance is 14.
	/// </summary>
	public enum ObjectiveTypes
	{
		FlyDistance = 1,
		FlySeconds,
		FlySecondsByMagnet,
		FlySecondsByPropeller,
		FlySecondsByGoldStar,
		JumpObstacleTimes,
		PickupItems,
		PickupItemsByMagnet,
		PickupItemsInRainbow,
		InRainbowTimes,
		DodgeBossAttackTimes,
		Score,
		FlyDistanceAndCheckSeconds,
		PickupItemsAndCheckDistance,
	}

	// ======================================================
	// module methods
	// ======================================================
	
	public FlyData FindFlyData(int baseId)
	{
		// Returns null when no FlyData has this id.
		return m_flyDatas.Find(delegate(FlyData fd) { return fd.id == baseId; });
	}
	
	public bool HasItems(int itemId, int num)
	{
		// An item with no entry counts as not held, even when num is 0 or less.
		pbItem item = FindItem(itemId);
		if (item == null) {
			return false;
		}
		
		return (item.num >= num);
	}
	
	public pbItem FindItem(int itemId)
	{
		for (int i = 0; i < m_items.Count; ++i) {
			if (m_items[i].base_id == itemId) {
				return m_items[i];
			}
		}
		
		return null;
	}
	
	public pbPlayer FindPlayer(int baseId)
	{
		for (int i = 0; i < m_players.Count; ++i) {
			if (m_players[i].base_id == baseId) {
				return m_players[i];
			}
		}
		
		return null;
	}
	
	public int FindTeamPlayerId(int num)
	{
		// Returns the base_id at the first team slot whose pos equals num, or 0 if no slot
		// matches.
		List<pbTeamPos> teams = m_user.team.pos_list;
		for (int i = 0; i < teams.Count; ++i) {
			if (teams[i].pos == num) {
				return teams[i].base_id;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Only the first matching entry is touched. Once its count reaches zero or below, it is
	/// removed; for example, 3 minus 5 gives -2 and the entry goes. The break right after RemoveAt
	/// keeps the loop away from the shifted indices. An absent item is a no-op.
	/// </summary>
	public void RemoveItems(int itemId, int num)
	{
		for (int i = 0; i < m_items.Count; ++i) {
			if (m_items[i].base_id == itemId) {
				m_items[i].num -= num;
				if (m_items[i].num <= 0) {
					m_items.RemoveAt(i);
				}
				break;
			}
		}
	}

	public void AddKupaoResultUseItems(int itemId, int num)
	{
		AddKupaoResultItems(m_kupaoResult.use_item_list, itemId, num);

		// The use count also accumulates in PlayerPrefs, which ResetGameData does not clear. For
		// example, uses of 2 and then 3 leave 5 stored.
		string key = string.Format(PerfsKeyItemUse, m_user.id, itemId);
		int old = PlayerPrefs.GetInt(key, 0);
		PlayerPrefs.SetInt(key, old + num);
		PlayerPrefs.Save();
	}

	public void AddKupaoResultRewardItems(int itemId, int num)
	{
		AddKupaoResultItems(m_kupaoResult.get_item_list, itemId, num);
	}

	public void AddKupaoResultPickupItems(int itemId, int num)
	{
		AddKupaoResultItems(m_kupaoResult.pick_up_item_list, itemId, num);
	}

	/// <summary>
	/// Merges by base_id. A new entry starts at num, and an existing entry is increased by num, so
	/// repeated ids never create duplicate rows.
	/// </summary>
	private void AddKupaoResultItems(List<pbRewardItem> items, int itemId, int num)
	{
		pbRewardItem useItem = null;
		for (int i = 0; i < items.Count; i++) {
			if (items[i].base_id == itemId) {
				useItem = items[i];
				break;
			}
		}
		
		if (useItem == null) {
			useItem = new pbRewardItem();
			useItem.base_id = itemId;
			useItem.num = num;
			items.Add(useItem);
		} else {
			useItem.num += num;
		}
	}

	public void AddKupaoResultJumps(int num)
	{
		m_kupaoResult.jump_times += num;
	}

	public void AddKupaoResultUseSkills(int num)
	{
		m_kupaoResult.use_player_skill += num;
	}

	public void AddKupaoResultRainbows(int num)
	{
		m_kupaoResult.rainbow_times += num;
	}

	public void AddKupaoResultKillBosses(int boss_id, int times)
	{
		// Same merge-by-id pattern as AddKupaoResultItems, keyed by boss_id and summing times.
		pbKillBoss boss = null;
		List<pbKillBoss> bosses = m_kupaoResult.kill_boss_list;
		for (int i = 0; i < bosses.Count; i++) {
			if (bosses[i].boss_id == boss_id) {
				boss = bosses[i];
				break;
			}
		}
		
		if (boss == null) {
			boss = new pbKillBoss();
			boss.boss_id = boss_id;
			boss.times = times;
			bosses.Add(boss);
		} else {
			boss.times += times;
		}
	}

	public void RemoveKupaoResultUseItems(int itemId, int num)
	{
		RemoveKupaoResultItems(m_kupaoResult.use_item_list, itemId, num);
	}
	
	/// <summary>
	/// Mirrors RemoveItems on a run result list: subtract from the first match, and drop it at zero
	/// or below.
	/// </summary>
	private void RemoveKupaoResultItems(List<pbRewardItem> items, int itemId, int num)
	{
		for (int i = 0; i < items.Count; i++) {
			if (items[i].base_id == itemId) {
				items[i].num -= num;
				if (items[i].num <= 0) {
					items.RemoveAt(i);
				}
				break;
			}
		}
	}

	public void AddKupaoResultFlySeconds(float seconds)
	{
		m_objectiveData.flySeconds += seconds;
		// The result field receives the truncated running float total, not the truncated
		// increment.
		m_kupaoResult.fly_seconds = (int)m_objectiveData.flySeconds;
	}
	
	public void AddKupaoResultFlySecondsByMagnet(float seconds)
	{
		m_objectiveData.flySecondsByMagnet += seconds;
		m_kupaoResult.fly_seconds_magnet = (int)m_objectiveData.flySecondsByMagnet;
	}
	
	public void AddKupaoResultFlySecondsByPropeller(float seconds)
	{
		m_objectiveData.flySecondsByPropeller += seconds;
		m_kupaoResult.fly_seconds_accelerator = (int)m_objectiveData.flySecondsByPropeller;
	}
	
	public void AddKupaoResultFlySecondsByGoldStar(float seconds)
	{
		m_objectiveData.flySecondsByGoldStar += seconds;
		m_kupaoResult.fly_seconds_golden_star = (int)m_objectiveData.flySecondsByGoldStar;
	}
	
	public void AddKupaoResultJumpObstacleTimes(int num)
	{
		m_kupaoResult.jump_obstacle_times += num;
	}

	public void AddKupaoResultPickupItemsByMagnet(int num)
	{
		m_kupaoResult.pickup_item_magnet += num;
	}
	
	public void AddKupaoResultPickupItemsInRainbow(int num)
	{
		m_kupaoResult.pickup_item_rainbow += num;
	}

	public void AddKupaoResultDodgeBossTimes(int num)
	{
		m_kupaoResult.dodge_boss_times += num;
	}

	public bool HasKupaoResultPickupItems(int itemId, int num)
	{
		// An absent pickup entry gives false, even when num is 0.
		pbRewardItem item = FindKupaoResultPickupItem(itemId);
		if (item == null) {
			return false;
		}

		return (item.num >= num);
	}

	public pbRewardItem FindKupaoResultPickupItem(int itemId)
	{
		return FindKupaoResultItem(m_kupaoResult.pick_up_item_list, itemId);
	}

	private pbRewardItem FindKupaoResultItem(List<pbRewardItem> items, int itemId)
	{
		for (int i = 0; i < items.Count; ++i) {
			if (items[i].base_id == itemId) {
				return items[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Copies only the fields flagged as Specified, or team when it is non-null. A message that
	/// carries only gold therefore leaves lv, exp and everything else unchanged.
	/// </summary>
	public void RefreshUser(pbUser pbu)
	{
		if (pbu.idSpecified) {
			m_user.id = pbu.id;
		}
		if (pbu.udidSpecified) {
			m_user.udid = pbu.udid;
		}
		if (pbu.acc_nameSpecified) {
			m_user.acc_name = pbu.acc_name;
		}
		if (pbu.nicknameSpecified) {
			m_user.nickname = pbu.nickname;
		}
		if (pbu.lvSpecified) {
			m_user.lv = pbu.lv;
		}
		if (pbu.expSpecified) {
			m_user.exp = pbu.exp;
		}
		if (pbu.goldSpecified) {
			m_user.gold = pbu.gold;
		}
		if (pbu.diamondSpecified) {
			m_user.diamond = pbu.diamond;
		}
		if (pbu.vigorSpecified) {
			m_user.vigor = pbu.vigor;
		}
		if (pbu.open_team_posSpecified) {
			m_user.open_team_pos = pbu.open_team_pos;
		}
		if (pbu.vigor_recover_timestampSpecified) {
			m_user.vigor_recover_timestamp = pbu.vigor_recover_timestamp;
		}
		if (pbu.login_reward_daySpecified) {
			m_user.login_reward_day = pbu.login_reward_day;
		}
		if (pbu.login_reward_timestampSpecified) {
			m_user.login_reward_timestamp = pbu.login_reward_timestamp;
		}
		if (pbu.super_vip_flagSpecified) {
			m_user.super_vip_flag = pbu.super_vip_flag;
		}
		if (pbu.team != null) {
			m_user.team = pbu.team;
		}
		if (pbu.all_items_free_timestampSpecified) {
			m_user.all_items_free_timestamp = pbu.all_items_free_timestamp;
		}
		if (pbu.vigor_inf_timestampSpecified) {
			m_user.vigor_inf_timestamp = pbu.vigor_inf_timestamp;
		}
		if (pbu.best_scoreSpecified) {
			m_user.best_score = pbu.best_score;
		}
		if (pbu.last_scoreSpecified) {
			m_user.last_score = pbu.last_score;
		}
		if (pbu.guide_idSpecified) {
			m_user.guide_id = pbu.guide_id;
		}
		if (pbu.dungeon_last_idSpecified) {
			m_user.dungeon_last_id = pbu.dungeon_last_id;
		}
		if (pbu.dungeon_player_base_idSpecified) {
			m_user.dungeon_player_base_id = pbu.dungeon_player_base_id;
		}
		if (pbu.dungeon_total_starsSpecified) {
			m_user.dungeon_total_stars = pbu.dungeon_total_stars;
		}
		if (pbu.dungeon_biggest_idSpecified) {
			m_user.dungeon_biggest_id = pbu.dungeon_biggest_id;
		}
		if (pbu.dungeon_dialogue_idSpecified) {
			m_user.dungeon_dialogue_id = pbu.dungeon_dialogue_id;
		}	
		if (pbu.weekly_best_scoreSpecified) {
			m_user.weekly_best_score = pbu.weekly_best_score;
		}			
		if (pbu.nickname_flagSpecified) {
			m_user.nickname_flag = pbu.nickname_flag;
		}			
		if (pbu.first_purchase_flagSpecified) {
			m_user.first_purchase_flag = pbu.first_purchase_flag;
		}			
		if (pbu.daily_gift_flagSpecified) {
			m_user.daily_gift_flag = pbu.daily_gift_flag;
		}
		if (pbu.time_limit_gift_timestampSpecified) {
			m_user.time_limit_gift_timestamp = pbu.time_limit_gift_timestamp;
		}
		if (pbu.super_vip_flagSpecified) {
			m_user.super_vip_flag = pbu.super_vip_flag;
		}			
		if (pbu.super_vip_timesSpecified) {
			m_user.super_vip_times = pbu.super_vip_times;
		}
		// This runs after all field copies, so anything SaveVigorContDownTime reads from this
		// record sees the merged vigor values.
		if (pbu.vigor_recover_timestampSpecified || pbu.vigorSpecified) {
			Int32 now = (int)Singleton<Clock>.Instance.seconds;
			PluginRequest.Instance.SaveVigorContDownTime();
		}	
	}
	
	public void RefreshQualifyingRankChange(pbQualifyingRankChange pbqsc)
	{
		if (pbqsc.timestampSpecified) {
			m_qualifyRankChangeTimestamp = pbqsc.timestamp;
		}
		
		// The type of each entry picks one of the three ranks, and other types are ignored. When a
		// type repeats, the later entry wins.
		for (int i = 0; i < pbqsc.update_list.Count; ++i) {
			pbQualifyingRank pbql = pbqsc.update_list[i] as pbQualifyingRank;
			if (pbql.type == (int)QShopWindow.QSTypes.Gold) {
				m_goldRaceRank = pbql.rank;
			} else if (pbql.type == (int)QShopWindow.QSTypes.Diamond) {
				m_diamondRaceRank = pbql.rank;
			} else if (pbql.type == (int)QShopWindow.QSTypes.Toy) {
				m_toyRaceRank = pbql.rank;
			}
		}

		// The window singleton may not exist yet, so it is null-checked before IsOpened is read.
		if (SingletonWindow<CityWindow>.Instance != null &&
		    SingletonWindow<CityWindow>.Instance.IsOpened) {
			SingletonWindow<CityWindow>.Instance.RefreshRaceStats();
		}
	}
	
	public void SetItemChange(pbItemChange pbic)
	{
		// Deletes run before updates, so an id present in both lists ends up in the inventory from
		// update_list. The delegates read i while RemoveAll or Find runs inside the same
		// iteration, so the captured loop variable is current.
		for (int i = 0; i < pbic.delete_list.Count; ++i) {
			m_items.RemoveAll(delegate(pbItem pbi) { return pbi.base_id == pbic.delete_list[i].base_id; });
		}
		for (int i = 0; i < pbic.update_list.Count; ++i) {
			// An existing entry takes only the new num. An unknown id is added as the message's
			// own pbItem object.
			pbItem pbi = m_items.Find(delegate(pbItem pbi2) { return pbi2.base_id == pbic.update_list[i].base_id; });
			if (pbi == null) {
				m_items.Add(pbic.update_list[i]);
			} else {
				pbi.num = pbic.update_list[i].num;
			}
		}
	}
	
	/// <summary>
	/// Optionally clears the roster first, then merges by base_id. New players trigger an unlock
	/// notification: LevelWindow while in MapState; otherwise SetPlayerWindow if it is open, else
	/// CharacterWindow. Known players copy lv, state and timeout only when they are flagged.
	/// </summary>
	public void SetPlayers(pbPlayerChange pbpc, bool clear, int scene_type = 1)
	{
		if (clear) {
			m_players.Clear();
		}
		
		for (int i = 0; i < pbpc.update_list.Count; ++i) {
			pbPlayer pbp = m_players.Find(delegate(pbPlayer p) { return p.base_id == pbpc.update_list[i].base_id; });
			if (pbp == null) {
				m_players.Add(pbpc.update_list[i]);
				if (StateManager.Instance.CurrentStateName == "MapState") {
					if (SingletonWindow<LevelWindow>.Instance != null && SingletonWindow<LevelWindow>.Instance.IsOpened) {
						SingletonWindow<LevelWindow>.Instance.OnCharacterUnlock();
					}
				} else {
					if (SingletonWindow<SetPlayerWindow>.Instance != null && SingletonWindow<SetPlayerWindow>.Instance.IsOpened) {
						SingletonWindow<SetPlayerWindow>.Instance.OnCharacterUnlock();
					} else
					CharacterWindow.OnCharacterUnlock();
				}
			} else {
				if (pbpc.update_list[i].lvSpecified) {
					pbp.lv = pbpc.update_list[i].lv;
					if (StateManager.Instance.CurrentStateName == "MapState") {
						// In MapState the upgrade goes to LevelWindow; in other states it goes to
						// CharacterWindow.
						SingletonWindow<LevelWindow>.Instance.OnCharacterUpgrade(pbp);
					} else {
						CharacterWindow.OnCharacterUpgrade(pbp);
					}
				}
				if (pbpc.update_list[i].stateSpecified) {
					int state = pbp.state;
					pbp.state = pbpc.update_list[i].state;
					// Only a state change from 1 to 2 counts as an unlock; other transitions are
					// stored silently.
					if (state == 1 && pbp.state == 2) {
						CharacterWindow.OnCharacterUnlock();
					}
				}
				if (pbpc.update_list[i].timeout_timestampSpecified) {
					pbp.timeout_timestamp = pbpc.update_list[i].timeout_timestamp;
				}
			}
		}
		
		// Ascending by base_id: -1 when left is smaller, 0 when equal, 1 when larger. For example,
		// comparing 5 with 3 gives 1.
		m_players.Sort(delegate(pbPlayer left, pbPlayer right) { return left.base_id <= right.base_id ? (left.base_id == right.base_id ? 0 : -1) : 1; });
	}

	/// <summary>
	/// The first message with an empty list adopts update_list as the list object itself, without
	/// notifications. Later messages merge: unknown ids are appended, recorded in m_playUnlockAni
	/// and announced through LevelManager.OnUnlockDungeon. Known ids take stars and score when they
	/// are flagged.
	/// </summary>
	public void RefreshDungeon(pbDungeonChange pbdc)
	{
		if (m_dungeons.Count == 0) {
			m_dungeons = pbdc.update_list;
		} else {
			List<pbDungeon> dungeons = pbdc.update_list;
			for (int i = 0; i < dungeons.Count; ++i) {
				pbDungeon dungeon = m_dungeons.Find(delegate(pbDungeon d) { return dungeons[i].id == d.id; });
				if (dungeon == null) {
					m_dungeons.Add(dungeons[i]);
					ConfigDungeonData cdd = ConfigDungeonDataMgr.Get(dungeons[i].id);
					m_playUnlockAni = dungeons[i].id;
					// Applies only to Dungeon-type configs whose id leaves 10 when divided by 100.
					// For example, 110 and 1210 qualify, but 1209 does not.
					if (cdd.type == (int)Framework.FlyType.Dungeon && cdd.id % 100 == 10 && LevelManager.Instance != null) {
						LevelManager.Instance.RefreshBlackBGPosition();
					}
					LevelManager.OnUnlockDungeon();
				} else { 
					if (dungeons[i].starsSpecified) {
						dungeon.stars = dungeons[i].stars;
					}

					if (dungeons[i].scoreSpecified) {
						dungeon.score = dungeons[i].score;
					}

					if (LevelManager.Instance != null) {
						LevelManager.Instance.SetLevelState(dungeons[i].id, dungeons[i].stars);
					}
				}
			}
		}
	}
	
	public int GetStarById(int id)
	{
		// Returns -1 for an unknown dungeon, which keeps "never recorded" apart from zero stars.
		pbDungeon dungeon = m_dungeons.Find(delegate(pbDungeon d) { return id == d.id; });
		if (dungeon != null)
			return dungeon.stars;
		return -1;
	}

	public int GetScoreByID(int id)
	{
		// Unlike GetStarById, an unknown dungeon gives 0 here.
		pbDungeon dungeon = m_dungeons.Find(delegate(pbDungeon d) { return id == d.id; });
		if (dungeon != null)
			return dungeon.score;
		return 0;
	}
	
		public void RefreshDungeonBoard(pbDungeonBoard pbdb)
	{
		
	}

	// ======================================================
	// module methods
	// ======================================================

	public void AddScore(int roleId, int value)
	{
		// roleId must be the base_id of an entry created by ResetGameData, because the lookup
		// result is used directly. With value 3 and a ratio of 1.5, score[0] gains 3 and score[1]
		// gains 4 (4.5 truncated).
		FlyData fd = FindFlyData(roleId);
		fd.score[0] += value;
		fd.score[1] += (int)(value * m_scoreRatio);
	}

	public void AddCoins(int roleId, int value)
	{
		FlyData fd = FindFlyData(roleId);
		fd.coins[0] += value;
		fd.coins[1] += (int)(value * m_coinsRatio);
	}

	public void AddEnergy(float value)
	{
		// The value is scaled before clamping. For example, 95 plus 10 at ratio 1 is 105, which
		// clamps to 100. Negative values drain energy and stop at 0.
		m_energy += value * m_energyRatio;
		m_energy = System.Math.Max(m_energy, 0);
		m_energy = System.Math.Min(m_energy, EnergyMax);
	}

	public void AddTreasure(int roleId, int value)
	{
		FlyData fd = FindFlyData(roleId);
		fd.treasure += value;
	}

	public void AddReviveCount(bool single, int value = 1)
	{
		// The single and team counters are kept separately; value defaults to 1.
		if (single) {
			m_singleReviveCount += value;
		} else {
			m_teamReviveCount += value;
		}
	}

	/// <summary>
	/// Call this before a run's Add* methods; it builds one FlyData per given team position.
	/// Ratios, dungeonData, players and the PlayerPrefs use counts are left as they were.
	/// </summary>
	public void ResetGameData(List<pbTeamPos> teamPosList)
	{
		m_flyDatas.Clear();
		for (int i = 0; i < teamPosList.Count; ++i) {
			m_flyDatas.Add(new FlyData(teamPosList[i].base_id));
		}
		m_energy = 0;
		m_singleReviveCount = 0;
		m_teamReviveCount = 0;
		m_isDoubleScore = false;
		m_kupaoResult = new pbKuPaoResult();
		m_objectiveData = new ObjectiveData();
		m_numStars = 0;
	}

	/// <summary>
	/// With ratio, each character contributes (distance + score[1]) * (1 + point_co / EnergyMax) at
	/// its current level; for example, (500 + 300) * 1.2 = 960 with point_co 20. Without ratio,
	/// only raw score[0] is summed and distance is excluded. Each FlyData id must match a player in
	/// m_players.
	/// </summary>
	public int GetTotalScore(bool hasRatio = true)
	{
		float totalScore = 0;
		if (hasRatio) {
			for (int i = 0; i < m_flyDatas.Count; ++i) {
				FlyData fd = m_flyDatas [i];
				pbPlayer p = FindPlayer (fd.id);
				float ratio = ConfigPlayerLvDataMgr.GetData (p.base_id, p.lv).point_co / EnergyMax;
				totalScore += (fd.distance * 1 + fd.score [1]) * (1 + ratio);
			}
		} else {
			for (int i = 0; i < m_flyDatas.Count; ++i) {
				totalScore += m_flyDatas [i].score [0];
			}
		}
		return (int)totalScore;
	}

	/// <summary>
	/// Coin version of GetTotalScore: coins[1] * (1 + gold_co / EnergyMax) per character, so 200
	/// coins with gold_co 10 gives 220. Without ratio, raw coins[0] is summed.
	/// </summary>
	public int GetTotalCoins(bool hasRatio = true)
	{
		float totalCoins = 0;
		if (hasRatio) {
			for (int i = 0; i < m_flyDatas.Count; ++i) {
				FlyData fd = m_flyDatas [i];
				pbPlayer p = FindPlayer (fd.id);
				float ratio = ConfigPlayerLvDataMgr.GetData (p.base_id, p.lv).gold_co / EnergyMax;
				totalCoins += fd.coins [1] * (1 + ratio);
			}
		} else {
			for (int i = 0; i < m_flyDatas.Count; ++i) {
				totalCoins += m_flyDatas [i].coins [0];
			}
		}
		return (int)totalCoins;
	}

	public float GetTotalDistance()
	{
		float totalDistance = 0;
		for (int i = 0; i < m_flyDatas.Count; ++i) {
			totalDistance += m_flyDatas[i].distance;
		}
		return totalDistance;
	}

	public int GetTotalTreasure()
	{
		int totalTreasure = 0;
		for (int i = 0; i < m_flyDatas.Count; ++i) {
			totalTreasure += m_flyDatas [i].treasure;
		}
		return totalTreasure;
	}

	public int GetTotalExp()
	{
		int totalExp = 0;
		float multiple = 0;
		// Counts whole thousands of total distance: 2500 gives 2, so multiple is 0.7.
		int count = (int)(GetTotalDistance() / 1000);

		multiple = 0.5f + 0.1f * count;

		// Level 1 grants cur_need_exp outright. Levels 2 and 3 scale it by multiple, levels 4 and
		// 5 by half of multiple. Any other level uses a square-root formula on distance and
		// ratio-adjusted score.
		switch (m_user.lv) 
		{
		case 1:
			totalExp = ConfigUserLvDataMgr.Get(m_user.lv).cur_need_exp;
			break;
		case 2:
			totalExp = (int)(multiple * ConfigUserLvDataMgr.Get(m_user.lv).cur_need_exp);
			break;
		case 3:
			totalExp = (int)(multiple * ConfigUserLvDataMgr.Get(m_user.lv).cur_need_exp);
			break;
		case 4:
			totalExp = (int)(multiple * ConfigUserLvDataMgr.Get(m_user.lv).cur_need_exp * 0.5f);
			break;
		case 5:
			totalExp = (int)(multiple * ConfigUserLvDataMgr.Get(m_user.lv).cur_need_exp * 0.5f);
			break;
		default:
			// Example: distance 2000 and total score 3000 give 1.6 + 200 = 201.6. Its square root
			// is about 14.2, and times 0.7 that yields 9.
			float num = GetTotalDistance() / 1000 * 0.8f + (GetTotalScore() - 1.0f * GetTotalDistance()) * 0.2f;
			totalExp = (int)(Math.Sqrt(num) * multiple);
			break;
		}

		return totalExp;
	}

	/// <summary>
	/// Compares the stored best stars with this run's numStars. If there is no improvement, stars
	/// 1..cur give ADD rewards. If there is, the newly earned stars give BASE rewards and the old
	/// ones ADD; for example, with pre 1 and cur 3, stars 2 and 3 are BASE and star 1 is ADD. The
	/// result depends on whether RefreshDungeon has already stored this run's stars.
	/// </summary>
	public List<ConfigDungeonData.Reward> GetLevelReward()
	{
		List<ConfigDungeonData.Reward> rewards = new List<ConfigDungeonData.Reward>();
		int preStar = GetStarById(m_cddData.id);
		int curStar = numStars;

		if (curStar <= preStar) {
			for (int i = 1; i <= curStar; ++i) {
				rewards.AddRange(m_cddData.GetRewardByStar(i, (int)ConfigDungeonData.RewardState.ADD));
			}
		} else {
			for (int i = preStar + 1; i <= curStar; ++i) {
				rewards.AddRange(m_cddData.GetRewardByStar(i, (int)ConfigDungeonData.RewardState.BASE));
			}
			for (int i = 1; i <= preStar; ++i) {
				rewards.AddRange(m_cddData.GetRewardByStar(i, (int)ConfigDungeonData.RewardState.ADD));
			}
		}

		return rewards;
	}

	public int GetLevelTotalExp()
	{
		// Entries from every star tier are summed, so the same item_id appearing in several tiers
		// adds up.
		List<ConfigDungeonData.Reward> rewards = GetLevelReward();
		int num = 0;
		for (int i = 0; i < rewards.Count; ++i) {
			ConfigDungeonData.Reward rd = rewards[i];
			if (rd.item_id == 4) {
				num += rewards[i].count;
			}
		}
		return num;
	}

	/// <summary>
	/// Merges rewards by item_id in order of first appearance.
	/// </summary>
	public List<ConfigDungeonData.Reward> GetLevelTotalReward()
	{
		List<ConfigDungeonData.Reward> RewardList = GetLevelReward();
		List<ConfigDungeonData.Reward> rds = new List<ConfigDungeonData.Reward>();

		for (int i = 0; i < RewardList.Count; ++i) {
			int index = rds.FindIndex(delegate(ConfigDungeonData.Reward rd) 
			                          { return rd.item_id == RewardList[i].item_id; });
			if (index < 0) {
				rds.Add(RewardList[i]);
			} else {
				int count = rds[index].count + RewardList[i].count;
				// Building a new Reward instead of editing rds[index] leaves the objects returned
				// by GetRewardByStar unmodified, and it works whether Reward is a class or a
				// struct.
				rds[index] = new ConfigDungeonData.Reward ()
				{
					item_id = rds[index].item_id,
					count = count
				};
			}
		}
		return rds;
	}

	/// <summary>
	/// Only the bonus part of the ratio total: (distance + score[1]) * ratio. The 960 example in
	/// GetTotalScore gives 160 here.
	/// </summary>
	public int GetAllAddScore()
	{
		float totalScore = 0;

		for (int i = 0; i < m_flyDatas.Count; ++i) {
			FlyData fd = m_flyDatas [i];
			pbPlayer p = FindPlayer (fd.id);
			float ratio = ConfigPlayerLvDataMgr.GetData (p.base_id, p.lv).point_co / EnergyMax;
			totalScore += (fd.distance * 1 + fd.score [1]) * ratio;
		}

		return (int)totalScore;
	}

	/// <summary>
	/// Only the coin bonus: coins[1] * gold_co / EnergyMax, so 200 coins at gold_co 10 gives 20.
	/// </summary>
	public int GetAllAddCoins()
	{
		float totalCoins = 0;
		
		for (int i = 0; i < m_flyDatas.Count; ++i) {
				FlyData fd = m_flyDatas [i];
				pbPlayer p = FindPlayer (fd.id);
				float ratio = ConfigPlayerLvDataMgr.GetData (p.base_id, p.lv).gold_co / EnergyMax;
				totalCoins +=  fd.coins [1] * ratio;
		}

		return (int)totalCoins;
	}

	public void CommitUsedItems()
	{
		// Collects stored use counts for config items of type 1 or 2 that have a PlayerPrefs key.
		List<pbRewardItem> items = new List<pbRewardItem>();
		ConfigItemDataMgr.Loop(delegate(ConfigItemData cid) {
			if (cid.type != 1 && cid.type != 2) {
				return false;
			}

			string key = string.Format(PerfsKeyItemUse, m_user.id, cid.id);
			if (PlayerPrefs.HasKey(key)) {
				pbRewardItem useItem = new pbRewardItem();
				useItem.base_id = cid.id;
				useItem.num = PlayerPrefs.GetInt(key, 0);
				items.Add(useItem);
			}
			
			return false;
		});

		// Sends nothing when no counts are stored. The keys are not removed here;
		// ClearUsedItemsPerfs does that.
		if (items.Count <= 0) {
			return;
		}

		KuPaoCloseDeductCmd cmd = new KuPaoCloseDeductCmd();
		// Falls back to 0 when no start timestamp was stored for this user.
		cmd.data.timestamp = PlayerPrefs.GetInt(string.Format(PerfsKeyKupaoTimestamp, m_user.id), 0);
		cmd.data.use_item_list.AddRange(items);
		Framework.Send(cmd);
		Framework.Instance.SetTimeout();
	}

	public void ClearUsedItemsPerfs()
	{
		// For each type 1 or 2 item, subtracts the stored count from the current result's use
		// list, then deletes the key. PlayerPrefs is saved once after the loop. A missing key
		// reads as 0, which leaves the list entry's count unchanged.
		ConfigItemDataMgr.Loop(delegate(ConfigItemData cid) {
			if (cid.type != 1 && cid.type != 2) {
				return false;
			}
			
			string key = string.Format(PerfsKeyItemUse, m_user.id, cid.id);
			int num = PlayerPrefs.GetInt(key, 0);
			RemoveKupaoResultUseItems(cid.id, num);
			
			if (PlayerPrefs.HasKey(key)) {
				PlayerPrefs.DeleteKey(key);
			}
			
			return false;
		});

		PlayerPrefs.Save();
	}

	public bool IsRankMode()
	{
		// An unflagged type is never rank mode, whatever its default value is.
		if (!m_kupaoReady.typeSpecified) {
			return false;
		}
		return (m_kupaoReady.type == 2);
	}

	/// <summary>
	/// Maps the current dungeon's objective type to the matching run counter.
	/// FlyDistanceAndCheckSeconds reads the same value as FlyDistance, and
	/// PickupItemsAndCheckDistance the same as PickupItems. Unknown types give 0.
	/// </summary>
	public int GetObjectiveNum()
	{
		switch ((ObjectiveTypes)m_cddData.objective_type) {
		case ObjectiveTypes.FlyDistance:
		case ObjectiveTypes.FlyDistanceAndCheckSeconds:
			return (int)GetTotalDistance();
		case ObjectiveTypes.FlySeconds:
			return (int)m_kupaoResult.fly_seconds;
		case ObjectiveTypes.FlySecondsByMagnet:
			return (int)m_kupaoResult.fly_seconds_magnet;
		case ObjectiveTypes.FlySecondsByPropeller:
			return (int)m_kupaoResult.fly_seconds_accelerator;
		case ObjectiveTypes.FlySecondsByGoldStar:
			return (int)m_kupaoResult.fly_seconds_golden_star;
		case ObjectiveTypes.JumpObstacleTimes:
			return (int)m_kupaoResult.jump_obstacle_times;
		case ObjectiveTypes.PickupItems:
		case ObjectiveTypes.PickupItemsAndCheckDistance:
			// The condition is chosen by m_numStars, so the item id counted (arg1) can change as
			// stars are reached. A missing pickup entry counts as 0.
			ConfigDungeonData.Condition c = m_cddData.GetConditionByStar(m_numStars);
			pbRewardItem item = FindKupaoResultPickupItem(c.arg1);
			return item == null ? 0 : item.num;
		case ObjectiveTypes.PickupItemsByMagnet:
			return (int)m_kupaoResult.pickup_item_magnet;
		case ObjectiveTypes.PickupItemsInRainbow:
			return (int)m_kupaoResult.pickup_item_rainbow;
		case ObjectiveTypes.InRainbowTimes:
			return (int)m_kupaoResult.rainbow_times;
		case ObjectiveTypes.DodgeBossAttackTimes:
			return (int)m_kupaoResult.dodge_boss_times;
		case ObjectiveTypes.Score:
			return GetTotalScore ();
		default:
			return 0;
		}
	}

	public bool CheckObjectiveStatus()
	{
		// Succeeds when the counter reaches or passes the config target for the condition at the
		// current star count.
		ConfigDungeonData.Condition c = m_cddData.GetConditionByStar(m_numStars);
		return GetObjectiveNum() >= m_cddData.GetConditionNum(c);
	}
}
