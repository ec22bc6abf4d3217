/*
 * Drives a boss that hovers a set distance ahead of the camera target, works through a queue of
 * attacks and then leaves. Update runs a state machine: Appear1, Appear2, Attack, then None until
 * a scheduled callback moves it to Disappear, and finally End. Animator state and normalizedTime
 * decide each step. The difficulty setter must be assigned to fill the attack queue.
 * BossStrongEvent shares state both ways: its flyToDestination flag ends Appear1, and it receives
 * each attack's AttackParams before the fire animation starts, so its fire event spawns the
 * matching bullet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossStrong : MonoBehaviour
{
	/// <summary>
	/// One queued attack: after the boss has idled for delay seconds in Attack, track picks the
	/// fire animation, effect picks a glow, and bullet is read later by BossStrongEvent when the
	/// cannon fires.
	/// </summary>
	[Serializable]
	public sealed class AttackParams
	{
		/// <summary>
		/// Track1 to Track5 map to AnimDef.Fires by value minus one (Track1 is index 0). Random
		/// draws from m_fireAnimSeq and Player aims from the player's track. None starts no
		/// animation but still uses its delay and effect.
		/// </summary>
		public enum Track
		{
			None,
			Track1,
			Track2,
			Track3,
			Track4,
			Track5,
			Random,
			Player
		}

		/// <summary>
		/// BossStrongEvent maps None, like Red, to StrongBullet02.
		/// </summary>
		public enum Bullet
		{
			None,
			Red,
			Yellow,
			Random
		}

		public enum Effect
		{
			None,
			State1,
			State2,
			State3
		}

		public float delay;
		public Track track = Track.None;
		public Bullet bullet = Bullet.None;
		public Effect effect = Effect.None;
	}

	private class AnimDef
	{
		public const string Idle = "game_idle";
		public const string Fly = "game_fly";
		public const string Leave = "game_leave";
		public const string Fire1 = "game_paokong01";
		public const string Fire2 = "game_paokong02";
		public const string Fire3 = "game_paokong03";
		public const string Fire4 = "game_paokong04";
		public const string Fire5 = "game_paokong05";

		/// <summary>
		/// The order is relied on by both the Track cast and TrackToFireAnim's clamp to indices 0
		/// to 4.
		/// </summary>
		public static string[] Fires = {
			Fire1,
			Fire2,
			Fire3,
			Fire4,
			Fire5
		};
	}

	private enum ActionTypes
	{
		None,
		Appear1,
		Appear2,
		Attack,
		Disappear,
		End
	}

	/// <summary>
	/// The boss's z offset ahead of the camera target. It starts at the maximum and shrinks to the
	/// minimum during Appear2.
	/// </summary>
	const float AirSpacingMax = 100f;
	const float AirSpacingMin = 50f;
	const float DelayTimeMax = 2f;

	public Transform cachedTr;
	public Transform cachedTrChild;
	public float duration;
	public AttackParams[] attackParams;
	public AttackParams[] attackParams2;

	Animator m_animator;
	BossStrongEvent m_event;
	ActionTypes m_action;
	float m_airSpacing;
	float m_delaySeconds;
	float m_elapsedSeconds;
	Transform m_effTrans;
	Queue<AttackParams> m_attackParams = new Queue<AttackParams>();
	int m_difficulty;
	Utils.RndSequences<string> m_fireAnimSeq = new Utils.RndSequences<string>(AnimDef.Fires);

	/// <summary>
	/// Setting appends rather than replaces: 0 enqueues attackParams and any other value enqueues
	/// attackParams2. If it is never set, the queue is empty and Attack goes straight to the exit
	/// branch.
	/// </summary>
	public int difficulty {
		get {
			return m_difficulty;
		}

		set {
			m_difficulty = value;
			AttackParams[] param = null;
			switch (m_difficulty) {
			case 0:
				param = attackParams;
				break;

			default:
				param = attackParams2;
				break;
			}
			for (int i = 0; i < param.Length; ++i) {
				m_attackParams.Enqueue(param[i]);
			}
		}
	}

	public bool isDisappear {
		get {
			return m_action == ActionTypes.Disappear;
		}
	}

	public bool isEnd {
		get {
			return m_action == ActionTypes.End;
		}
	}

	/// <summary>
	/// Starts in Appear1 at full spacing. All four effects are parented to the bone found here, and
	/// only the first three are passed to PlayEffect.
	/// </summary>
	void Awake()
	{
		m_animator = GetComponentInChildren<Animator>();
		m_event = GetComponentInChildren<BossStrongEvent>();
		m_action = ActionTypes.Appear1;
		m_airSpacing = AirSpacingMax;

		m_effTrans = Utils.Find(cachedTrChild, "Bone101");
		Singleton<AssetMgr>.Instance.LoadEffect("Role_strong_effect001", delegate(GameObject prefab) {
			var eff = Utils.Instantiate(prefab, m_effTrans);
			Utils.PlayEffect(eff, false);
		}, false);
		Singleton<AssetMgr>.Instance.LoadEffect("Role_strong_effect002", delegate(GameObject prefab) {
			var eff = Utils.Instantiate(prefab, m_effTrans);
			Utils.PlayEffect(eff, false);
		}, false);
		Singleton<AssetMgr>.Instance.LoadEffect("Role_strong_effect003", delegate(GameObject prefab) {
			var eff = Utils.Instantiate(prefab, m_effTrans);
			Utils.PlayEffect(eff, false);
		}, false);
		Singleton<AssetMgr>.Instance.LoadEffect("Role_strong_effect004", delegate(GameObject prefab) {
			Utils.Instantiate(prefab, m_effTrans);
		}, false);
	}

	void Start()
	{
	}

	void Update()
	{
		var stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

		// Repositioned every frame, even before a player exists, so the boss keeps a fixed height
		// and lead over the camera target.
		cachedTr.position = new Vector3(0f, 13f, CameraController.Instance.TargetPos.z + m_airSpacing);
		if (cachedTrChild != null)
			cachedTrChild.localPosition = Utils.Vibrate(Vector3.zero, new Vector3(0.1f, 0.1f, 0f), 1f);

		if (Player.Instance == null)
			return;

		// Appear1 keeps forcing the Fly clip and advances only once BossStrongEvent reports
		// flyToDestination.
		if (m_action == ActionTypes.Appear1) {
			if (!stateInfo.IsName(AnimDef.Fly))
				m_animator.CrossFade(AnimDef.Fly, 0f);
			else if (m_event.flyToDestination)
				m_action = ActionTypes.Appear2;
		} else if (m_action == ActionTypes.Appear2) {
			// Closes at 30 units per second, so going from 100 to 50 takes about 1.67 s. Both the
			// clip end and the minimum spacing are needed to start attacking.
			m_airSpacing -= Time.deltaTime * 30f;
			m_airSpacing = Mathf.Max(m_airSpacing, AirSpacingMin);
			if (stateInfo.normalizedTime >= 1f && m_airSpacing <= AirSpacingMin) {
				SoundManager.PlayVoice("big_kaizhan");
				m_action = ActionTypes.Attack;
			}
		} else if (m_action == ActionTypes.Attack) {
			// Attacks advance only while idle or once the current fire clip has finished. A
			// finished clip is cross-faded back to Idle first.
			if (stateInfo.IsName(AnimDef.Idle) || stateInfo.normalizedTime >= 1f) {
				if (!stateInfo.IsName(AnimDef.Idle))
					m_animator.CrossFade(AnimDef.Idle, 0f);
				
				if (m_attackParams.Count > 0) {
					// While the player is dead the delay does not accumulate, so the queue is
					// frozen.
					if (Player.Instance.isDead)
						return;
					
					var ap = m_attackParams.Peek();
					m_delaySeconds += Time.deltaTime;
					// Clamped so the >= test meets delay exactly. A delay of 1.5 at 60 fps fires
					// after about 90 frames, and a delay of 0 fires on the first idle frame.
					m_delaySeconds = Math.Min(m_delaySeconds, ap.delay);
					if (m_delaySeconds >= ap.delay) {
						Logger.Debug("Attack {0}: track = {1}, bullet = {2}", attackParams.Length - m_attackParams.Count, ap.track, ap.bullet);

						switch (ap.track) {
						case AttackParams.Track.Track1:
						case AttackParams.Track.Track2:
						case AttackParams.Track.Track3:
						case AttackParams.Track.Track4:
						case AttackParams.Track.Track5:
							// Set before the cross-fade so fire events during the clip use this
							// attack's bullet.
							m_event.ap = ap;
							m_animator.CrossFade(AnimDef.Fires[(int)ap.track - 1], 0f);
							break;

						case AttackParams.Track.Random:
							m_event.ap = ap;
							m_animator.CrossFade(m_fireAnimSeq.Gen(), 0f);
							break;

						case AttackParams.Track.Player:
							m_event.ap = ap;
							m_animator.CrossFade(TrackToFireAnim(), 0f);
							break;
						
						default:
							// No fire clip starts, and clearing ap makes any later fire event show
							// only the muzzle effect.
							m_event.ap = null;
							break;
						}

						switch (ap.effect) {
						case AttackParams.Effect.State1:
							Utils.PlayEffect(m_effTrans, "Role_strong_effect001", true);
							break;
						
						case AttackParams.Effect.State2:
							Utils.PlayEffect(m_effTrans, "Role_strong_effect002", true);
							break;
						
						case AttackParams.Effect.State3:
							Utils.PlayEffect(m_effTrans, "Role_strong_effect003", true);
							break;
						}

						m_attackParams.Dequeue();
						// Reset after dequeuing so the next attack waits its own full delay.
						m_delaySeconds = 0f;
					}
				} else {
					// The state leaves Attack here, so only one delayed callback is registered;
					// it fires two seconds later.
					m_action = ActionTypes.None;
					Scheduler.RegisterEvent(2000, () => {
						Singleton<User>.Instance.AddKupaoResultKillBosses(1, 1);
						SoundManager.PlayVoice("big_taopao");
						m_action = ActionTypes.Disappear;
					});
				}
			}
		} else if (m_action == ActionTypes.Disappear) {
			// Leave plays to its end before End is reached, which isEnd reports.
			if (!stateInfo.IsName(AnimDef.Leave))
				m_animator.CrossFade(AnimDef.Leave, 0f);
			else if (stateInfo.normalizedTime >= 1f) {
				m_action = ActionTypes.End;
			}
		} else if (m_action == ActionTypes.End) {
		}
	}

	string TrackToFireAnim()
	{
		// Offsets by 2 and clamps to 0..4: targetTrack -2 gives Fires[0], 0 gives Fires[2], 2
		// gives Fires[4], and 5 also gives Fires[4].
		int i = Player.Instance.targetTrack + 2;
		i = Mathf.Min(Mathf.Max(i, 0), AnimDef.Fires.Length - 1);
		return AnimDef.Fires[i];
	}
}
