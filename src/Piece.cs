/*
 * Manages one track segment placed along z, positioned through its start and end marker transforms
 * and reporting the player's entry into a head segment and arrival at a tail segment to its owning
 * PieceController. Awake caches the root transform and flags the child Items that ship inside the
 * prefab. OnSpawn re-initialises those items and, on a head segment of a portal-bearing
 * controller, loads a portal effect that OnDespawn destroys, so a pooled segment starts clean when
 * reused. GetMapObject builds a separate root of scheme-driven Items and tracks their pending
 * asynchronous creation in asyncRef.
 */
using UnityEngine;
using System.Collections.Generic;

public class Piece : MonoBehaviour {
	
	public const string PortalName = "Boss_Portal";
	
	public enum Types
	{
		None	= 0,
		Head	= 1,
		Middle	= 2,
		Tail	= 3,
	}
	
	/// <summary>
	/// Groups the Items created for one scheme under a fresh root; asyncRef counts creations still
	/// pending, and asyncDone reports when it is back to zero.
	/// </summary>
	public class MapObjectParms
	{
		public MapObjectParms(string name)
		{
			root = new GameObject(name);
		}
		
		public bool asyncDone
		{
			get { return asyncRef == 0; }
		}
		
		public void Destroy()
		{
			if (root != null)
			{
				GameObject.Destroy(root);
				root = null;
			}
		}
		
		public int asyncRef = 0;
		public GameObject root = null;
	}
	
	public Transform cachedTr = null;
	public Transform startTr = null;
	public Transform endTr = null;
	
	public ConfigPieceData data
	{
		get { return m_data; }
		set { m_data = value; }
	}
	
	public PieceController owner
	{
		get { return m_owner; }
		set { m_owner = value; }
	}
	
	public Piece.Types type
	{
		get { return m_type; }
		set { m_type = value; }
	}
	
	/// <summary>
	/// Moves the whole segment so the start marker lands on the value while keeping the
	/// root-to-marker offset: root at z 0 and marker at z -5, setting z 100 gives offset 5, so the
	/// root goes to 105 and the marker, which moves with it, to 100.
	/// </summary>
	public Vector3 startPos
	{
		get { return startTr.position; }
		set 
		{
			Vector3 moveAmount = cachedTr.position - startTr.position;
			cachedTr.position = value + moveAmount;
		}
	}

	public Vector3 endPos
	{
		get { return endTr.position; }
		set 
		{
			Vector3 moveAmount = cachedTr.position - endTr.position;
			cachedTr.position = value + moveAmount;
		}
	}
	
	/// <summary>
	/// True once the player is more than 10 units past the end marker on z: with endPos.z 50, a
	/// player at 61 gives true and one at 60 gives false.
	/// </summary>
	public bool isFaraway
	{
		get 
		{
			Vector3 playerPos = Player.Instance.cachedTr.position;
			return playerPos.z > endPos.z + 10.0f;
		}
	}
	
	public bool showPortal
	{
		get { return m_showPortal; }
		set { m_showPortal = value; }
	}
	
	private ConfigPieceData m_data = null;
	private PieceController m_owner = null;
	private Piece.Types		m_type = Piece.Types.None;
	
	private Item[] m_items = null;
	
	private GameObject m_portalObject = null;
	private bool m_showPortal = false;
	
