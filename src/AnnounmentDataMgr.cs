/*
 * Holds the latest announcement list from the server and decides when the announcements window
 * opens. Each change message replaces the whole list and its count. The window then opens on an
 * explicit request, or automatically once for this manager's lifetime when there are announcements
 * and no guide is running.
 */
using System.Collections.Generic;

using protobuf;
using Module;
using static GuiDefine;

internal class AnnounmentDataMgr : Module.Singleton<AnnounmentDataMgr>
{
	private int count = 0;
	private List<protobuf.pbAnnouncement> announcementList = new List<protobuf.pbAnnouncement>();
    private bool isFirstOpen = true;
    /// <summary>
    /// The window is considered only when an AnnouncementsWindow instance exists.
    /// </summary>
    public void SetAnnouncements(pbAnnouncementChange pbac)
	{
        announcementList.Clear();
		for (int i = 0; i < pbac.update_list.Count; i++)
		{
            announcementList.Add(pbac.update_list[i]);
        }
        count = pbac.update_list.Count;

        if (SingletonWindow<AnnouncementsWindow>.Instance != null) {
            OpenAnnouncementWindow();
        }
	}

    /// <summary>
    /// When is_request is set, the window opens on every call. The automatic path clears
    /// isFirstOpen only when it actually opens the window, so a call blocked by an active guide can
    /// still open it later.
    /// </summary>
    public void OpenAnnouncementWindow() {
        if (AnnouncementsWindow.is_request) {
            SingletonWindow<AnnouncementsWindow>.Instance.Open();
        }
        else if ( count > 0 && isFirstOpen ){
            if ( SingletonWindow<GuideWindow>.Instance == null || GuideWindow.HasGuide == false ){
                SingletonWindow<AnnouncementsWindow>.Instance.Open();
                isFirstOpen = false;
            }                
        }
   

    }
	public List<protobuf.pbAnnouncement> AnnouncementItemList
	{
		get
		{
			return this.announcementList;
		}
	}

	public void GetAnnounceData(pbAnnouncementChange pbac)
	{
		List<protobuf.pbAnnouncement> announcementList = pbac.update_list;
		List<string> picid = announcementList[0].picture;
	}
}
