/*
 * Fills one ranking row for a qualifying user inside an instantiated prefab. The constructor finds
 * the row's labels and sprites by child path, writes the rank, nickname and score, shows a medal
 * icon for the top three and one sprite per team slot. The owner keeps the object and calls
 * Destroy to remove the row's GameObject.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;

internal class RackRankItem
{
	public GameObject m_panel;
	private UILabel m_icon_label;
	private UILabel m_lb_title;
	private UILabel m_lb_score;
	private UISprite m_spr_icon;
	private UISprite m_panel1;
	private UISprite m_panel2;
	private UISprite m_panel3;

	/// <summary>
	/// Same base_id to sprite table as RaceStartWindow, built per row; a base_id outside these six
	/// keys makes the constructor throw KeyNotFoundException.
	/// </summary>
	private Dictionary<int, string> m_plane_name_dic = new Dictionary<int, string>();

	/// <summary>
	/// rank is zero-based: the label shows rank + 1, ranks 0 to 2 index rankIcons directly, and
	/// from rank 3 on the icon is hidden.
	/// </summary>
	public RackRankItem(GameObject panel, pbQualifyingUser qualifyingUser, int rank)
	{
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
		m_panel = panel;
		m_icon_label = Utils.Find<UILabel>(m_panel, "icon_text");
		m_lb_title = Utils.Find<UILabel>(m_panel, "title");
		m_lb_score = Utils.Find<UILabel>(m_panel, "text");
		m_spr_icon = Utils.Find<UISprite>(m_panel, "icon");
		m_panel1 = Utils.Find<UISprite>(m_panel, "planelist/plane1");
		m_panel2 = Utils.Find<UISprite>(m_panel, "planelist/plane2");
		m_panel3 = Utils.Find<UISprite>(m_panel, "planelist/plane3");
		// All three slots start hidden and only those matching pos_list.Count (1 to 3) are shown;
		// pos_list is used in its given order, not sorted by pos.
		m_panel1.gameObject.SetActive(value: false);
		m_panel2.gameObject.SetActive(value: false);
		m_panel3.gameObject.SetActive(value: false);
		string[] rankIcons = new string[3] { "ICO-paiweisai001-normal", "ICO-paiweisai002-normal", "ICO-paiweisai003-normal" };
		m_icon_label.text = (rank + 1).ToString();
		m_lb_score.text = "最高得分" + qualifyingUser.score;
		m_lb_title.text = qualifyingUser.nickname;
		if (rank < 3)
		{
			m_spr_icon.spriteName = rankIcons[rank];
		}
		else
		{
			m_spr_icon.gameObject.SetActive(value: false);
		}
		if (qualifyingUser.pos_list.Count == 1)
		{
			m_panel1.spriteName = m_plane_name_dic[qualifyingUser.pos_list[0].base_id];
			m_panel1.gameObject.SetActive(value: true);
		}
		else if (qualifyingUser.pos_list.Count == 2)
		{
			m_panel1.spriteName = m_plane_name_dic[qualifyingUser.pos_list[0].base_id];
			m_panel2.spriteName = m_plane_name_dic[qualifyingUser.pos_list[1].base_id];
			m_panel1.gameObject.SetActive(value: true);
			m_panel2.gameObject.SetActive(value: true);
		}
		else if (qualifyingUser.pos_list.Count == 3)
		{
			m_panel1.spriteName = m_plane_name_dic[qualifyingUser.pos_list[0].base_id];
			m_panel2.spriteName = m_plane_name_dic[qualifyingUser.pos_list[1].base_id];
			m_panel3.spriteName = m_plane_name_dic[qualifyingUser.pos_list[2].base_id];
			m_panel1.gameObject.SetActive(value: true);
			m_panel2.gameObject.SetActive(value: true);
			m_panel3.gameObject.SetActive(value: true);
		}
	}

	public void Destroy()
	{
		// Unity's overloaded null check also treats an already destroyed panel as null, so a
		// second call skips both steps.
		if (m_panel != null)
		{
			UnityEngine.Object.Destroy(m_panel);
			// After the panel is destroyed, Resources.UnloadUnusedAssets is asked to free assets
			// no longer referenced.
			Resources.UnloadUnusedAssets();
		}
	}
}
