/*
 * Shows the race start screen: the player's coin, diamond and vigor counts, three rank reward
 * slots, the qualifying ranking of the group picked by kupaoReady.sub_type, and a countdown.
 * Activation runs Refresh, which fills the header and reward slots, clears the old ranking rows,
 * then loads the row prefab and passes it to CreateItems when it arrives. CreateItems fills the
 * fixed self-rank row from the player's own entry and builds one RackRankItem per user under the
 * scroll view. Those rows stay in m_rankItems until ClearRankItem destroys them, which also
 * happens on deactivation.
 */
using System;
using System.Collections.Generic;
using protobuf;
using UnityEngine;

public class RaceStartWindow : SingletonWindow<RaceStartWindow>
{
	private UIScrollView m_scroll_view;

	/// <summary>
	/// Rows built by CreateItems; each owns an instantiated GameObject that ClearRankItem destroys
	/// before the list is emptied, so rows from an earlier Refresh do not pile up.
	/// </summary>
	private List<RackRankItem> m_rankItems = new List<RackRankItem>();

	private UILabel m_lb_time;

	private TimeSpan m_ts;

	/// <summary>
	/// Maps a pos_list base_id to the sprite shown in a plane slot; only the six keys added in
	/// OnStart exist, so any other base_id makes the lookup in CreateItems throw
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<int, string> m_plane_name_dic = new Dictionary<int, string>();

	public RaceStartWindow()
		: base(GuiDefine.LayerType.Panel2)
	{
	}

