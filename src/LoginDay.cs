/*
 * Binds one day cell of a login reward panel found under a parent object and switches its visual
 * state. The constructor looks up child sprites and labels by path and fills the reward count, day
 * title and item icon from the reward config. Init hides the state overlays, while Signed and
 * willSign only turn overlays on, so Init must run first for a clean state.
 */
using UnityEngine;

public class LoginDay {
	UISprite m_bg_s;
	UISprite m_bg_d;
	UISprite m_bg;
	UISprite m_item;
	UISprite m_logined;
	UILabel m_lb_s_num;
	UILabel m_lb_n_num;
	UILabel m_lb_finish;
	UILabel m_lb_title;
	public LoginDay(GameObject parent,ConfigLoginRewardData data){
		m_bg_s = Utils.Find<UISprite> (parent,"bg_s");
		m_bg_d = Utils.Find<UISprite> (parent,"bg_d");
		m_item = Utils.Find<UISprite> (parent,"item");
		m_logined = Utils.Find<UISprite> (parent,"logined");
		m_lb_s_num = Utils.Find<UILabel> (parent,"bg_s/lb_num");
		m_lb_n_num = Utils.Find<UILabel> (parent,"bg_n/lb_num");
		m_lb_finish = Utils.Find<UILabel> (parent,"bg_d/lb_finish");
		m_lb_title = Utils.Find<UILabel> (parent,"lb_day");
		// Indexed by data.day - 1, so day must lie in 1..7; day 3 picks the third entry.
		string[] arr_title = new string[]{"第一天","第二天","第三天","第四天","第五天","第六天","第七天"};

		if(data!=null){
			m_lb_s_num.text = data.num.ToString();
			m_lb_n_num.text = data.num.ToString();
			m_lb_title.text = arr_title[data.day-1];
			ConfigItemData configItemData = ConfigItemDataMgr.Get(data.base_id);
			// With no item config for base_id, the sprite keeps whatever icon the prefab had.
			if(configItemData!=null){
				m_item.spriteName = configItemData.icon;
			}
		}


	}

	public void Init() {
		m_bg_s.gameObject.SetActive (false);
		m_bg_d.gameObject.SetActive (false);
		m_logined.gameObject.SetActive (false);
		m_lb_finish.gameObject.SetActive (false);
	}

	public void Signed() {
		m_bg_d.gameObject.SetActive (true);
		m_lb_finish.gameObject.SetActive (true);
	}

	public void willSign() {
		m_logined.gameObject.SetActive (true);
		m_bg_s.gameObject.SetActive (true);
	}
}