	// Use this for initialization
	void Awake()
	{
		if (cachedTr == null)
		{
			cachedTr = transform;
		}
		
		// Without the includeInactive argument, only active child Items are collected and flagged.
		m_items = GetComponentsInChildren< Item >();
		for (int i = 0; i < m_items.Length; ++i)
		{
			m_items[i].isIntegrated = true;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		//! nothing to do
	}
	
	void OnTriggerEnter(Collider other)
	{
        // Ignores contacts during a HUD transition or with no player, then accepts only the
        // player's child transform as the colliding object.
        if (SingletonWindow< HUDWindow >.Instance.isTransition || Player.Instance == null) return;
		
		if (other.transform != Player.Instance.cachedTrChild) return;
		
		if (m_owner == null) return;
		
		// Only head and tail segments notify the owner; middle segments ignore the trigger.
		if (m_type == Types.Head)
		{
			m_owner.OnPieceEnter(this);
		}
		else if (m_type == Types.Tail)
		{
			m_owner.OnPieceLeave(this);
		}
		else if (m_type == Types.Middle)
		{
			//! do nothing
		}
	}
	
	public MapObjectParms GetMapObject(int schemeIdx)
	{
		if (m_data.scheme.Length <= 0) return null;
		
		// Task mode picks a random scheme; otherwise the caller's counter wraps modulo the scheme
		// count, so with 3 schemes a counter of 4 selects index 1.
		if (Module< KupaoModeMgr >.Instance.taskMode)
		{
			schemeIdx = Utils.Rnd(0, m_data.scheme.Length);
		}
		else
		{
			schemeIdx %= m_data.scheme.Length;
		}
		
		List< ConfigMapObjectData > mapObjectDatas = null;
		if (Module< KupaoModeMgr >.Instance.taskMode)
		{
			mapObjectDatas = ConfigMapObjectDungeonDataMgr.GetMapObjectDataList(m_data.group, m_data.scheme[schemeIdx]);
		}
		else
		{
			mapObjectDatas = ConfigMapObjectDataMgr.GetMapObjectDataList(m_data.group, m_data.scheme[schemeIdx]);
		}
		// Returns null when the chosen group and scheme give no map object data, so no empty root
		// is created.
		if (mapObjectDatas.Count <= 0) return null;
		
		string name = string.Format("{0} - [{1}, {2}]", this.gameObject.name, m_data.group, m_data.scheme[schemeIdx]);
		Logger.Debug("GetMapObject name is '{0}'", name);
		MapObjectParms parms = new MapObjectParms(name);
		parms.root.transform.parent = LayerDefine.Instance.Items;
		// Takes x and y from the segment root and adds the start marker's local z to the root's z.
		parms.root.transform.position = new Vector3(cachedTr.position.x, cachedTr.position.y, cachedTr.position.z + startTr.localPosition.z);
		parms.root.transform.rotation = cachedTr.rotation;
		parms.root.transform.localScale = Vector3.one;
		
		// Each map object entry is tested against the player's total distance, and inactive
		// entries are skipped.
		float distance = Singleton< User >.Instance.GetTotalDistance();
		
		for (int i = 0; i < mapObjectDatas.Count; ++i)
		{
			if (!mapObjectDatas[i].IsActive(distance)) continue;
			
			// The counter rises only when Create accepts the request, and the completion delegate
			// lowers it again, so asyncDone turns true once every accepted item has arrived.
			if (Item.Create(mapObjectDatas[i], parms.root.transform, delegate(Item item){
				--parms.asyncRef;
			}))
			{
				++parms.asyncRef;
			}
		}
		
		return parms;
	}
	
	public void OnSpawn()
	{
		for (int i = 0; i < m_items.Length; ++i)
		{
			m_items[i].Init();
		}
		
		// The portal belongs only to the head segment of a controller whose hasPortal is set; the
		// effect loads asynchronously while showPortal is raised at once, for OnPieceEnter to
		// consume.
		if (m_owner != null && m_owner.hasPortal && m_type == Types.Head)
		{
			Singleton< AssetMgr >.Instance.LoadEffect("Scene_BOSSdoor_effect001", delegate(GameObject prefab){
				m_portalObject = Utils.Instantiate(prefab, LayerDefine.Instance.Effects);
				m_portalObject.name = PortalName;
				m_portalObject.transform.position = GetComponent< BoxCollider >().transform.position;
			});
			m_showPortal = true;
		}
	}
	
	/// <summary>
	/// Destroys the portal and lowers the flag so a segment returned to the pool does not carry
	/// them into its next use.
	/// </summary>
	public void OnDespawn()
	{
		if (m_portalObject != null)
		{
			GameObject.Destroy(m_portalObject);
			m_portalObject = null;
		}
		
		m_showPortal = false;
	}
}
