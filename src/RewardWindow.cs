/*
 * Shows a grid of reward items and pauses the city while open. Open picks the item list and opens
 * the window, and each activation loads the item prefab and rebuilds the cells from m_reward_items
 * through CreateItems. The collect button destroys the cells, closes the window and resumes the
 * city.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;

public class RewardWindow : SingletonWindow<RewardWindow>
{
	private Transform m_item_list;

	private UIScrollView m_scroll_view;

	private int m_type;

	private List<RewardItem> m_rewards = new List<RewardItem>();

	private List<pbRewardItem> m_reward_items = new List<pbRewardItem>();

	public RewardWindow()
		: base(GuiDefine.LayerType.Panel3)
	{
	}

	public void Open(int type, pbRewardItemList rewardList)
	{
		m_type = type;
		m_reward_items.Clear();
		// Type 1 takes the passed reward_list, so the window holds that same list object; every
		// other type ignores rewardList and sums the items of EmailDataMgr's OldEmailList by
		// base_id.
		if (m_type == 1)
		{
			m_reward_items = rewardList.reward_list;
		}
		else
		{
			FilterRewardList();
		}
		Open();
		Module<CityManager>.Instance.city.Pause();
	}

	public override string Bundle
	{
		get
		{
			return "RewardWindow";
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		m_item_list = Find("AnchorCenter/SCV_Items/ItemList").transform;
		m_scroll_view = Find<UIScrollView>("AnchorCenter/SCV_Items");
		Register("AnchorCenter/BG/BTN_Get").onClick = OnClickClose;
	}

	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		// The items are built on every opening, in place of those of the last one.
		if (active)
			Singleton<AssetMgr>.Instance.LoadUI("ui_mainscene_reward_item", delegate(GameObject prefab)
			{
				CreateItems(prefab);
			}, false);
	}

	private void OnClickClose(GameObject go)
	{
		SoundManager.PlayBtnClickSnd();
		foreach (RewardItem reward in m_rewards)
		{
			reward.Destroy();
		}
		m_rewards.Clear();
		SingletonWindow<RewardWindow>.Instance.Close();
		// Resume pairs with the Pause done in Open.
		Module<CityManager>.Instance.city.Resume();
	}

	private void FilterRewardList()
	{
		for (int i = 0; i < Singleton<EmailDataMgr>.Instance.OldEmailList.Count; i++)
		{
			pbMail mail = Singleton<EmailDataMgr>.Instance.OldEmailList[i];
			foreach (pbRewardItem item in mail.item_list)
			{
				// Rewards are merged by base_id into copies, so the mails' own items keep their num.
				pbRewardItem reward_old = m_reward_items.Find((pbRewardItem pbrt) => item.base_id == pbrt.base_id);
				if (reward_old == null)
				{
					m_reward_items.Add(new pbRewardItem { base_id = item.base_id, num = item.num });
				}
				else
				{
					reward_old.num += item.num;
				}
			}
		}
	}

	private void CreateItems(GameObject itemPref)
	{
		foreach (RewardItem reward in m_rewards)
		{
			reward.Destroy();
		}
		m_rewards.Clear();
		for (int i = 0; i < m_reward_items.Count; i++)
		{
			GameObject gameObject = Utils.Instantiate(itemPref, m_item_list);
			// Cells fill three columns, with x = 250 * (i % 3) - 300 giving -300, -50 and 200. A
			// new row starts every three items at y = -110 * (i / 3) - 30 using integer division,
			// so i = 4 lands at (-50, -140).
			gameObject.transform.localPosition = new Vector3(250 * (i % 3) - 300, -110 * (i / 3) - 30, 0f);
			RewardItem item = new RewardItem(gameObject, m_scroll_view, m_reward_items[i]);
			m_rewards.Add(item);
		}
	}
}
