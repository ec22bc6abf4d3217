/*
 * Holds the scrolling notice state fed by server change messages. SetSystemNoticeChange first
 * drops deleted repeating notices by id. It then queues new one-shot notices in a flat list and
 * wraps new repeating ones in NoticeGroup, which tracks the next content line and when it may
 * play. MarqueelWindow reads both lists through the properties, empties the one-shot list and
 * advances the groups.
 */
using System.Collections.Generic;
using protobuf;
using Protocol;

public class MarqueelMgr : Singleton<MarqueelMgr> 
{
	private List<NoticeGroup> m_notice_list = new List<NoticeGroup>();
	private List<pbSystemNotice> m_notice_once_list = new List<pbSystemNotice>();
	private pbSystemNotice m_current_notice;
	private pbSystemNotice m_next_notice;

	private NoticeGroup tempNG;

	private bool m_is_anim = false;

	public void Init(UnityEngine.GameObject go)
	{

	}

	public void SetSystemNoticeChange(pbSystemNoticeChange pbsnc)
	{
		for(int i = 0; i < pbsnc.delete_list.Count; i++)
		{
			// Only repeating groups are matched, so a delete never removes a queued one-shot
			// notice.
			m_notice_list.RemoveAll(ng => ng.system_notice.type == (int)MarqueelNoticeType.RollEveryTime && ng.system_notice.id == pbsnc.delete_list[i].id);
		}

		for(int i = 0; i < pbsnc.update_list.Count; i++)
		{
			// An update whose id already has a repeating group is ignored, so that group keeps its
			// content and schedule; types other than the two listed are dropped.
			NoticeGroup ng = m_notice_list.Find(n => n.system_notice.type == (int)MarqueelNoticeType.RollEveryTime && n.system_notice.id == pbsnc.update_list[i].id);
			if(ng == null)
			{
				if(pbsnc.update_list[i].type == (int)MarqueelNoticeType.RollOnce)//once
				{
					m_notice_once_list.Add(pbsnc.update_list[i]);
				}
				else if(pbsnc.update_list[i].type == (int)MarqueelNoticeType.RollEveryTime)
				{
					tempNG = new NoticeGroup(pbsnc.update_list[i]);	
					m_notice_list.Add(tempNG);
				}
			}
		}
	}

	public pbSystemNotice GetNextSystemNotice()
	{
		if(m_notice_list.Count == 0)
		{
			return null;
		}

		pbSystemNotice id = null;

		if(m_current_notice != null)
		{

		}

		return id;
	}

	void RemoveSystemNotice()
	{
		long t = Utils.UnixNowTicks ();
	}


	public List<NoticeGroup> SystemNotices { get { return m_notice_list; } }
	public List<pbSystemNotice> SystemNoticesOnce { get { return m_notice_once_list; } }
	public pbSystemNotice CurrentNotice { get { return m_current_notice; } set{m_current_notice = value;} }
	public pbSystemNotice NextNotice { get { return m_next_notice; } set{m_next_notice = value;} }

	/// <summary>
	/// Cycles through content_list; play_time is in seconds and starts at begin_timestamp.
	/// </summary>
	public class NoticeGroup
	{
		public pbSystemNotice system_notice;
		public int play_index;
		public int play_time;

		public NoticeGroup(pbSystemNotice pbsn)
		{
			system_notice = pbsn;
			play_index = 0;
			play_time = system_notice.begin_timestamp;
		}

		public void SetNextNotice()
		{
			// After the last line it wraps to 0 and waits play_interval; otherwise it waits
			// content_play_interval. With 3 lines, index 2 goes to 0 at now + play_interval, and
			// index 0 goes to 1 at now + content_play_interval.
			if(play_index == system_notice.content_list.Count - 1)
			{
				play_index = 0;
				play_time = Utils.UnixNowTicksInSecond() + system_notice.play_interval;
			}
			else
			{
				play_index ++;
				play_time = Utils.UnixNowTicksInSecond() + system_notice.content_play_interval;
			}
		}
	}
}
