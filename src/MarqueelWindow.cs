/*
 * Marquee banner window. OnStart measures the width between the left and right anchors and hides
 * the banner background. On every 300th frame, if no scroll is running, OnUpdate collects the
 * first line of each one-shot notice and the current line of each repeating group that is due. It
 * then starts MoveAni, which scrolls each text from right to left with a one-second pause between
 * texts. m_is_anim keeps scroll runs from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protobuf;
using Holoville.HOTween;

public class MarqueelWindow : SingletonWindow<MarqueelWindow>
{
	private UILabel m_content_label;
	private UISprite m_marqueel_bg;
	private GameObject m_left;
	private GameObject m_right;
	private GameObject m_top;
	private Vector2 m_window_size;
	private pbSystemNotice m_pbNotice;
	/// <summary>
	/// Negative, so each step moves the label left.
	/// </summary>
	private float m_speed = -0.01f;
	private bool m_is_finish = true;
	private bool m_is_anim = false;

	public MarqueelWindow() : base(GuiDefine.LayerType.Panel3) { }
	public override string Bundle { get { return "MarqueelWindow"; } }
	protected override void OnStart()
	{
		base.OnStart();
		m_left = Find ("AnchorLeft");
		m_right = Find ("AnchorRight");
		m_top = Find ("AnchorTop");

		m_marqueel_bg = this.Find<UISprite>("AnchorTop/BG_Marqueel");
		m_content_label = this.Find<UILabel>("AnchorTop/Panel/LB_Content");
		// This width sets where the text starts, at the right half-width, and the point past the
		// left edge where it ends.
		m_window_size.x = m_right.transform.localPosition.x - m_left.transform.localPosition.x;
		m_window_size.y = 0;
		m_marqueel_bg.gameObject.SetActive (false);
	}

	public void Init(string content)
	{
		if(m_content_label != null)
			m_content_label.transform.localPosition = new Vector3(m_window_size.x / 2, -93, 0);
		
		m_is_finish = false;
		m_content_label.text = content;
	}

	public void Init(pbSystemNotice pbsn)
	{
		m_pbNotice = pbsn;
	}
		

	protected override void OnUpdate()
	{
		base.OnUpdate (); 

		// Notices are polled only on frames whose count is a multiple of 300.
		if (Time.frameCount % 300 == 0) 
		{
			if (!m_is_anim) 
			{
				List<MarqueelMgr.NoticeGroup> noticeGroup = Singleton<MarqueelMgr>.Instance.SystemNotices;
				List<pbSystemNotice> pbNoticesOnce = Singleton<MarqueelMgr>.Instance.SystemNoticesOnce;
				List<string> list = new List<string> ();
				for(int i = 0; i < pbNoticesOnce.Count; i ++)
				{
					// Only the first content line of a one-shot notice is shown.
					list.Add (pbNoticesOnce[i].content_list[0]);
				}


				// The shared list is cleared after copying, so each one-shot notice plays once.
				Singleton<MarqueelMgr>.Instance.SystemNoticesOnce.Clear ();
				for (int i = 0; i < noticeGroup.Count; ++i) 
				{
					// A group is due when now has reached play_time and play_time is still before
					// end_timestamp. SetNextNotice pushes play_time forward, so each group gives
					// at most one line per poll.
					if (Utils.UnixNowTicksInSecond() >= noticeGroup [i].play_time && noticeGroup [i].play_time < noticeGroup [i].system_notice.end_timestamp) 
					{
						MarqueelMgr.NoticeGroup tempNg = noticeGroup [i];
						list.Add (tempNg.system_notice.content_list[tempNg.play_index]);
						tempNg.SetNextNotice();
					}
				}

				if (list.Count > 0) 
				{
					StartCoroutine (MoveAni (list));
				}
			}
		}
	}

	IEnumerator MoveAni(List<string> list)
	{
		m_is_anim = true;
		m_marqueel_bg.gameObject.SetActive (true);
		for (int i = 0; i < list.Count; ++i) 
		{
			m_content_label.text = list [i];
			m_content_label.transform.localPosition = new Vector3(m_window_size.x/2, -93, 0);
			// Stops once x passes -(label width + half window). With an 800 window and a 300 wide
			// label, it starts at 400 and stops below -700.
			while(m_content_label.transform.localPosition.x > -(m_content_label.localSize.x + m_window_size.x/2))
			{
				Vector3 move = new Vector3 (m_speed, 0, 0);
				m_content_label.transform.Translate (move);
				// One step of m_speed per 0.01 second wait.
				yield return new WaitForSeconds (0.01f);
			}
			yield return new WaitForSeconds(1);
		}
		yield return null;
		m_marqueel_bg.gameObject.SetActive (false);
		// Cleared last, so the next poll can start a new run only after the background is hidden.
		m_is_anim = false;
	}
		

	public bool Finish {
		get { return this.m_is_finish; }
		set { this.m_is_finish = value; }
	}

	public pbSystemNotice pbNotice {
		get { return this.m_pbNotice; }
		set { this.m_pbNotice = value; }
	}

	void Move(bool isShow)
	{
		if (isShow) {
			HOTween.To (m_marqueel_bg.transform, 1, new TweenParms ().Prop ("localPosition", new Vector3 (0, -22, 0)));
		} else {
			HOTween.To (m_marqueel_bg.transform, 1, new TweenParms ().Prop ("localPosition", new Vector3 (0, 28, 0)));
		}
	}
}
