/*
 * Binds one reward cell: it links the cell's drag component to the given scroll view so dragging
 * the cell scrolls the list. When an item is given, it shows the sprite "item_" + base_id and the
 * count "X" + num. Destroy removes the cell's GameObject.
 */
using protobuf;
using UnityEngine;

internal class RewardItem
{
	public GameObject m_panel;
	private UISprite m_icon;
	private UILabel m_lb_num;
	private UIDragScrollView m_drag_obj;
	private pbRewardItem m_pbri;

	public RewardItem(GameObject panel, UIScrollView scrollView, pbRewardItem pbri)
	{
		m_panel = panel;
		m_icon = Utils.Find<UISprite>(m_panel, "icon");
		m_lb_num = Utils.Find<UILabel>(m_panel, "num");
		m_drag_obj = m_panel.GetComponent<UIDragScrollView>();
		m_drag_obj.scrollView = scrollView;
		// With a null item the icon and count keep the prefab's values.
		if (pbri != null)
		{
			m_pbri = pbri;
			m_icon.spriteName = "item_" + pbri.base_id;
			m_lb_num.text = "X" + pbri.num;
			Logger.Debug("RewardItem --- m_icon.spriteName = " + m_icon.spriteName);
		}
	}

	public void Destroy()
	{
		if (m_panel != null)
		{
			Object.Destroy(m_panel);
			Resources.UnloadUnusedAssets();
		}
	}
}