	public override string Bundle
	{
		get
		{
			return "RaceStartWindow";
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		// The ContainsKey guards let OnStart run again on the same instance without Dictionary.Add
		// throwing on a duplicate key.
		if (!m_plane_name_dic.ContainsKey(10001))
		{
			m_plane_name_dic.Add(10001, "BG-touxiang004-dissabled");
		}
		if (!m_plane_name_dic.ContainsKey(10002))
		{
			m_plane_name_dic.Add(10002, "BG-touxiang006-dissabled");
		}
		if (!m_plane_name_dic.ContainsKey(10003))
		{
			m_plane_name_dic.Add(10003, "BG-touxiang007-dissabled");
		}
		if (!m_plane_name_dic.ContainsKey(10004))
		{
			m_plane_name_dic.Add(10004, "BG-touxiang003-dissabled");
		}
		if (!m_plane_name_dic.ContainsKey(10005))
		{
			m_plane_name_dic.Add(10005, "BG-touxiang005-dissabled");
		}
		if (!m_plane_name_dic.ContainsKey(10006))
		{
			m_plane_name_dic.Add(10006, "BG-touxiang002-dissabled");
		}
		m_scroll_view = Find<UIScrollView>("AnchorCenter/RankBG/SCVBG/SCV_Items");
		m_lb_time = Find<UILabel>("AnchorCenter/RegisterTimeBG/TimeDes");
		Register("AnchorT/Top/BTN-AddCoin").onClick += _OnAddCoinClick;
		Register("AnchorT/Top/BTN-AddDiamond").onClick += _OnAddDiamondClick;
		Register("AnchorT/Top/BTN-AddPower").onClick += _OnAddPowerClick;
		Register("AnchorCenter/RankRewardBG/BTN_Join").onClick += _OnStartClick;
		Register("AnchorTopLeft/TopLeft/Btn_Back").onClick = OnClickClose;
		m_ts = default(TimeSpan);
	}

	private void OnClickClose(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<RaceJoinWindow>.Instance.Open();
		SingletonWindow<RaceStartWindow>.Instance.Close();
	}

	public void CreateItems(GameObject itemPref)
	{
		// Rows start at (-74, 18) local to the scroll view and step 106 down: row i sits at y = 18
		// - 106 * i, so the third row (i = 2) lands at y = -194.
		Vector2 startPos = new Vector2(-74f, 18f);
		Vector2 step = new Vector2(0f, -106f);
		// sub_type is a 1-based group number, and the count check keeps index sub_type - 1 inside
		// the list: sub_type 2 needs at least two groups and reads index 1. If the check fails,
		// nothing is built.
		if (Singleton<RaceDataMgr>.Instance.GetQualifyings().Count >= Singleton<User>.Instance.kupaoReady.sub_type)
		{
			List<pbQualifyingUser> user_list = Singleton<RaceDataMgr>.Instance.GetQualifyings()[Singleton<User>.Instance.kupaoReady.sub_type - 1].user_list;
			// Sort and Reverse reorder this list in place, giving the reverse of the comparer's
			// order; the index in that order becomes each row's rank.
			user_list.Sort(new RaceDataMgr.QualifyingUserComparer());
			user_list.Reverse();
			int rank = 0;
			// rank comes back through ref and is read as 1-based: it is shown as is, and ranks 1
			// to 3 pick rankIcons[rank - 1].
			pbQualifyingUser selfUser = Singleton<RaceDataMgr>.Instance.FindQualifyingUser(user_list, ref rank);
			if (selfUser != null)
			{
				string[] rankIcons = new string[3] { "ICO-paiweisai001-normal", "ICO-paiweisai002-normal", "ICO-paiweisai003-normal" };
				SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorCenter/RankBG/RankItem/icon_text", rank.ToString());
				SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorCenter/RankBG/RankItem/title", selfUser.nickname);
				SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorCenter/RankBG/RankItem/text", "最高分数：" + selfUser.score);
				UISprite rankIcon = SingletonWindow<RaceStartWindow>.Instance.Find<UISprite>("AnchorCenter/RankBG/RankItem/icon");
				UISprite plane1 = Find<UISprite>("AnchorCenter/RankBG/RankItem/planelist/plane1");
				UISprite plane2 = Find<UISprite>("AnchorCenter/RankBG/RankItem/planelist/plane2");
				UISprite plane3 = Find<UISprite>("AnchorCenter/RankBG/RankItem/planelist/plane3");
				plane1.gameObject.SetActive(value: false);
				plane2.gameObject.SetActive(value: false);
				plane3.gameObject.SetActive(value: false);
				if (rank < 4)
				{
					rankIcon.spriteName = rankIcons[rank - 1];
				}
				else
				{
					rankIcon.gameObject.SetActive(value: false);
				}
				List<pbTeamPos> pos_list = selfUser.pos_list;
				// Team slots are ordered by ascending pos so plane1 to plane3 follow the team
				// positions; the lambda subtracts the two pos values to compare them.
				pos_list.Sort((pbTeamPos a, pbTeamPos b) => a.pos - b.pos);
				Debug.Log("posList[0].pos:" + pos_list[0].pos);
				// Only counts 1, 2 and 3 show plane sprites; any other count leaves all three
				// slots hidden from the step above.
				if (selfUser.pos_list.Count == 1)
				{
					plane1.spriteName = m_plane_name_dic[pos_list[0].base_id];
					plane1.gameObject.SetActive(value: true);
				}
				else if (selfUser.pos_list.Count == 2)
				{
					plane1.spriteName = m_plane_name_dic[pos_list[0].base_id];
					plane2.spriteName = m_plane_name_dic[pos_list[1].base_id];
					plane1.gameObject.SetActive(value: true);
					plane2.gameObject.SetActive(value: true);
				}
				else if (selfUser.pos_list.Count == 3)
				{
					plane1.spriteName = m_plane_name_dic[pos_list[0].base_id];
					plane2.spriteName = m_plane_name_dic[pos_list[1].base_id];
					plane3.spriteName = m_plane_name_dic[pos_list[2].base_id];
					plane1.gameObject.SetActive(value: true);
					plane2.gameObject.SetActive(value: true);
					plane3.gameObject.SetActive(value: true);
				}
			}
			if (user_list.Count <= 0)
			{
				return;
			}
			for (int i = 0; i < user_list.Count; i++)
			{
				GameObject itemObj = Utils.Instantiate(itemPref, m_scroll_view.transform);
				itemObj.transform.localPosition = new Vector3(startPos.x, startPos.y + step.y * (float)i, 0f);
				// Each row gets the zero-based index i, which RackRankItem shows as i + 1.
				RackRankItem item = new RackRankItem(itemObj, user_list[i], i);
				m_rankItems.Add(item);
			}
		}
	}

	public void ClearRankItem()
	{
		// While Done is false nothing is destroyed and m_rankItems keeps its rows.
		if (!SingletonWindow<RaceStartWindow>.Instance.Done)
		{
			return;
		}
		foreach (RackRankItem rankItem in m_rankItems)
		{
			rankItem.Destroy();
		}
		m_rankItems.Clear();
	}

	/// <summary>
	/// id selects reward slot 1 to 3: it names the RaceRewardItem node, picks rankIcons[id - 1] and
	/// forms the reward config key (sub_type - 1) * 3 + id, so sub_type 2 with id 3 reads entry 6.
	/// </summary>
	public void CreateRewardItem(int id)
	{
		string[] rankIcons = new string[3] { "ICO-paiweisai001-normal", "ICO-paiweisai002-normal", "ICO-paiweisai003-normal" };
		Dictionary<int, string> rewardIcons = new Dictionary<int, string>();
		if (!rewardIcons.ContainsKey(1))
		{
			rewardIcons.Add(1, "item_1");
		}
		if (!rewardIcons.ContainsKey(2))
		{
			rewardIcons.Add(2, "item_2");
		}
		SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorCenter/RankRewardBG/RaceRewardItem" + id + "/icon/Label", id.ToString());
		SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorCenter/RankRewardBG/RaceRewardItem" + id + "/reward/Label", "X" + ConfigQualifyingRewardDataMgr.Get((Singleton<User>.Instance.kupaoReady.sub_type - 1) * 3 + id).reward_num);
		SingletonWindow<RaceStartWindow>.Instance.SetUISprite("AnchorCenter/RankRewardBG/RaceRewardItem" + id + "/icon", rankIcons[id - 1], false);
		// reward_type must be 1 or 2, the only keys in rewardIcons; the config entry is fetched
		// again here with the same key as for reward_num.
		SingletonWindow<RaceStartWindow>.Instance.SetUISprite("AnchorCenter/RankRewardBG/RaceRewardItem" + id + "/reward", rewardIcons[ConfigQualifyingRewardDataMgr.Get((Singleton<User>.Instance.kupaoReady.sub_type - 1) * 3 + id).reward_type], false);
		rewardIcons.Clear();
	}

	public static void Refresh()
	{
		Logger.Debug("------RaceStartWindow------Refresh()-----------1");
		// Refresh is static and may be called while the window is absent or not yet Done; it then
		// does nothing.
		if (SingletonWindow<RaceStartWindow>.Instance == null || !SingletonWindow<RaceStartWindow>.Instance.Done)
		{
			return;
		}
		SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorT/Top/LB-Coin", Singleton<User>.Instance.gold.ToString());
		SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorT/Top/LB-Diamond", Singleton<User>.Instance.diamond.ToString());
		SingletonWindow<RaceStartWindow>.Instance.SetUILabel("AnchorT/Top/LB-Power", Singleton<User>.Instance.vigor.ToString());
		SingletonWindow<RaceStartWindow>.Instance.CreateRewardItem(1);
		SingletonWindow<RaceStartWindow>.Instance.CreateRewardItem(2);
		SingletonWindow<RaceStartWindow>.Instance.CreateRewardItem(3);
		// Old rows are destroyed before the prefab load starts, so CreateItems appends to an empty
		// list when its callback runs.
		SingletonWindow<RaceStartWindow>.Instance.ClearRankItem();
		Singleton<AssetMgr>.Instance.LoadUI("ui_race_rank_item", delegate(GameObject prefab)
		{
			SingletonWindow<RaceStartWindow>.Instance.CreateItems(prefab);
		}, false);
		Logger.Debug("------RaceStartWindow------Refresh()-----------2");
	}

	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		if (active)
		{
			// Showing the window refreshes its content and pauses the city; hiding it only
			// destroys the rank rows.
			Refresh();
			Module<CityManager>.Instance.city.Pause();
		}
		else
		{
			ClearRankItem();
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// The countdown is recomputed once every 30 frames instead of every frame.
		if (Time.frameCount % 30 == 0)
		{
			DateTime now = Singleton<Clock>.Instance.dateTime;
			string text = string.Empty;
			// dest is midnight of today, obtained by parsing the date's short string form, plus
			// one day and four hours, i.e. 04:00 tomorrow. At 22:30:00 the span is 5:30:00 and the
			// label reads 05:30:00.
			DateTime dest = DateTime.Parse(Singleton<Clock>.Instance.dateTime.ToShortDateString());
			dest = dest.AddDays(1.0);
			dest = dest.AddHours(4.0);
			now = Singleton<Clock>.Instance.dateTime;
			m_ts = dest - now;
			// Only Hours, Minutes and Seconds are printed, so whole days in the span do not
			// appear.
			text = $"{m_ts.Hours:D2}:{m_ts.Minutes:D2}:{m_ts.Seconds:D2}";
			m_lb_time.text = text;
		}
	}

	private void _OnAddCoinClick(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<PurchaseWindow>.Instance.OpenGold();
	}

	private void _OnAddDiamondClick(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<PurchaseWindow>.Instance.OpenDiamond();
	}

	private void _OnAddPowerClick(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		SingletonWindow<PurchaseWindow>.Instance.OpenTili();
	}

	private void _OnStartClick(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		// type is set to 2 before SwitchToFlyAway runs; then both the join window and this window
		// close.
		Singleton<User>.Instance.kupaoReady.type = 2;
		Module<CityManager>.Instance.SwitchToFlyAway();
		SingletonWindow<RaceJoinWindow>.Instance.Close();
		SingletonWindow<RaceStartWindow>.Instance.Close();
	}
}
