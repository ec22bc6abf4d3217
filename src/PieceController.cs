/*
 * Builds and streams one scene's track: an optional head segment, then middle segments cycled from
 * the scene config, then a tail once the configured distance is covered, each loaded
 * asynchronously and chained so every segment starts where the previous one ends. Three counters
 * record loads still in flight, so isEmpty, isEnd and pieceEnd account for work not yet spawned.
 * Update returns segments and map object items the player has passed to the pools, generating a
 * replacement middle segment until the distance is reached. Init must run before Create, since
 * both read m_data; Clear releases everything and Show sets the visibility that newly spawned
 * segments copy. Trigger callbacks from Piece start the scene's effects and music.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PieceController : MonoBehaviour {
	
	private const string SCENE_EGYPT 	= "Egypt";
	private const string SCENE_GLACIER	= "Glacier";
	private const string SCENE_VENICE	= "Venice";
	private const string SCENE_GORGE	= "Gorge";
	private const string SCENE_SEA1		= "Sea1";
	private const string SCENE_SEA2		= "Sea2";
	private const string SCENE_SEA3		= "Sea3";
	private const string SCENE_SEA4		= "Sea4";
	private const string SCENE_GUIDE	= "Guide";
	
	public int id = 0;
	public int sortId = 0;
	
	public delegate bool CheckAddMapObjects();
	
	public SceneController owner
	{
		get { return m_owner; }
		set { m_owner = value; }
	}
	
	public ConfigSceneData data
	{
		get { return m_data; }
	}
	
	public bool isRunMode
	{
		get { return m_data.play_mode == 1; }
	}
	
	public bool hasPortal
	{
		get { return m_data.flags == 1; }
	}
	
	public Vector3 startPos
	{
		get { return m_startPos; }
		set { m_startPos = value; }
	}
	
	public Vector3 endPos
	{
		get { return m_endPos; }
	}
	
	public Piece headPiece
	{
		get { return m_headPiece; }
	}
	
	public Piece tailPiece
	{
		get { return m_tailPiece; }
	}
	
	public bool isEmpty
	{
		// True only when no load is pending and no head, middle or tail segment remains spawned.
		get { return m_headAsyncRef == 0 && m_tailAsyncRef == 0 && m_pieceAsyncRef == 0 && m_headPiece == null && m_tailPiece == null && m_pieces.Count <= 0; }
	}
	
	public bool isEnd
	{
		get { return pieceEnd && m_tailAsyncRef == 0; }
	}
	
	/// <summary>
	/// A negative configured distance never ends the track; otherwise a pending middle load holds
	/// it open, no middle segments counts as ended, and else the span from m_startPos to the last
	/// middle end must exceed the distance: start z 0, distance 200 and last end z 210 give true.
	/// </summary>
	private bool pieceEnd
	{
		get
		{
			if (m_data.distance < 0) return false;
			if (m_pieceAsyncRef != 0) return false;
			
			if (m_pieces.Count <= 0) return true;
			
			return m_pieces[m_pieces.Count - 1].endPos.z - m_startPos.z > m_data.distance;
		}
	}

	/// <summary>
	/// Reads the active state of the first middle segment, which Show and the spawn code keep
	/// matching the others; false when none exist.
	/// </summary>
	public bool isShow
	{
		get
		{
			if (m_pieces.Count <= 0) return false;
			return m_pieces[0].gameObject.activeSelf;
		}
	} 
	
	public CheckAddMapObjects checkAddMapObjects
	{
		set { m_checkAddMapObjects = value; }
	}
	
	private SceneController m_owner = null;
	
	private List<Piece> m_pieces	= new List<Piece>();
	private ConfigSceneData m_data 	= null;
	
	private int m_pieceNextIdx = 0;
	private int m_headAsyncRef = 0;			//! async counter for head piece
	private int m_tailAsyncRef = 0;			//! async counter for tail piece
	private int m_pieceAsyncRef = 0;		//! async counter for piece
	private int m_pieceNum = 0;
	
	private Piece m_headPiece = null;
	private Piece m_tailPiece = null;
	
	private Vector3 m_startPos = Vector3.zero;
	private Vector3 m_endPos = Vector3.zero;
	
	private GameObject m_weatherObject = null;
	
	private bool m_show = true;
	
	private List< Piece.MapObjectParms > m_mapObjects = new List<Piece.MapObjectParms>();
	/// <summary>
	/// Per segment name, a counter that AddMapObject increments through the object held in the
	/// dictionary without writing it back.
	/// </summary>
	private Dictionary< string, Utils.ValueType< int > > m_schemes = new Dictionary<string, Utils.ValueType<int>>();
	
	/// <summary>
	/// The default delegate allows map objects for every segment until a caller assigns another
	/// check.
	/// </summary>
	private CheckAddMapObjects m_checkAddMapObjects = delegate() { return true; };
	
	public void Init(bool checkNewId = true)
	{
		// In task mode the configured id is replaced by the dungeon scene for the owner's type,
		// unless the caller passes false.
		if (checkNewId && Module< KupaoModeMgr >.Instance.taskMode)
		{
			id = Singleton< User >.Instance.dungeonData.GetSceneByType(m_owner.type);
		}
		
		m_data = ConfigSceneDataMgr.Get(id);
		
		// A head or tail id of 0 means none; the models are requested with empty callbacks so
		// later GenHead, GenNext and GenTail loads find them ready.
		if (m_data.head != 0)
		{
			Singleton< AssetMgr >.Instance.LoadMap(ConfigPieceDataMgr.Get(m_data.head).model, delegate(GameObject GameObject) {}, true);
		}
		if (m_data.tail != 0)
		{
			Singleton< AssetMgr >.Instance.LoadMap(ConfigPieceDataMgr.Get(m_data.tail).model, delegate(GameObject GameObject) {}, true);
		}
		for (int i = 0; i < m_data.middle.Length; ++i)
		{
			Singleton< AssetMgr >.Instance.LoadMap(ConfigPieceDataMgr.Get(m_data.middle[i]).model, delegate(GameObject GameObject) {}, true);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		//! nothing to do
	}
	
	void Update()
	{
		if (Player.Instance == null) return;
		
		// Head, front middle and tail are each checked once per frame, so at most one middle
		// segment is recycled per frame.
		if (m_headPiece != null && m_headPiece.isFaraway)
		{
			Remove(m_headPiece);
			m_headPiece = null;
		}
		
		if (m_pieces.Count > 0 && m_pieces[0].isFaraway)
		{
			Remove(m_pieces[0]);
			m_pieces.RemoveAt(0);
			
			// Replaces the recycled segment while the distance is not covered; when pieceEnd
			// becomes true no more middles come, and the tail comes from OnGen.
			if (!pieceEnd)
			{
				GenNext();
			}
		}
		
		if (m_tailPiece != null && m_tailPiece.isFaraway)
		{
			Remove(m_tailPiece);
			m_tailPiece = null;
		}

		// Remove map objects
		for (int i = m_mapObjects.Count - 1; i >= 0; --i)
		{
			Piece.MapObjectParms parms = m_mapObjects[i];
			// Groups still waiting on Item loads are left alone so their root is not destroyed
			// before the items attach to it.
			if (!parms.asyncDone) continue;
			
			// Includes inactive children so hidden items are also checked for distance.
			Item[] items = parms.root.GetComponentsInChildren< Item >(true);
			
			for (int j = 0; j < items.Length; ++j)
			{
				if (items[j].isFaraway)
				{
					Singleton< CachePools >.Instance.Free< Item >(items[j]);
				}
			}
			
			// The group's root is destroyed and dropped from the list only once it has no children
			// left.
			if (parms.root.transform.childCount <= 0)
			{
				parms.Destroy();
				m_mapObjects.RemoveAt(i);
			}
		}
	}
	
	private void GenHead()
	{
		if (m_data.head == 0) return;
		
		// Raised before the load so isEmpty and isEnd treat the head as present while it is still
		// loading.
		++m_headAsyncRef;
		
		ConfigPieceData cpd = ConfigPieceDataMgr.Get(m_data.head);
		Singleton<AssetMgr>.Instance.LoadMap(cpd.model, delegate(GameObject prefab){
			--m_headAsyncRef;
			
			m_headPiece = Singleton< CachePools >.Instance.Alloc< Piece >(prefab, LayerDefine.Instance.Environments);
			m_headPiece.gameObject.SetActive(m_show);
			
			m_headPiece.data = cpd;
			m_headPiece.startPos = m_startPos;
			m_headPiece.owner = this;
			m_headPiece.type = Piece.Types.Head;
			
			m_headPiece.OnSpawn();
			
			OnGen(m_headPiece);
		});
	}
	
	private void GenTail()
	{
		// The tail attaches to the last middle segment's end, so it is skipped when none exist.
		if (m_data.tail == 0 || m_pieces.Count <= 0) return;
		
		++m_tailAsyncRef;
		
		ConfigPieceData cpd = ConfigPieceDataMgr.Get(m_data.tail);
		Singleton<AssetMgr>.Instance.LoadMap(cpd.model, delegate(GameObject prefab){
			--m_tailAsyncRef;
			
			m_tailPiece = Singleton< CachePools >.Instance.Alloc< Piece >(prefab, LayerDefine.Instance.Environments);
			m_tailPiece.gameObject.SetActive(m_show);
			
			m_tailPiece.data = cpd;
			m_tailPiece.startPos = m_pieces[m_pieces.Count - 1].endPos;
			m_tailPiece.owner = this;
			m_tailPiece.type = Piece.Types.Tail;
			
			m_tailPiece.OnSpawn();
			
			// The controller's end position comes only from the tail, after it has been placed.
			m_endPos = m_tailPiece.endPos;
			
			OnGen(m_tailPiece);
		});
	}
	
	private void GenNext()
	{
		++m_pieceAsyncRef;

		// The index cycles through the configured middles: with 3 entries, successive calls use 0,
		// 1, 2, 0.
		int idx = m_pieceNextIdx++ % m_data.middle.Length;
		
		ConfigPieceData cpd = ConfigPieceDataMgr.Get(m_data.middle[idx]);
		Singleton<AssetMgr>.Instance.LoadMap(cpd.model, delegate(GameObject prefab){
			--m_pieceAsyncRef;
			
			Piece piece = Singleton< CachePools >.Instance.Alloc< Piece >(prefab, LayerDefine.Instance.Environments);
			piece.gameObject.SetActive(m_show);
			
			piece.data = cpd;
			piece.owner = this;
			piece.type = Piece.Types.Middle;
			
			// Attaches to the last middle segment if any, else to the head's end, else to the
			// controller's start.
			if (m_pieces.Count > 0)
			{
				Piece lastPiece = m_pieces[m_pieces.Count - 1];
				piece.startPos = lastPiece.endPos;
			}
			else if (m_headPiece != null)
			{
				piece.startPos = m_headPiece.endPos;
			}
			else
			{
				piece.startPos = m_startPos;
			}
			
			piece.OnSpawn();
			
			m_pieces.Add(piece);
			
			OnGen(piece);
		});
	}
	
	/// <summary>
	/// Drives the build chain: the head starts the first middle, each middle counts toward init_num
	/// and requests the next until it is reached, and then the tail follows if the distance is
	/// already covered. With init_num 3 the sequence is head, middle, middle, middle, then the tail
	/// or Update-driven replacements.
	/// </summary>
	private void OnGen(Piece piece)
	{
		//! add scheme for piece
		AddMapObject(piece);
		
		if (piece.type == Piece.Types.Head)
		{
			GenNext();
		}
		else if (piece.type == Piece.Types.Middle)
		{
			++m_pieceNum;
			
			if (m_pieceNum < m_data.init_num)
			{
				GenNext();
			}
			else if (pieceEnd)
			{
				GenTail();
			}
		}
		else if (piece.type == Piece.Types.Tail)
		{
			//! nothing to do
		}
	}
	
	private void AddMapObject(Piece piece)
	{
		if (!m_checkAddMapObjects()) return;
		
		Utils.ValueType<int> value;
		// A new name starts at 0 and is incremented before use, so the first scheme counter passed
		// is 1: with 2 schemes the first segment of a name uses index 1, the next index 0.
		if (!m_schemes.TryGetValue(piece.name, out value))
		{
			value = 0;
			m_schemes.Add(piece.name, value);
		}
		
		++value.Value;
		
		Piece.MapObjectParms parms = piece.GetMapObject(value);
		
		if (parms == null) return;
		
		// New map object roots copy the current visibility so they match the segments.
		parms.root.SetActive(m_show);
		m_mapObjects.Add(parms);
	}
	
	private void Remove(Piece piece)
	{
		if (piece == null) return;
		
		piece.OnDespawn();
		Singleton< CachePools >.Instance.Free< Piece >(piece);
		// Clearing the parameter does not touch the caller's field, so each caller nulls its own
		// reference.
		piece = null;
	}
	
	private void PlayTips()
	{
		if (string.IsNullOrEmpty(m_data.effect_tips)) return;
		
		SoundManager.PlayAudio("diqu");
		Singleton< AssetMgr >.Instance.LoadEffect(m_data.effect_tips, delegate(GameObject prefab){
			Utils.BindAutoFreePools( Singleton< CachePools >.Instance.Alloc(prefab, LayerDefine.Instance.Effects), 3.0f);
		});
	}
	
	private void PlayWeather()
	{
		if (string.IsNullOrEmpty(m_data.effect_weather)) return;
		
		// The weather effect is loaded once and kept; later entries only replay it.
		if (m_weatherObject == null)
		{
			Singleton< AssetMgr >.Instance.LoadEffect(m_data.effect_weather, delegate(GameObject prefab){
				m_weatherObject = Singleton< CachePools >.Instance.Alloc(prefab, LayerDefine.Instance.Effects2);
				m_weatherObject.transform.localPosition = Vector3.zero;
				
				Utils.PlayEffect(m_weatherObject, true);
			});
		}
		else
		{
			Utils.PlayEffect(m_weatherObject, true);
		}
	}
	
	public void OnPieceEnter(Piece piece)
	{
		Logger.Debug("OnPieceEnter {0}", piece.name + ", gameObject name:" + this.name);
		// Switches on this controller's GameObject name, not the segment's; sea scenes and the
		// guide only change music, and unknown names do nothing here.
		switch (this.name)
		{
		case SCENE_EGYPT:
			{
				PlayTips();
				PlayWeather();
				
				SoundManager.PlayEgpytMusic();
			}
			break;
		case SCENE_GLACIER:
            {
				PlayTips();
				PlayWeather();
				
                SoundManager.PlayGlacierMusic();
            }
            break;
		case SCENE_VENICE:
			{
				PlayTips();
				PlayWeather();
				
				SoundManager.PlayVeniceMusic();
			}
			break;
		case SCENE_GORGE:
			{
				PlayTips();
				PlayWeather();
				
				SoundManager.PlayGorgeMusic();
			}
			break;
		case SCENE_SEA1:
		case SCENE_SEA2:
		case SCENE_SEA3:
		case SCENE_SEA4:
			{
				SoundManager.PlaySeaMusic();
			}
			break;
		case SCENE_GUIDE:
			{
				SoundManager.PlayGlacierMusic();
			}
			break;
		default:
			break;
		}
		
		// The portal is consumed once: the mode flag is raised and the segment's flag lowered so a
		// second entry does not raise it again.
		if (hasPortal && piece.showPortal)
		{
			Module< KupaoModeMgr >.Instance.KupaoMode.isTransmit = true;
			piece.showPortal = false;
		}
		
        if (Player.Instance != null)
        {
            Player.Instance.SetTransformAnimByScene(Singleton<SceneHelper>.Instance.type);
        }
	}
	
	public void OnPieceLeave(Piece piece)
	{
		Logger.Debug("OnPieceLeave {0}", piece.name);
		// Stops the weather effect when the player reaches the tail, without freeing it.
		if (m_weatherObject != null)
		{
			Utils.PlayEffect(m_weatherObject, false);
		}
	}
	
	public void Create()
	{
		// Resets the middle count that OnGen compares with init_num, then starts from the head if
		// one is configured, else from a middle segment.
		m_pieceNum = 0;
		if (m_data.head != 0)
		{
			GenHead();
		}
		else
		{
			GenNext();
		}
	}
	
	public void Clear()
	{
		if (m_headPiece != null)
		{
			Remove(m_headPiece);
			m_headPiece = null;
		}
		
		for (int i = 0; i < m_pieces.Count; ++i)
		{
			Remove(m_pieces[i]);
		}
		
		m_pieces.Clear();
		
		if (m_tailPiece != null)
		{
			Remove(m_tailPiece);
			m_tailPiece = null;
		}
		
		//! remove map objects
		for (int i = 0; i < m_mapObjects.Count; ++i)
		{
			Transform trans = m_mapObjects[i].root.transform;
			// Returns each child to the pool, last index first, before destroying the group's
			// root.
			for (int j = trans.childCount - 1; j >= 0; --j)
			{
				Singleton< CachePools >.Instance.Free(trans.GetChild(j).gameObject);
			}
			
			m_mapObjects[i].Destroy();
		}
		
		m_mapObjects.Clear();
		
		if (m_weatherObject != null)
		{
			Singleton< CachePools >.Instance.Free(m_weatherObject);
			m_weatherObject = null;
		}
	}
	
	public void Show(bool show = true)
	{
		gameObject.SetActive(show);
		
		if (m_headPiece != null)
		{
			m_headPiece.gameObject.SetActive(show);
		}
		
		for (int i = 0; i < m_pieces.Count; ++i)
		{
			m_pieces[i].gameObject.SetActive(show);
		}
		
		if (m_tailPiece != null)
		{
			m_tailPiece.gameObject.SetActive(show);
		}
		
		for (int i = 0; i < m_mapObjects.Count; ++i)
		{
			m_mapObjects[i].root.SetActive(show);
		}
		
		if (m_weatherObject != null)
		{
			// Hiding always stops the weather; showing replays it only when the player stands
			// inside one of this controller's segments.
			if (!show || (Player.Instance != null && IsIn(Player.Instance.cachedTr.position)))
			{
				Utils.PlayEffect(m_weatherObject, show);
			}
		}
		
		// Stored so segments and map object groups that finish loading later take the same
		// visibility.
		m_show = show;
	}
	
	/// <summary>
	/// A position is inside when its z lies in the half-open range from start to end of any spawned
	/// segment: with start 0 and end 50, z 50 is outside and falls to the next segment.
	/// </summary>
	public bool IsIn(Vector3 pos)
	{
		if (m_headPiece != null)
		{
			if (pos.z >= m_headPiece.startPos.z && pos.z < m_headPiece.endPos.z) return true;
		}
		
		for (int i = 0; i < m_pieces.Count; ++i)
		{
			if (pos.z >= m_pieces[i].startPos.z && pos.z < m_pieces[i].endPos.z) return true;
		}
		
		if (m_tailPiece != null)
		{
			if (pos.z >= m_tailPiece.startPos.z && pos.z < m_tailPiece.endPos.z) return true;
		}
		
		return false;
	}
}
