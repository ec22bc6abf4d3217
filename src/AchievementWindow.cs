/*
 * Shows the achievement list in a scroll view while the city is paused. Opening the window pauses
 * the city, and the close button resumes it. Each activation rebuilds the rows from
 * AchievementDataMgr once the row prefab has loaded, and each deactivation destroys them. The rows
 * are AchievementItem objects held in m_achievements so that they can be destroyed together.
 */
using static GuiDefine;
using Module;
using protobuf;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementWindow : SingletonWindow<AchievementWindow>
{
	private UIScrollView m_scroll_view;
	private List<AchievementItem> m_achievements = new List<AchievementItem>();

	public AchievementWindow() : base(LayerType.Panel2)
	{
	}

	public override string Bundle
	{
		get
		{
			return "AchievementWindow";
		}
	}

	public override void Open()
	{
		base.Open();
        Module<CityManager>.Instance.city.Pause();
	}

	protected override void OnStart()
	{
		base.OnStart();

		this.m_scroll_view = this.Find<UIScrollView>("AnchorCenter/SCV_Items");

        this.Register("AnchorCenter/BG/BTN_Close").onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
	}

	private void OnClickClose(GameObject go)
	{
        SoundManager.PlayBtnClickSnd();
		SingletonWindow<AchievementWindow>.Instance.Close();
        Module<CityManager>.Instance.city.Resume();
	}

	/// <summary>
	/// Runs in the prefab load callback. An entry without a config entry is skipped and uses no
	/// index, so the rows stay 102 units apart with no gaps; the third created row sits at y = 25 -
	/// 102 * 2 = -179.
	/// </summary>
	private void CreateItems(GameObject itemPref)
	{
        int index = 0;

        foreach (pbAchievement achi in Module.Singleton<AchievementDataMgr>.Instance.Achievements) {
            ConfigAchievementData data = ConfigAchievementDataMgr.Get(achi.base_id);

            if (achi == null || data == null) {
                continue;
            }

            GameObject item = Utils.Instantiate(itemPref, m_scroll_view.transform);
            item.transform.localPosition = new Vector3(-73.8f, 25f - 102f * index, 0);

            AchievementItem achievement = new AchievementItem(item, achi, data);
            m_achievements.Add(achievement);
            index += 1;
        }
	}


    /// <summary>
    /// After destroying the rows, it unloads unused assets and forces a garbage collection.
    /// </summary>
    void ClearAchievementItem() {
        foreach (AchievementItem item in m_achievements) {
            item.Destroy();
        }

        m_achievements.Clear();

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Returns early until the window has finished loading. The old rows are cleared before the
    /// load request, so the list stays empty until the callback creates the new rows.
    /// </summary>
    public void RefreshList() {
        if (!SingletonWindow<AchievementWindow>.Instance.Done) {
            return;
        }

        ClearAchievementItem();

        Singleton<AssetMgr>.Instance.LoadUI("ui_mainscene_achievement", delegate(GameObject prefab) {
            this.CreateItems(prefab);
        });
        Framework.Instance.ResetTimeout();
    }

	protected override void OnActive(bool active)
	{
		base.OnActive(active);

        if (active) {
            RefreshList();
        }
		// 清空本界面所有数据
		else
        {
            ClearAchievementItem();
		}
	}
}
