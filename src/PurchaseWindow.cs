/*
 * Shop window with three tabs: Tili, Gold and Diamond. Callers use OpenTili, OpenGold or
 * OpenDiamond, which clear old items, set m_type and open the window. Open pauses the city if it
 * is present and disables level touch. Each activation builds the item row for m_type and fills
 * the top currency bar. Switching tabs clears and rebuilds the items. Close restores level touch
 * unless a level window is open, then fires CloseHandle once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseWindow : SingletonWindow<PurchaseWindow>
{
	/// <summary>
	/// These values are also stored in m_type and used as indexes into purchaseType.
	/// </summary>
	private enum WindowType {
		Tili = 1,
		Gold = 2,
		Diamond = 3
	};

	public Utils.VoidHandle CloseHandle;

	private GameObject m_btn_Diamond;
	private GameObject m_btn_Tili;
	private GameObject m_btn_Gold;

	private UISprite m_icon_Daimond;
	private UISprite m_icon_Tili;
	private UISprite m_icon_Gold;

	private UILabel m_lb_Diamond;
	private UILabel m_lb_Gold;
	private UILabel m_lb_Tili;

	private UISprite m_max_Tili;

	private UIScrollView m_scroll_view;
	private List<PurchaseItem> m_achievements = new List<PurchaseItem>();

	private GameObject m_tips;

	/// <summary>
	/// Indexed by m_type, so m_type 2 gives PurchaseType.gold. InitShop never reads index 0,
	/// because it only builds items for 1 to 3.
	/// </summary>
	private int[] purchaseType = new int[]{ 0, (int)PurchaseType.tiLi, (int)PurchaseType.gold, (int)PurchaseType.diamond};
	/// <summary>
	/// Current tab, 1 to 3. It is 0 until a tab is chosen, and then InitShop builds nothing and
	/// RefreshButton leaves every tab dimmed.
	/// </summary>
	private int m_type;

	public PurchaseWindow() : base(GuiDefine.LayerType.Panel2) {}

	public override string Bundle { get { return "PurchaseWindow"; } }

	/// <summary>
	/// City pausing only happens when a CityWindow instance exists. The city is resumed in
	/// OnClickClose, not in Close.
	/// </summary>
	public override void Open()
	{
		base.Open ();
		if (SingletonWindow<CityWindow>.Instance != null) {
			Module<CityManager> .Instance.city.Pause ();
		}
		if (LevelManager.Instance != null) {
			LevelManager.Instance .SetTouchAndDragActive (false);
		}
	}

	public void OpenTili()
	{
		openWindowByType (WindowType.Tili);
	}

	public void OpenGold()
	{
		openWindowByType (WindowType.Gold);
	}

	public void OpenDiamond()
	{
		openWindowByType (WindowType.Diamond);
	}

	private void openWindowByType(WindowType type)
	{
		// Old items are cleared first, because activation calls Init, which appends to
		// m_achievements; otherwise the previous tab's items would stay.
		RemoveAll ();
		m_type = (int)type;
		this.Open ();
	}

	public override void Close()
	{
		if (LevelManager.Instance != null) {
			// Touch stays off while a level window is open.
			if (SingletonWindow<LevelWindow>.Instance == null || !SingletonWindow<LevelWindow>.Instance.IsOpened) {
				LevelManager.Instance.SetTouchAndDragActive (true);
			}
		}
		base.Close ();
		// CloseHandle is cleared after it is invoked, so it fires for one close only and must be
		// set again for the next opening.
		if (CloseHandle != null) {
			CloseHandle ();
			CloseHandle = null;
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
		m_btn_Diamond = Find ("AnchorCenter/BtnDiamond");
		m_btn_Tili = Find ("AnchorCenter/BtnTili");
		m_btn_Gold = Find ("AnchorCenter/BtnGold");

		m_icon_Daimond = Find<UISprite> ("AnchorCenter/BG/Diamond");
		m_icon_Tili = Find<UISprite> ("AnchorCenter/BG/Tili");
		m_icon_Gold = Find<UISprite> ("AnchorCenter/BG/Gold");

		m_lb_Diamond = Find<UILabel> ("AnchorT/Top/LB-Diamond");
		m_lb_Gold = Find<UILabel> ("AnchorT/Top/LB-Coin");
		m_lb_Tili = Find<UILabel> ("AnchorT/Top/LB-Power");
		m_max_Tili = Find<UISprite> ("AnchorT/Top/Max");

		m_scroll_view = Find <UIScrollView>("AnchorCenter/SCV_Items");

		m_tips = Find ("AnchorCenter/LB_Tips");
		m_tips.SetActive (true);
		// Handlers are assigned with =, replacing any earlier ones. The three top add buttons
		// reuse the tab handlers, so they switch tabs.
		Register ("AnchorTopLeft/TopLeft/Btn_Back").onClick = OnClickClose;

		Register ("AnchorCenter/BtnDiamond").onClick = OnClickDiamond;
		Register ("AnchorCenter/BtnTili").onClick = OnClickTili;
		Register ("AnchorCenter/BtnGold").onClick = OnClickGold;
		Register ("AnchorT/Top/BTN-AddDiamond").onClick = OnClickDiamond;
		Register ("AnchorT/Top/BTN-AddCoin").onClick = OnClickGold;
		Register ("AnchorT/Top/BTN-AddPower").onClick = OnClickTili;
	
	}

	protected override void OnActive(bool active)
	{
		if (active) {
			Init ();
			InitTopWindow ();
		}
	}

	private void OnClickDiamond(UnityEngine.GameObject go)
	{
		// Clicking the tab that is already selected does not rebuild the items.
		if (m_type != 3) {
			m_type = 3;
			RemoveAll ();
			Init ();
		}
	}

	private void OnClickTili(UnityEngine.GameObject go)
	{
		if (m_type != 1) {
			m_type = 1;
			RemoveAll ();
			Init ();
		}
	}

	private void OnClickGold(UnityEngine.GameObject go)
	{
		if (m_type != 2) {
			m_type = 2;
			RemoveAll ();
			Init ();
		}
	}

	public void SwitchToDiamond()
	{
		if (m_type != 3) {
			m_type = 3;
			RemoveAll ();
			Init ();
		}
	}

	public void RefreshDiamond()
	{
		// Unlike SwitchToDiamond, this always rebuilds, even when the Diamond tab is already
		// shown.
		m_type = 3;
		RemoveAll ();
		Init ();
	}

	public void RefreshTili()
	{
		m_type = 1;
		RemoveAll ();
		Init ();
	}

	private void OnClickClose(UnityEngine.GameObject go)
	{
		SoundManager.PlayBtnClickSnd ();
		RemoveAll ();
		SingletonWindow<PurchaseWindow>.Instance.Close ();
		if (SingletonWindow<CityWindow>.Instance != null) {
			Module<CityManager> .Instance.city.Resume ();
		}
	}

	public void RemoveAll()
	{
		// Destroys each PurchaseItem, then empties the list so the next Init starts from none.
		if (m_achievements.Count > 0) {
			for (int i = 0; i < m_achievements.Count; ++i) {
				m_achievements [i].Destroy ();
			}
			m_achievements.Clear ();
		}
	}

	public void Init()
	{
		// The scroll view is reset and moved to a fixed position, and items are built in the
		// callback passed to LoadUI.
		RefreshButton ();
		m_scroll_view.ResetPosition ();
		m_scroll_view.transform.localPosition = new Vector3 (-14,130,0);
		Singleton<AssetMgr>.Instance.LoadUI("ui_mainscene_purchase_item", (GameObject prefab) => 
			{
			InitShop(prefab);
			return;
		}
		, false);
	}

	private void InitShop(GameObject itemPrefab)
	{

		// Item i sits at x = -390 + 260 * i, y = -149, so the third item (i = 2) is at x = 130.
		Vector2 first = new Vector2 (-390, -149);
		Vector2 interval = new Vector2 (260, 0);
		if (m_type == (int)WindowType.Tili) {
			// Fills slots 0 to Count - 2 with all but the last shop entry, then slot Count - 1
			// with the first purchase entry. With 3 shop entries, slots 0 and 1 are shop items and
			// slot 2 is purchase entry 0. bigTiliItems needs at least one entry.
			List<ConfigItemShopData> smallTilItems = ConfigItemShopDataMgr.GetShopDataByType (purchaseType [m_type]);
			for (int i = 0; i < smallTilItems.Count - 1; ++i) {
				GameObject item = Utils.Instantiate (itemPrefab, m_scroll_view.transform);
				item.transform.localPosition = new Vector3 (first.x + interval.x * i, first.y, 0);
				PurchaseItem achievement = new PurchaseItem (item, smallTilItems [i]);
				m_achievements.Add (achievement);
			}
			List<ConfigPurchaseData> bigTiliItems = ConfigPurchaseDataMgr.GetPurchaseDataByType (purchaseType [m_type]);
			GameObject item2 = Utils.Instantiate (itemPrefab, m_scroll_view.transform);
			item2.transform.localPosition = new Vector3 (first.x + interval.x * (smallTilItems.Count - 1), first.y, 0);
			PurchaseItem achievement2 = new PurchaseItem (item2, bigTiliItems [0]);
			m_achievements.Add (achievement2);
		} else if (m_type == (int)WindowType.Gold) {
			List<ConfigItemShopData> goldItems = ConfigItemShopDataMgr.GetShopDataByType (purchaseType [m_type]);
			for (int i = 0; i < goldItems.Count; ++i) {
				GameObject item = Utils.Instantiate (itemPrefab, m_scroll_view.transform);
				item.transform.localPosition = new Vector3 (first.x + interval.x * i, first.y, 0);
				PurchaseItem achievement = new PurchaseItem (item, goldItems [i]);
				m_achievements.Add (achievement);
			}
		} else if (m_type == (int)WindowType.Diamond) {
			List<ConfigPurchaseData> diamondItems = ConfigPurchaseDataMgr.GetPurchaseDataByType (purchaseType [m_type]);
			for (int i = 0; i < diamondItems.Count; ++i) {
				GameObject item = Utils.Instantiate (itemPrefab, m_scroll_view.transform);
				item.transform.localPosition = new Vector3 (first.x + interval.x * i, first.y, 0);
				PurchaseItem achievement = new PurchaseItem (item, diamondItems [i]);
				m_achievements.Add (achievement);
			}
		}


	}
	private void InitTopWindow()
	{
		// Unlike RefreshTopWindow, this writes the vigor label even while the Max sprite hides it.
		m_lb_Diamond.text = Singleton<User> .Instance.diamond.ToString();
		m_lb_Gold.text = Singleton<User> .Instance.gold.ToString();
		m_lb_Tili.text = Singleton<User> .Instance.vigor.ToString();
		int time = Singleton<User> .Instance.infiniteVigorLeftTime;
		// While infiniteVigorLeftTime is positive, the Max sprite replaces the vigor label.
		if (time > 0) {
			m_max_Tili.gameObject.SetActive (true);
			m_lb_Tili.gameObject.SetActive (false);
		} else {
			m_max_Tili.gameObject.SetActive (false);
			m_lb_Tili.gameObject.SetActive (true);
		}
	}
	public void RefreshTopWindow()
	{
		m_lb_Diamond.text = Singleton<User> .Instance.diamond.ToString();
		m_lb_Gold.text = Singleton<User> .Instance.gold.ToString();
		if (Singleton<User>.Instance.infiniteVigorLeftTime > 0) {
			m_max_Tili.gameObject.SetActive (true);
			m_lb_Tili.gameObject.SetActive (false);
		} else {
			m_lb_Tili.text = Singleton<User> .Instance.vigor.ToString();
			m_max_Tili.gameObject.SetActive (false);
			m_lb_Tili.gameObject.SetActive (true);
		}
	}
	private void RefreshButton()
	{
		// Every tab button drops to alpha 0.01 and every icon to 0.5; the switch then raises only
		// the selected pair to 1.
		m_btn_Diamond.GetComponent<UISprite>().alpha = 0.01f;
		m_btn_Tili.GetComponent<UISprite>().alpha = 0.01f;
		m_btn_Gold.GetComponent<UISprite>().alpha = 0.01f;

		m_icon_Daimond.alpha = 0.5f;
		m_icon_Tili.alpha = 0.5f;
		m_icon_Gold.alpha = 0.5f;
		switch(m_type)
		{
		case (int)WindowType.Tili:
			m_btn_Tili.GetComponent<UISprite>().alpha = 1f;
			m_icon_Tili.alpha = 1f;
			break;
		case (int)WindowType.Gold:
			m_btn_Gold.GetComponent<UISprite>().alpha = 1f;
			m_icon_Gold.alpha = 1f;
			break;
		case (int)WindowType.Diamond:
			m_btn_Diamond.GetComponent<UISprite>().alpha = 1f;
			m_icon_Daimond.alpha = 1f;
			break;
		}
	}
}
