/*
 * Shows a panel window that lists the announcements held by AnnounmentDataMgr. Each entry gets one
 * row built from a prefab, and each row holds a horizontal strip of its pictures. Opening the
 * window pauses the city, and closing it resumes the city and clears is_request. Rows are built
 * after asynchronous prefab loads in OnStart and RefreshAll, and they are torn down when the
 * window deactivates. AutoPopup and UpdateAutoPopupTimestamp limit the automatic popup to once per
 * day through PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;

public class AnnouncementsWindow : SingletonWindow<AnnouncementsWindow>
{
	/// <summary>
	/// PlayerPrefs key that holds the Unix-seconds time of the last automatic popup.
	/// </summary>
	const string AutoPopupTimestamp = "AutoPopupTimestamp";
    public bool AutoPopup
    {
        get { 
            // With no stored stamp the popup is due; otherwise it is due once the calendar date
            // has moved on. A stamp at 23:50 on one day allows a popup at 00:10 the next day,
            // while a stamp at 00:10 blocks it until midnight.
            if (PlayerPrefs.HasKey(AutoPopupTimestamp))
            {
                int timestamp = PlayerPrefs.GetInt(AutoPopupTimestamp);
                System.DateTime t1 = Singleton<Clock>.Instance.GetTime(timestamp);
                System.DateTime t2 = Singleton<Clock>.Instance.GetTime(Utils.UnixNowTicksInSecond());
                System.TimeSpan sp = t2.Subtract(t1);
                return t2.Date > t1.Date;
            }
            return true;
        }
    }
	public AnnouncementsWindow() : base(GuiDefine.LayerType.Panel1) { }
    public override string Bundle { get { return "AnnouncementsWindow"; } }

    public static void OnServerError()
    {
        // Only an instance that exists and is open gets closed.
        if (Instance != null && Instance.IsOpened)
        {
            Instance.Close();
        }
    }

    public void UpdateAutoPopupTimestamp()
    {
        // Call after an automatic popup so AutoPopup returns false for the rest of the day.
        PlayerPrefs.SetInt(AutoPopupTimestamp, Utils.UnixNowTicksInSecond());
    }

	public override void Open ()
	{
		base.Open();
		// Paired with Resume in Close, so the city stays paused for as long as the window is open.
		Module<CityManager>.Instance.city.Pause();
	}

	public override void Close()
	{
		base.Close();
		// Close also runs from OnClose and OnServerError, so is_request is cleared on every close
		// path.
		is_request = false;
		Module<CityManager>.Instance.city.Resume();
	}

	protected override void OnStart()
	{
		base.OnStart();
		Register("AnchorC/Center/BTN-Close").onClick += OnClose;
		m_scroll_view = Find<UIScrollView>("AnchorC/Center/SCV_Items");
		m_toast = Find<UILabel>("AnchorC/Center/lb_toast");
		// Rows are built once here, and RefreshAll rebuilds them later.
		CreateItems();
	}

	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		if (!active)
		{
			// On deactivation every row is destroyed and unused assets are unloaded, which frees
			// the textures the rows loaded.
			ClearAnnouncementItem();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}

	private UIScrollView m_scroll_view;
	public static bool is_request;
	private UILabel m_toast;

	private void OnClose (GameObject go)
	{
		is_request = false;
		Close();
	}

	private void CreateItems()
	{
		// The row prefab arrives in a callback, so the rows appear only after this method has
		// returned.
		Singleton<AssetMgr>.Instance.LoadUI("ui_Announce_item", (GameObject prefab) =>
		{
			int i = 0;
			var count = Singleton<AnnounmentDataMgr>.Instance.AnnouncementItemList.Count;
			if (count > 0)
			{
				m_toast.gameObject.SetActive(false);
				foreach (var item in Singleton<AnnounmentDataMgr>.Instance.AnnouncementItemList)
				{
					if (item == null) continue;
					GameObject panel = Utils.Instantiate(prefab, m_scroll_view.transform);
					// Rows stack downward 390 units apart starting at y = -50, so the third row (i
					// = 2) sits at y = -830. The counter i only advances for non-null entries, so
					// null entries leave no gap.
					panel.transform.localPosition = new Vector3(-1, -50 - (390 * i), 0); 
					AnnouncementItem announcementItem = new AnnouncementItem(panel, item);
					announcementList.Add(announcementItem);
					++i;
        		}
			}
			else
			{
				// An empty list shows the toast label instead of rows.
				m_toast.gameObject.SetActive(true);
			}
        }, false
        );
	}

	List<AnnouncementItem> announcementList = new List<AnnouncementItem>();

	private void ClearAnnouncementItem()
	{
		foreach (AnnouncementItem i in announcementList)
		{
			i.Destroy();
		}
		announcementList.Clear();
	}

	public void RefreshAll()
	{
		// Existing rows must be cleared first, or the new set would stack over them.
		ClearAnnouncementItem();
		CreateItems();
	}

	class AnnouncementItem
	{
		/// <summary>
		/// Image strips owned by this row, destroyed together with it.
		/// </summary>
		List<AnnouncementImageItem> announcementImageItems = new List<AnnouncementImageItem>();
		public GameObject m_panel;
		UILabel lb_content;
		private UIScrollView scv_image;
		
		GameObject announcement_image_item;
		UIGrid ui_grid;
		int count = 0;
		pbAnnouncement m_pda;
		
		public AnnouncementItem(GameObject panel, pbAnnouncement pda)
		{
			m_pda = pda;
			m_panel = panel;
			// Row controls are looked up inside this callback, so Refresh only works after the
			// image prefab has loaded.
			Singleton<AssetMgr>.Instance.LoadUI("ui_announce_image_item", (GameObject prefab)=>
			{
				lb_content = Utils.Find<UILabel>(m_panel, "lb_content");
				scv_image = Utils.Find<UIScrollView>(m_panel, "SCV");
				ui_grid = Utils.Find<UIGrid>(m_panel, "SCV/Grid");
				announcement_image_item = prefab;
				count = m_pda.picture.Count;

				for (int i = 0; i < count; ++i)
				{
					GameObject item = Utils.Instantiate(announcement_image_item, ui_grid.transform);
					// Images sit 760 units apart along x; for example, the third is at x = 1520.
					item.transform.localPosition = new Vector3(760 * i, 0, 0);
					AnnouncementImageItem announcementImageItem = new AnnouncementImageItem(item, m_pda, i);
					announcementImageItems.Add(announcementImageItem);
				}
				if(pda != null)
					Refresh();

				// This runs after Refresh, so a row with one picture or none replaces the 760 *
				// count collider width with zero width, and dragging is turned off.
				if (count < 2)
				{	                
					ui_grid.gameObject.GetComponent<UIDragScrollView>().enabled = false;
					var collider = ui_grid.gameObject.GetComponent<BoxCollider>();
                    collider.size = new Vector3(0, 250, 1);
				}
				else
				{
					ui_grid.gameObject.GetComponent<UIDragScrollView>().enabled = true;
				}
			}, false);
		}
		
		public void Refresh()
		{
			
			// An '@' in the announcement text marks a line break.
			lb_content.text = m_pda.announcement.Replace('@', '\n');
			
			var collider = ui_grid.gameObject.GetComponent<BoxCollider>();
            // The drag collider spans all images, so three pictures give a width of 2280.
            collider.size = new Vector3(760 * count, 250, 1);
		}
		
		public void Destroy()
		{
			// m_panel is set to null, so a second Destroy call skips this block.
			if (m_panel != null)
			{
				GameObject.Destroy(m_panel);
				m_panel = null;
				Resources.UnloadUnusedAssets();
			}
			
			if (announcementImageItems != null)
			{
				foreach (AnnouncementImageItem announcementImageItem in announcementImageItems)
				{
					if(announcementImageItem != null)
						announcementImageItem.Destory();
				}
			}
		}
	}

	class AnnouncementImageItem
	{
		public GameObject m_panel;
		UITexture sp_announces;
		pbAnnouncement m_pda;
		
		public AnnouncementImageItem(GameObject panel, pbAnnouncement pda, int index)
		{
			m_pda = pda;
			m_panel = panel;
			sp_announces = Utils.Find<UITexture>(m_panel, "ui_texture");
			// index selects which picture path in pda.picture this image shows.
			var pics = pda.picture;
			sp_announces.mainTexture = Singleton<AssetMgr>.Instance.LoadTexture(pics[index], false);
		}

		public void Destory()
		{
			if (m_panel != null)
			{
				GameObject.Destroy(m_panel);
				m_panel = null;
				Resources.UnloadUnusedAssets();
			}
		}
	}
}
