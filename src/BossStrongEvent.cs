/*
 * Holds the boss's cannon transforms and the attack that BossStrong last chose. OnEventFly3 sets
 * the flag BossStrong polls to leave Appear1. OnEventFire shows a muzzle effect at cannon id
 * (1-based) and, when an attack is set, spawns that attack's bullet item there.
 */
using UnityEngine;

public class BossStrongEvent : MonoBehaviour
{
	public Transform[] transCannons;
	bool m_flyToDestination;
	BossStrong.AttackParams m_ap;

	public bool flyToDestination {
		get {
			return m_flyToDestination;
		}
	}

	/// <summary>
	/// Write-only; a null value means fire events show only the muzzle effect.
	/// </summary>
	public BossStrong.AttackParams ap {
		set {
			m_ap = value;
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}

	void OnOpenCangmen()
	{
		SoundManager.PlayAudio("boss_cangmen");
	}

	void OnEventFly1()
	{
		// Both fly handlers pick the camera state from whether the player is flying and differ
		// only in the second argument.
		CameraController.Instance.ChangeState(Player.Instance.isFlying ? "BossAppear" : "R_BossAppear", true);
	}

	void OnEventFly2()
	{
		CameraController.Instance.ChangeState(Player.Instance.isFlying ? "BossAppear" : "R_BossAppear", false);
	}

	void OnEventFly3()
	{
		// Never cleared in this class, so it stays true once set.
		m_flyToDestination = true;
	}

	void OnEventFire(int id)
	{
		Logger.Debug("BossStrongEvent.OnEventFire id = {0}", id);

		// id is 1-based; an id past the last cannon is ignored.
		int i = id - 1;
		if (i >= transCannons.Length)
			return;
		var trans = transCannons[i];
		
		// Runs even without an attack. The pooled object is reset to the cannon's origin and
		// handed to BindAutoFreePools with 3 seconds.
		Singleton<AssetMgr>.Instance.LoadEffect("Scene_Gun_effect001", delegate(GameObject prefab) {
			var go = Singleton<CachePools>.Instance.Alloc(prefab, trans);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			Utils.BindAutoFreePools(go, 3f);
		}, false);
		
		if (m_ap == null)
			return;
		
		ItemDef.SubType sub;
		// Red gives StrongBullet02, Yellow gives StrongBullet01, Random picks either, and any
		// other value gives StrongBullet02.
		switch (m_ap.bullet) {
		case BossStrong.AttackParams.Bullet.Red:
			sub = ItemDef.SubType.StrongBullet02;
			break;
		
		case BossStrong.AttackParams.Bullet.Yellow:
			sub = ItemDef.SubType.StrongBullet01;
			break;
		
		case BossStrong.AttackParams.Bullet.Random:
			sub = Utils.RndBool() ? ItemDef.SubType.StrongBullet01 : ItemDef.SubType.StrongBullet02;
			break;
		
		default:
			sub = ItemDef.SubType.StrongBullet02;
			break;
		}
		
		Item.Create(ItemDef.MainType.Obstacle, sub, LayerDefine.Instance.Items, trans.position, Quaternion.Euler(-90f, 0f, 0f), Vector3.one, null);
		SoundManager.PlayDazhuangShootSnd();
	}
}
