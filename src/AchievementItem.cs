/*
 * Binds one achievement row prefab to a server achievement and its config entry. The constructor
 * looks up the row's widgets by child path and hides both button icons and the ribbon effect. When
 * both data objects are present, it fills the widgets through Refresh and wires the get button to
 * send a reward claim. Refresh shows progress capped at need_times and switches the button look by
 * state. Destroy removes the row object.
 */
using UnityEngine;
using Cmd;
using protobuf;

internal class AchievementItem
{
	public GameObject m_panel;

	private UISprite m_icon;
	private UISprite m_bt_icon_n;
	private UISprite m_bt_icon_d;
	private UISlider m_spr_progress;
	private UILabel m_lb_title;
	private UILabel m_lb_content;
	private UILabel m_lb_num;

	private UILabel m_lb_geted;

	private UILabel m_lb_progress;

	private UIButton m_btn_get;

	private pbMail m_pbm;
	private pbAchievement m_pba;
	private ConfigAchievementData m_cfad;

    private GameObject m_effect;

	public AchievementItem(GameObject panel, pbAchievement pba, ConfigAchievementData cfad) 
	{
		m_panel = panel;
		m_pba = pba;
		m_cfad = cfad;

		m_spr_progress = Utils.Find<UISlider>(m_panel, "energybg/energy");
		m_icon = Utils.Find<UISprite>(m_panel, "icon");
        m_bt_icon_n = Utils.Find<UISprite>(m_panel, "GetBtn/btn_icon_n");
        m_bt_icon_d = Utils.Find<UISprite>(m_panel, "GetBtn/btn_icon_d");
		m_lb_num = Utils.Find<UILabel>(m_panel, "GetBtn/num");
		m_lb_title = Utils.Find<UILabel>(m_panel, "title");
		m_lb_content = Utils.Find<UILabel>(m_panel, "text");

		m_lb_geted = Utils.Find<UILabel>(m_panel, "lb_geted");

		m_lb_progress = Utils.Find<UILabel>(m_panel, "energybg/lb_progress");

		m_btn_get = Utils.Find<UIButton>(m_panel, "GetBtn");

        m_effect = Utils.Find(m_panel, "GetBtn/caidai_effect001");

		m_bt_icon_n.gameObject.SetActive(false);
		m_bt_icon_d.gameObject.SetActive(false);
        m_effect.gameObject.SetActive(false);

        if (pba != null && cfad != null) {
            this.Refresh();
            // The handler claims the id of the constructor's pba, so assigning AchievementData
            // later does not change which achievement is claimed. It starts the network timeout
            // and plays the ribbon particles at the moment of the click, without waiting for a
            // reply.
            EventDelegate.Add(m_btn_get.onClick, new EventDelegate.Callback(delegate {
                GainAchievementRewardCmd cmd = new GainAchievementRewardCmd();
                cmd.data.id = pba.id;
                Framework.Send(cmd);
                Framework.Instance.SetTimeout();

                m_effect.gameObject.SetActive(true);
                Utils.Find(m_panel, "GetBtn/caidai_effect001/caidai01").GetComponent<ParticleSystem>().Play();
                Logger.Debug("GainAchievementRewardCmd == " + cmd.data.id.ToString());
            }));
        }
	}

	public int AchievementID
	{
		get
		{
			return m_pba.id;
		}
	}

	public pbAchievement AchievementData
	{
		get
		{
			return this.m_pba;
		}
		set
		{
			this.m_pba = value;
		}
	}

	/// <summary>
	/// Does nothing unless both m_pba and m_cfad are set. Otherwise it reloads the config entry by
	/// the current base_id, so an entry whose base_id changed shows that entry's icon, text and
	/// reward.
	/// </summary>
	public void Refresh()
	{
		if (this.m_pba != null) 
		{
			if (this.m_cfad != null) 
			{
				this.m_cfad = ConfigAchievementDataMgr.Get(this.m_pba.base_id);

				this.m_icon.spriteName = this.m_cfad.icon;
				this.m_lb_content.text = this.m_cfad.desc;
				this.m_lb_title.text = this.m_cfad.name;
				this.m_lb_num.text = this.m_cfad.reward_num.ToString();

				// num is times capped at need_times. With need_times 5, times 3 shows "3/5" and
				// times 7 shows "5/5".
				int num = 0;
				if (this.m_pba.times <= this.m_pba.need_times)
				    num = this.m_pba.times;
				else
					num = this.m_pba.need_times;
				this.m_lb_progress.text = num.ToString() + "/" + this.m_pba.need_times.ToString();

				float progress_value = 0f;
                // The bar is full once times passes need_times or the state is -1. Otherwise it
                // shows the ratio, so 3 of 5 gives 0.6.
                if (m_pba.times > m_pba.need_times || m_pba.state == -1) {
                    progress_value = 1f;
                }
                else {
					progress_value = (float)num / (float)this.m_pba.need_times;
				}

				this.m_spr_progress.value = progress_value;
				// State 1 disables the button and shows the d icon. State 2 enables it and shows
				// the n icon. State -1 shows the got label and hides the button. Any other state
				// leaves the widgets as they are.
				switch (this.m_pba.state)
				{

				case 1:
					this.m_btn_get.isEnabled = false;
					this.m_bt_icon_n.gameObject.SetActive(false);
					this.m_bt_icon_d.gameObject.SetActive(true);
					break;

				case 2:
					this.m_btn_get.isEnabled = true;
					this.m_bt_icon_n.gameObject.SetActive(true);
					this.m_bt_icon_d.gameObject.SetActive(false);
					break;
				case -1:
					this.m_lb_geted.gameObject.SetActive(true);
					this.m_btn_get.gameObject.SetActive(false);
                    m_btn_get.isEnabled = false;
					this.m_bt_icon_n.gameObject.SetActive(false);
					this.m_bt_icon_d.gameObject.SetActive(false);
					break;
				}
			}
		}
	}

    /// <summary>
    /// Destroys the whole row object, including every widget this item refers to.
    /// </summary>
    public void Destroy() {
        if (m_panel != null) {
            GameObject.Destroy(m_panel);
        }
    }
}
