/*
 * Runs the rainbow scene through its first piece controller: hidden at Start, its track is built
 * with a tips effect and music when shown, and cleared when hidden. A static Instance points at
 * the live controller. Each frame the tips effect is removed once the player touches the 3D world.
 */
using UnityEngine;

public class RainbowController : SceneController
{
	public static RainbowController Instance = null;
	
	private GameObject m_tips = null;
	
	public override Types type
	{
		get { return Types.Rainbow; }
	}
	
	protected override void Awake()
	{
		base.Awake();

		Instance = this;
	}
	
	void OnDestroy()
	{
		Instance = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		controllers[0].Show(false);
	}
	
	// Update is called once per frame
	void Update () {
		RemoveTips(true);
	}
	
	void OnBegin()
	{
		controllers[0].Create();
		
		Singleton< AssetMgr >.Instance.LoadEffect("UI_Rainbowfingers_effect001", delegate(GameObject prefab){
			m_tips = Utils.Instantiate(prefab, LayerDefine.Instance.Effects);
		});
		
		SoundManager.PlayRainbowMusic();
	}
	
	void OnEnd()
	{
		controllers[0].Clear();
		RemoveTips(false);
	}
	
	protected override void OnShow(bool show)
	{
		base.OnShow(show);
		
		if (show)
		{
			OnBegin();
		}
		else
		{
			OnEnd();
		}
	}
	
	private void RemoveTips(bool checkTouch)
	{
		if (m_tips == null) return;
		
		// Passing false removes the tips unconditionally, as OnEnd does; otherwise a touch must be
		// down and on the 3D world.
		if (!checkTouch || (Player.Instance.IsTouchDown() && Player.Instance.IsTouch3DWorld()))
		{
			GameObject.Destroy(m_tips);
			m_tips = null;
		}
	}
}
