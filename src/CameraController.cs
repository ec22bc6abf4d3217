/*
 * Moves a camera through four stacked layers. A root follows a target, a second root adds spring,
 * rotate, shake, approach or rotational jitter motion, a third root plays an animator clip for the
 * camera, and a separate story rig plays an animation under a named scene object. Callers hand a
 * config to one of four slots (0 root, 1 second root, 2 third root, 3 story). CanChangeState
 * filters each request by ID and priority, and the matching Init method either snaps to the new
 * pose or starts a blend that LateUpdate advances each frame. Named states can also be pushed and
 * popped; these requests are queued and replayed in order at the start of the next LateUpdate.
 * When a clip's first-frame pose is not cached yet, a coroutine plays the clip and samples its
 * first frame onto a hidden helper camera, caches the result and only then lets the camera blend
 * toward it. Start has to find the child transforms before any state change can work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// In CalculateThdRoot, LookTarget aims the camera at the rig's LookTarget child and
	/// FollowTarget aims it at followTarget, while NONE keeps the animated rotation. Story and
	/// sampling code treat both non-NONE values as aiming at the story look target.
	/// </summary>
	public enum CameraLookAtType
	{
		NONE,
		FollowTarget,
		LookTarget
	}

	/// <summary>
	/// Chosen per SecondRootConfig.specialBehaviour, and each value selects one branch of
	/// CalculateSecRoot.
	/// </summary>
	public enum CameraBehaviour
	{
		NONE,
		Spring,
		Rotate,
		Shake,
		Nearby,
		RotateShake
	}

	/// <summary>
	/// NONE makes LateUpdate do nothing. Story is set by ChangeStoryStateInternal and Dynamic by
	/// SetDynamicCommonVariables; only Dynamic updates the root and second root.
	/// </summary>
	public enum ConfigType
	{
		NONE = -1,
		Story,
		Dynamic
	}

	/// <summary>
	/// DEFAULT passed by a caller means "use the config's own mode"; DEFAULT and Immediately then
	/// snap. FixedLinear blends from a pose captured at the start, with t = elapsed / lerpTime.
	/// NonFixedlinear blends from the current pose each frame, so it eases out, and it ends early
	/// once within matchValue. Accumulate is accepted only for Nearby second-root configs and is
	/// logged as an error elsewhere.
	/// </summary>
	public enum TransitionMode
	{
		DEFAULT,
		Immediately,
		FixedLinear,
		NonFixedlinear,
		Accumulate
	}

	public enum EffectType
	{
		MotionBlur,
		ColorTransition
	}

	
	public class StateDef
	{
		public const string F_Left = "Left";

		public const string F_Right = "Right";

		public const string F_Jump = "Jump";

		public const string F_BigJump = "BigJump";

		public const string F_Normal = "Normal";

		public const string F_Born = "Born";

		public const string F_Freefly = "Freefly";

		public const string F_Story2Game = "Story2Game";

		public const string F_Dead = "Dead";

		public const string F_Propeller = "Propeller";

		public const string F_Appear = "Appear";

		public const string F_PlaneTransform = "Transform";

		public const string F_RobotTransform = "F_RobotTransform";

		public const string F_BossAppear = "BossAppear";

		public const string R_Left = "R_Left";

		public const string R_Right = "R_Right";

		public const string R_Jump = "R_Jump";

		public const string R_BigJump = "R_BigJump";

		public const string R_Normal = "R_Normal";

		public const string R_Born = "R_Born";

		public const string R_Freefly = "R_Freefly";

		public const string R_Story2Game = "R_Story2Game";

		public const string R_Dead = "R_Dead";

		public const string R_Propeller = "R_Propeller";

		public const string R_Appear = "R_Appear";

		public const string R_PlaneTransform = "R_PlaneTransform";

		public const string R_RunTransform = "R_RunTransform";

		public const string R_BossAppear = "R_BossAppear";
	}

	/// <summary>
	/// Base of the four slot configs. configID identifies a config in lookups and in the
	/// same-config check of CanChangeState, and priority decides whether a later request may
	/// replace it. transitionMode is used when the caller passes DEFAULT.
	/// </summary>
	[Serializable]
	public abstract class Config
	{
		public int configID;

		public int priority;

		public string configName;

		public CameraController.TransitionMode transitionMode;

		/// <summary>
		/// Resets runtime progress flags; it is called each time the config becomes current, so a
		/// reused config object restarts its behaviour.
		/// </summary>
		public abstract void InitAllFlags();
	}

	/// <summary>
	/// Drives the root layer. positionOffset is added to the follow point, and rotationOffset is
	/// either the absolute rotation or a rotation applied after facing the target, depending on
	/// lookAt.
	/// </summary>
	[Serializable]
	public class RootConfig : CameraController.Config
	{
		public bool lookAt;

		/// <summary>
		/// Each axis flag enables following on that axis, and its modulus is the fraction of the
		/// remaining gap closed per frame in CalculateRoot: 1 snaps, and 0.25 closes a quarter of
		/// the gap each frame.
		/// </summary>
		public bool XaxisFollow = true;

		public float XaxisModulus = 1f;

		public bool YaxisFollow = true;

		public float YaxisModulus = 1f;

		public bool ZaxisFollow = true;

		public float ZaxisModulus = 1f;

		public Vector3 initTargetPos;

		public Vector3 positionOffset;

		public Vector3 rotationOffset;

		public override void InitAllFlags()
		{
			this.initTargetPos = Vector3.zero;
		}
	}

	/// <summary>
	/// Drives the second-root layer. Fields marked HideInInspector and the has* flags are runtime
	/// progress that InitAllFlags clears.
	/// </summary>
	[Serializable]
	public class SecondRootConfig : CameraController.Config
	{
		public CameraController.CameraBehaviour specialBehaviour;

		/// <summary>
		/// Set when a finite behaviour (rotate, shake, rotate-shake) completes, after which
		/// CalculateSecRoot returns at once every frame.
		/// </summary>
		[HideInInspector]
		public bool specialOver;

		/// <summary>
		/// Spring blend factor: each frame the second root moves springValue * deltaTime of the way
		/// from its previous position toward the root.
		/// </summary>
		public float springValue;

		/// <summary>
		/// For Rotate, the second root turns maxRotateAngles degrees in total around rotateAxis
		/// through the follow point, spread evenly over rotateTime seconds.
		/// </summary>
		public Vector3 rotateAxis;

		public float maxRotateAngles;

		public float rotateTime;

		[HideInInspector]
		public float rotateSpd;

		[HideInInspector]
		public float currentRoteAngles;

		/// <summary>
		/// For Shake, shakeRange is the half-width of the square the offset stays inside in the
		/// camera's view plane, shakeStrength is speed in units per second, and maxShakeTime is
		/// when the return to centre begins (0.1 s early).
		/// </summary>
		public float shakeRange;

		public float shakeStrength;

		public float maxShakeTime;

		[HideInInspector]
		public float currentShakeTime;

		[HideInInspector]
		public bool hasShakeStarted;

		/// <summary>
		/// For Nearby, nearPercent is the fraction of the root-to-target z distance to move toward
		/// the target, and nearTime scales how long that takes.
		/// </summary>
		public float nearPercent;

		public float nearTime = 1f;

		[HideInInspector]
		public bool hasNearStarted;

		public bool hasReached;

		/// <summary>
		/// For RotateShake, the per-axis maximum Euler jitter in degrees, scaled over time by a
		/// Bezier envelope lasting maxRotateShakeTime.
		/// </summary>
		public Vector3 rotateShakeRange;

		public bool hasRotateShakeStart;

		public float maxRotateShakeTime;

		public override void InitAllFlags()
		{
			this.specialOver = false;
			this.currentRoteAngles = 0f;
			this.currentShakeTime = 0f;
			this.hasShakeStarted = false;
			this.hasNearStarted = false;
			this.hasReached = false;
			this.hasRotateShakeStart = false;
		}
	}

	/// <summary>
	/// Drives the third-root camera animation. An empty camAniStateName leaves the camera static.
	/// initFOV is used only when configID equals initConfigs[2], where the camera resets to its
	/// zero local pose instead of sampling a clip.
	/// </summary>
	[Serializable]
	public class ThirdRootConfig : CameraController.Config
	{
	
		public string camAniStateName;

		public bool hasStartPlayAni;
		
		public CameraController.CameraLookAtType lookAtType;

		public float initFOV = 60f;

		public override void InitAllFlags()
		{
			this.hasStartPlayAni = false;
		}
	}

	/// <summary>
	/// Drives the story rig. storySceneName is looked up with GameObject.Find to parent the story
	/// root, and storyAniStateName is played on the story animator.
	/// </summary>
	[Serializable]
	public class StoryConfig : CameraController.Config
	{
		public string storyAniStateName;

		public string storySceneName;

		public bool hasStartPlayAni;
		
		public CameraController.CameraLookAtType lookAtType;

		public override void InitAllFlags()
		{
			this.hasStartPlayAni = false;
		}
	}

	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static CameraController Instance;

	/// <summary>
	/// When true, ID lookups go to ConfigCameraDataMgr; otherwise they search the inspector lists
	/// below.
	/// </summary>
	public bool useConfigFile;

	/// <summary>
	/// LateUpdate skips all work while set. It is also set automatically when a dynamic config is
	/// active with no follow target, and then stays set until SetPause(false).
	/// </summary>
	public bool paused;

	public Transform followTarget;

	
	public RuntimeAnimatorController storyAnimatorCon;
	
	public RuntimeAnimatorController cameraAnimatorCon;

	/// <summary>
	/// Name of the state last applied through ChangeState. CanChangeState compares it with the name
	/// that set each slot to let a state override its own lower-priority configs.
	/// </summary>
	public string currentStateName;

	/// <summary>
	/// Rig found in Start: the root is this transform, secondRoot is its first child, thirdRoot is
	/// secondRoot's first child, thirdRoot has children CameraParent and LookTarget, and the camera
	/// is CameraParent's first child.
	/// </summary>
	private Transform root;

	private Transform secondRoot;

	private Transform thirdRoot;

	private Transform cameraLookTarget;

	private Transform dynamicCameraParent;

	private Transform cameraComponentTr;

	private Camera camera;

	/// <summary>
	/// Story rig built on first use in InitStoryState: a StoryRoot parented under the scene object,
	/// with its own CameraParent and LookTarget, and the camera reparented there.
	/// </summary>
	private Transform sceneRoot;

	private Transform storyRoot;

	private Transform storyLookTarget;

	private Transform storyCameraParent;

	private Animator storyRootAnimator;

	private Animator cameraAnimator;

	/// <summary>
	/// Multiplies the follow target's x in GetFollowTargetOffset, and TargetPos divides it back
	/// out. With 2 and a target at x = 3, the root aims at x = 6 plus the offset.
	/// </summary>
	public float globalXaxisModulus = 1f;

	public CameraController.ConfigType currentConfigType = CameraController.ConfigType.NONE;

	/// <summary>
	/// Filled in Start. Only index 2 is read, where a matching third-root configID takes the
	/// reset-to-zero path instead of clip sampling.
	/// </summary>
	public int[] initConfigs = new int[4];

	/// <summary>
	/// Slots 0 root, 1 second root, 2 third root, 3 story.
	/// </summary>
	public CameraController.Config[] currentConfigs = new CameraController.Config[4];

	/// <summary>
	/// State name that was current when each slot was last set, read by CanChangeState.
	/// </summary>
	private string[] currentRootsStateNames = new string[4];

	/// <summary>
	/// 0 and 1 hold the second root's begin and end callbacks, 2 and 3 those of the third root or
	/// story. The third root and story share 2 and 3, so setting one drops the other's pending
	/// callbacks. Each callback is cleared after it is invoked, so it fires at most once.
	/// </summary>
	private Utils.VoidHandle[] handleArray = new Utils.VoidHandle[4];

	public List<CameraController.RootConfig> rootConfigArray = new List<CameraController.RootConfig>();

	public List<CameraController.SecondRootConfig> secRootConfigArray = new List<CameraController.SecondRootConfig>();

	public List<CameraController.ThirdRootConfig> thdRootConfigArray = new List<CameraController.ThirdRootConfig>();

	public List<CameraController.StoryConfig> storyConfigArray = new List<CameraController.StoryConfig>();

	/// <summary>
	/// States currently pushed, oldest first; duplicates are allowed.
	/// </summary>
	private List<ConfigCameraState> stateListStack = new List<ConfigCameraState>();

	/// <summary>
	/// Queued push and pop requests, consumed in FIFO order by StateStackHandle.
	/// </summary>
	private List<ConfigCameraState> pushStateListHelper = new List<ConfigCameraState>();

	private List<ConfigCameraState> popStateListHelper = new List<ConfigCameraState>();

	/// <summary>
	/// Sequence number to operation (0 push, 1 pop). Keys are always 0..Count-1 because each insert
	/// uses Count as its key, so StateStackHandle can index it like a list.
	/// </summary>
	private Dictionary<int, int> stateOrderList = new Dictionary<int, int>();

	public CameraController.EffectType effectType;

	public ImageEffectBase effectScript;

	public float continueTime;

	public float blurValue;

	public Color color;

	/// <summary>
	/// The three transition slots are root, second root and camera; the camera slot is shared by
	/// the third root and story.
	/// </summary>
	public bool[] isInTransition = new bool[3];

	public CameraController.TransitionMode[] transitionMode = new CameraController.TransitionMode[3];

	public float[] lerpTime = new float[3];

	private float[] transitionBeginTime = new float[3];

	private Vector3[] transitionCameraTrInitPos = new Vector3[3];

	private Quaternion[] transitionCameraTrinitRot = new Quaternion[3];

	private float[] transitionCameraTrInitFOV = new float[3];

	private Vector3[] transitionCameraTrTargetPos = new Vector3[3];

	private Quaternion[] transitionCameraTrTargetRot = new Quaternion[3];

	private float[] transitionCameraTrTargetFOV = new float[3];

	/// <summary>
	/// False while a first-frame sample is pending. LateUpdate then leaves the camera alone until
	/// GetFirstFrameState or StartSample sets it back.
	/// </summary>
	private bool SampleOver = true;

	/// <summary>
	/// First-frame poses keyed by clip name, one cache for story clips and one for third-root
	/// clips. Entries are added once and never removed.
	/// </summary>
	private Dictionary<string, CameraController.AnimationData> storyClipsDataDic = new Dictionary<string, CameraController.AnimationData>();

	private Dictionary<string, CameraController.AnimationData> dynamicClipsDataDic = new Dictionary<string, CameraController.AnimationData>();

	/// <summary>
	/// A clip's first frame: the camera's local pose and FOV, plus its parent's local pose.
	/// </summary>
	private class AnimationData
	{
		public string animationName;

		public Vector3 firstFramePos;

		public Quaternion firstFrameRot;

		public float firstFrameFOV;

		public Vector3 firstFrameParentPos;

		public Quaternion firstFrameParentRot;
	}

	/// <summary>
	/// World position of the second root captured before the root moves each frame; Spring blends
	/// from it.
	/// </summary>
	private Vector3 secondRootInitPos;

	/// <summary>
	/// Shake state: the centre and view-plane rotation captured when the shake starts, the current
	/// travel direction, and return-phase timing.
	/// </summary>
	private Vector3 secondRootShakeInitPos;

	private Quaternion secondRootShakeInitRot;

	private Vector3 dir;

	/// <summary>
	/// Alternates 0 and 1 on each bounce to switch between a random direction and a reflection.
	/// </summary>
	private int oddEven;

	private float shakeBackTime;

	private bool startBack;

	private Vector3 startBackPos;

	private float shakeBackTotalTime;

	/// <summary>
	/// Nearby state: start time, computed duration and the local position at start.
	/// </summary>
	private float nearStartTime;

	private float nearRealNeedTime;

	private Vector3 nearInitPos;

	private float rotateShakeStartTime;

	private Bezier rotateShakeBezier;

	/// <summary>
	/// Hidden helper camera (culling mask 0, disabled) that receives the sampled first-frame pose
	/// so the real camera does not jump.
	/// </summary>
	private Transform tempCameraTr;

	/// <summary>
	/// Shared match threshold. It is compared with squared position distance (about 0.045 units),
	/// squared Euler difference and absolute FOV difference.
	/// </summary>
	private float matchValue = 0.002f;

	/// <summary>
	/// Generation counter for StartGetTheClip. A running coroutine stops when a newer one has
	/// incremented it.
	/// </summary>
	private int oneFlag;
    

	public Vector3 Pos
	{
		get
		{
			return this.root.position;
		}
	}

	/// <summary>
	/// Without a follow target, this rebuilds the target point from the root position by removing
	/// the root offset and undoing the x scale. Root (10, 2, 5), offset (0, 2, -5) and modulus 2
	/// give (5, 0, 10).
	/// </summary>
	public Vector3 TargetPos
	{
		get
		{
			if (this.followTarget != null)
			{
				return this.followTarget.position;
			}
			Vector3 scaledTargetPos = this.root.position - ((this.currentConfigs[0] != null) ? 
				((CameraController.RootConfig)this.currentConfigs[0]).positionOffset : 
				Vector3.zero);
			
			return new Vector3(scaledTargetPos.x / this.globalXaxisModulus, scaledTargetPos.y, scaledTargetPos.z);
		}
	}

	/// <summary>
	/// Looks up a state by ID; a null result is logged by the private overload.
	/// </summary>
	public void ChangeState(int _operateId, bool _isStart = true)
	{
		ConfigCameraState data = ConfigCameraStateMgr.Get(_operateId);
		this.ChangeState(data, _isStart);
	}

	public void ChangeState(string _stateName, bool _isStart = true)
	{
		ConfigCameraState data = ConfigCameraStateMgr.Get(_stateName);
		this.ChangeState(data, _isStart);
	}

	/// <summary>
	/// Applies the start (phase 0) or end (phase 1) half of a state. Each of the three dynamic
	/// layers is changed only if its operate flag for that phase is set. For the start phase with
	/// auto_over 1, callBackType 2 or 3 attaches an end callback to the second or third root, which
	/// calls this again with the end phase when that layer's motion finishes. The story slot is not
	/// driven here.
	/// </summary>
	private void ChangeState(ConfigCameraState _data, bool _isStart)
	{
		if (_data == null)
		{
			Logger.Warning("target camera state is null!");
			return;
		}
		
		// Set before the layer changes because CanChangeState reads it to decide priority
		// overrides.
		this.currentStateName = _data.name;

		int phaseIndex = (!_isStart) ? 1 : 0;
		if (_data.rootOperate[phaseIndex])
		{
			this.ChangeRootState(_data.rootCameraDataId[phaseIndex], _data.rootTransitionMode[phaseIndex], _data.rootLerpTime[phaseIndex], null);
		}
		if (_data.secRootOperate[phaseIndex])
		{
			this.ChangeSecRootState(_data.secRootCameraDataId[phaseIndex], _data.secRootTransitionMode[phaseIndex], _data.secRootLerpTime[phaseIndex], null, (!_isStart || _data.auto_over != 1 || _data.callBackType != 2) ? null : new Utils.VoidHandle(delegate
			{
				this.ChangeState(_data, false);
			}));
		}
		if (_data.thdRootOperate[phaseIndex])
		{
			this.ChangeThdRootState(_data.thdRootCameraDataId[phaseIndex], _data.thdRootTransitionMode[phaseIndex], _data.thdRootLerpTime[phaseIndex], null, (!_isStart || _data.auto_over != 1 || _data.callBackType != 3) ? null : new Utils.VoidHandle(delegate
			{
				this.ChangeState(_data, false);
			}));
		}
	}

	/// <summary>
	/// A missing ID yields null, which CanChangeState rejects, so the call does nothing.
	/// </summary>
	public void ChangeRootState(int _id, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 0.5f, Transform _followTarget = null)
	{
		CameraController.RootConfig config = (!this.useConfigFile) ? this.FindRootConfigById(_id) : ConfigCameraDataMgr.Get<CameraController.RootConfig>(_id);
		this.ChangeRootState(config, _lerpMode, _lerpTime, _followTarget);
	}

	public void ChangeRootState(CameraController.RootConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 0.5f, Transform _followTarget = null)
	{
		if (!this.CanChangeState(0, _config))
		{
			return;
		}
		this.ChangeRootStateInternal(_config, _lerpMode, _lerpTime, _followTarget);
	}

	/// <summary>
	/// Same as the next overload but with the lerp time fixed at 0.5 seconds.
	/// </summary>
	public void ChangeSecRootState(int _id, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		CameraController.SecondRootConfig config = (!this.useConfigFile) ? this.FindSecRootConfigById(_id) : ConfigCameraDataMgr.Get<CameraController.SecondRootConfig>(_id);
		this.ChangeSecRootState(config, _lerpMode, 0.5f, _beginHandle, _overHandle);
	}

	public void ChangeSecRootState(int _id, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 0.5f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		CameraController.SecondRootConfig config = (!this.useConfigFile) ? this.FindSecRootConfigById(_id) : ConfigCameraDataMgr.Get<CameraController.SecondRootConfig>(_id);
		this.ChangeSecRootState(config, _lerpMode, _lerpTime, _beginHandle, _overHandle);
	}

	public void ChangeSecRootState(CameraController.SecondRootConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 0.5f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		if (!this.CanChangeState(1, _config))
		{
			return;
		}
		this.ChangeSecRootStateInternal(_config, _lerpMode, _lerpTime, _beginHandle, _overHandle);
	}

	public void ChangeThdRootState(int _id, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpIime = 1f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		CameraController.ThirdRootConfig config = (!this.useConfigFile) ? this.FindThdRootConfigById(_id) : ConfigCameraDataMgr.Get<CameraController.ThirdRootConfig>(_id);
		this.ChangeThdRootState(config, _lerpMode, _lerpIime, _beginHandle, _overHandle);
	}

	public void ChangeThdRootState(CameraController.ThirdRootConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpIime = 1f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		if (!this.CanChangeState(2, _config))
		{
			return;
		}
		this.ChangeThdRootStateInternal(_config, _lerpMode, _lerpIime, _beginHandle, _overHandle);
	}

	/// <summary>
	/// Story configs use slot 3 and, through ChangeStoryStateInternal, the camera transition slot
	/// 2.
	/// </summary>
	public void ChangeStoryState(int _id, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpIime = 1f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		CameraController.StoryConfig config = (!this.useConfigFile) ? this.FindStoryConfigById(_id) : ConfigCameraDataMgr.Get<CameraController.StoryConfig>(_id);
		this.ChangeStoryState(config, _lerpMode, _lerpIime, _beginHandle, _overHandle);
	}

	public void ChangeStoryState(CameraController.StoryConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpIime = 1f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		if (!this.CanChangeState(3, _config))
		{
			return;
		}
		this.ChangeStoryStateInternal(_config, _lerpMode, _lerpIime, _beginHandle, _overHandle);
	}

	/// <summary>
	/// Resets type to NONE, so LateUpdate stops until the next state change. Transforms are left
	/// where they are. The loop covers 4 config slots but isInTransition has 3, so the index is
	/// clamped and i = 3 clears slot 2 again.
	/// </summary>
	public void ClearState()
	{
		this.currentConfigType = CameraController.ConfigType.NONE;
		for (int i = 0; i < 4; i++)
		{
			this.handleArray[i] = null;
			this.currentConfigs[i] = null;
			this.currentRootsStateNames[i] = string.Empty;
			
			this.isInTransition[((i < this.isInTransition.Length) ? i : (this.isInTransition.Length - 1))] = false;
		}
		this.currentStateName = string.Empty;
		this.stateListStack.Clear();
		this.popStateListHelper.Clear();
		this.pushStateListHelper.Clear();
		this.stateOrderList.Clear();
	}

	/// <summary>
	/// Queued only; the state is applied during the next LateUpdate that is not paused.
	/// </summary>
	public void PushState(string _stateName)
	{
		ConfigCameraState data = ConfigCameraStateMgr.Get(_stateName);
		this.PushState(data);
	}

	public void PushState(ConfigCameraState _state)
	{
		if (_state == null)
		{
			return;
		}
		this.pushStateListHelper.Add(_state);
		this.stateOrderList.Add(this.stateOrderList.Count, 0);
	}

	public void PopState(string _stateName)
	{
		ConfigCameraState data = ConfigCameraStateMgr.Get(_stateName);
		this.PopState(data);
	}

	/// <summary>
	/// Queued only. The matching stack entry is removed and its end phase applied during the next
	/// LateUpdate.
	/// </summary>
	public void PopState(ConfigCameraState _state)
	{
		if (_state == null)
		{
			return;
		}
		this.popStateListHelper.Add(_state);
		this.stateOrderList.Add(this.stateOrderList.Count, 1);
	}

	/// <summary>
	/// Replays queued push and pop requests in the order they were made. A push is appended to the
	/// stack and its start phase is applied at once. Each pop claims the highest stack index
	/// holding that state that is not already claimed in this batch, so two pops of A on [A, B, A]
	/// claim 2 then 0. Claimed pops are committed once the pop queue has emptied.
	/// </summary>
	private void StateStackHandle()
	{
		List<int> popIndexList = new List<int>();
		List<ConfigCameraState> tempPopStateList = new List<ConfigCameraState>();

		for (int i = 0; i < this.stateOrderList.Count; i++)
		{
			switch (this.stateOrderList[i])
			{
			case 0:
				if (this.pushStateListHelper.Count <= 0)
				{
					Logger.Error("CameraController : 记录入栈个数的pushStateListHelper 与 stateOrderList不一致!");
				}
				else
				{
					this.stateListStack.Add(this.pushStateListHelper[0]);
					this.ChangeState(this.pushStateListHelper[0], true);
					this.pushStateListHelper.RemoveAt(0);
				}
				break;
			case 1:
				if (this.popStateListHelper.Count <= 0)
				{
					Logger.Error("CameraController : 记录出栈个数的popStateListHelper 与 stateOrderList不一致!");
				}
				else
				{
					ConfigCameraState thePopState = this.popStateListHelper[0];
					this.popStateListHelper.RemoveAt(0);
					if (this.stateListStack.Count <= 0)
					{
						Logger.Error("CameraController : the stateStack count <= 0 when pop the state named : {0}", new object[]
						{
							thePopState.name
						});
					}
					else
					{
						int popIndex = this.stateListStack.FindLastIndex(delegate(ConfigCameraState popCandidate)
						{
							return popCandidate == thePopState;
						});
						// Skips indices already claimed by earlier pops in this batch by searching
						// backward from below the claimed index.
						while (popIndex >= 0 && popIndexList.Contains(popIndex))
						{
							popIndex = (popIndex > 0) ? this.stateListStack.FindLastIndex(popIndex - 1, delegate(ConfigCameraState popCandidate)
							{
								return popCandidate == thePopState;
							}) : -1;
						}
						if (popIndex < 0)
						{
							Logger.Error("CameraController : the stateStack can not find the pop state named : {0}", new object[]
							{
								thePopState.name
							});
						}
						else
						{
							popIndexList.Add(popIndex);
							tempPopStateList.Add(thePopState);
						}
					}
				}
				break;
			default:
				Logger.Error("CameraController : 不支持的stateOrderList[i] = {0}", new object[]
				{
					this.stateOrderList[i]
				});
				break;
			}
			// Runs after the last queued pop has been matched. A popped state that is still queued
			// for a later push gets no end phase, since the push will reapply it.
			if (this.popStateListHelper.Count == 0 && tempPopStateList.Count > 0)
			{
				for (int j = 0; j < tempPopStateList.Count; j++)
				{
					int pendingPushIndex = this.pushStateListHelper.FindLastIndex(delegate(ConfigCameraState cs)
					{
						return cs == tempPopStateList[j];
					});
					if (pendingPushIndex < 0)
					{
						this.ChangeState(tempPopStateList[j], false);
						// When the top of the stack is popped and no pushes remain, the nearest
						// lower entry not also being popped has its start phase reapplied to
						// restore it. The top check uses the count before removal.
						if (popIndexList[j] == this.stateListStack.Count - 1 && this.pushStateListHelper.Count <= 0)
						{
							for (int k = this.stateListStack.Count - 2; k >= 0; k--)
							{
								int popIndexPosition = popIndexList.FindLastIndex(delegate(int _indexTemp)
								{
									return _indexTemp == k;
								});
								if (popIndexPosition < 0)
								{
									this.ChangeState(this.stateListStack[k], true);
									break;
								}
							}
						}
					}
				}
				// Bubble-sorts the claimed indices into descending order so that removing one does
				// not shift those still to be removed: [0, 2] becomes [2, 0].
				int count = popIndexList.Count;
				for (int l = 0; l < count; l++)
				{
					bool swapped = false;
					
					for (int m = 0; m < popIndexList.Count - l - 1; m++)
					{
						if (popIndexList[m] < popIndexList[m + 1])
						{
							swapped = true;
							int swapTemp = popIndexList[m];
							popIndexList[m] = popIndexList[m + 1];
							popIndexList[m + 1] = swapTemp;
						}
					}
					if (!swapped)
					{
						break;
					}
				}
				for (int n = 0; n < popIndexList.Count; n++)
				{
					this.stateListStack.RemoveAt(popIndexList[n]);
				}
				popIndexList.Clear();
				tempPopStateList.Clear();
			}
		}
		// Queues are cleared even if an inconsistency was logged, so bad requests do not carry
		// over to the next frame.
		this.popStateListHelper.Clear();
		this.pushStateListHelper.Clear();
		this.stateOrderList.Clear();
	}


	/// <summary>
	/// Stores the values for the effect and returns true.
	/// </summary>
	public bool SetBlurEffectValue(float _blurValue, float _time = 1f)
	{
		this.blurValue = _blurValue;
		this.continueTime = _time;
		return true;
	}

	public bool SetColorValue(Color _color, float _time = 1f)
	{
		this.color = _color;
		this.continueTime = _time;
		return true;
	}

	public void StartEffect(CameraController.EffectType _effectType)
	{
		switch (_effectType)
		{
		case CameraController.EffectType.MotionBlur:
			
			break;
		case CameraController.EffectType.ColorTransition:
			break;
		}
	}

	public void SetPause(bool pause)
	{
		this.paused = pause;
	}

	public void SetFollowTarget(Transform _target)
	{
		this.followTarget = _target;
	}

	/// <summary>
	/// Locates the rig. Any missing piece logs an error and disables the component, so LateUpdate
	/// never runs. The third-root animator is added if absent and kept disabled until a clip is
	/// played or sampled.
	/// </summary>
	private void Start()
	{
		CameraController.Instance = this;
		this.root = base.transform;
		this.secondRoot = this.root.GetChild(0);
		if (this.secondRoot == null)
		{
			Logger.Error("Init camera error,cannot find the secondRoot!");
			base.enabled = false;
			return;
		}
		this.thirdRoot = this.secondRoot.GetChild(0);
		if (this.thirdRoot == null)
		{
			Logger.Error("Init camera error,cannot find the thirdRoot!");
			base.enabled = false;
			return;
		}
		this.dynamicCameraParent = this.thirdRoot.FindChild("CameraParent");
		this.cameraLookTarget = this.thirdRoot.FindChild("LookTarget");
		if (this.dynamicCameraParent == null)
		{
			Logger.Error("Init camera error,cannot find the dynamicCameraParent!");
			base.enabled = false;
			return;
		}
		if (this.cameraLookTarget == null)
		{
			Logger.Error("Init camera error,cannot find the cameraLookTarget!");
			base.enabled = false;
			return;
		}
		this.cameraComponentTr = this.dynamicCameraParent.GetChild(0);
		if (this.cameraComponentTr == null)
		{
			Logger.Error("Init camera error,cannot find the cameraComponentTr!");
			base.enabled = false;
			return;
		}
		this.camera = this.cameraComponentTr.GetComponent<Camera>();
		if (this.camera == null)
		{
			Logger.Error("Init camera error,cannot find the camera in cameraComponentTr!");
			base.enabled = false;
			return;
		}
		this.cameraAnimator = this.thirdRoot.GetComponent<Animator>();
		if (this.cameraAnimator == null)
		{
			this.cameraAnimator = this.thirdRoot.gameObject.AddComponent<Animator>();
		}
		this.cameraAnimator.enabled = false;
		this.cameraAnimator.runtimeAnimatorController = this.cameraAnimatorCon;
		this.initConfigs[0] = 10000;
		this.initConfigs[1] = 20000;
		this.initConfigs[2] = 30000;
		this.initConfigs[3] = 40000;
	}

	private void Update()
	{

	}

	/// <summary>
	/// Runs after animation and regular updates, so the target has moved and clip poses are applied
	/// before the camera adjusts them. The order matters: queued states first, then the root, then
	/// the second root (which reads the root), then the camera layer. Story mode skips both root
	/// layers.
	/// </summary>
	private void LateUpdate()
	{
		
		if (0 == Time.timeScale || this.paused || (this.currentConfigType == CameraController.ConfigType.NONE))
		{
			return;
		}
		
		this.StateStackHandle();
		if (this.currentConfigType == CameraController.ConfigType.Dynamic)
		{
			// With no target, a dynamic rig pauses itself and needs SetPause(false) to resume.
			if (this.followTarget == null)
			{
				this.paused = true;
				return;
			}
			if (!this.isInTransition[0])
			{
				// Captured before the root moves so Spring blends from last frame's position.
				this.secondRootInitPos = this.secondRoot.position;
				this.CalculateRoot();
			}
			else
			{
				// t = elapsed / lerpTime; with lerpTime 0.5 and 0.25 s elapsed, t = 0.5.
				this.TransitionRoot((Time.time - this.transitionBeginTime[0]) / this.lerpTime[0]);
			}
			if (!this.isInTransition[1])
			{
				this.CalculateSecRoot();
			}
			else
			{
				this.TransitionSecRoot((Time.time - this.transitionBeginTime[1]) / this.lerpTime[1]);
			}
		}
	
		// While a clip is being sampled, the camera is left untouched until the target pose is
		// known.
		if (this.isInTransition[2] && !this.SampleOver)
		{
			return;
		}
		if (this.isInTransition[2])
		{
			this.TransitionCamera((Time.time - this.transitionBeginTime[2]) / this.lerpTime[2]);
		}
		else
		{
			if (this.currentConfigType == CameraController.ConfigType.Story)
			{
				this.CalculateStory();
			}
			else if (this.currentConfigType == CameraController.ConfigType.Dynamic)
			{
				this.CalculateThdRoot();
			}
		}
	}

	
	/// <summary>
	/// Detaches the story rig from its scene and stops its animator so a story shot does not keep
	/// driving the camera's old parent.
	/// </summary>
	private bool ChangeRootStateInternal(CameraController.RootConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 0.5f, Transform _followTarget = null)
	{
		if (_followTarget != null)
		{
			this.followTarget = _followTarget;
		}
		if (this.storyRoot != null)
		{
			this.storyRoot.parent = null;
			this.StopStoryAnimator();
		}
		this.SetDynamicCommonVariables(0, _config, _lerpMode, _lerpTime);
		this.InitRootState(this.transitionMode[0]);
		return true;
	}

	/// <summary>
	/// Callbacks are stored before the config is applied; CalculateSecRoot fires the begin one on
	/// its first run.
	/// </summary>
	private bool ChangeSecRootStateInternal(CameraController.SecondRootConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 0.5f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		this.handleArray[0] = _beginHandle;
		this.handleArray[1] = _overHandle;
		this.SetDynamicCommonVariables(1, _config, _lerpMode, _lerpTime);
		this.InitSecRootState(this.transitionMode[1]);
		return true;
	}

	private bool ChangeThdRootStateInternal(CameraController.ThirdRootConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 1f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		this.handleArray[2] = _beginHandle;
		this.handleArray[3] = _overHandle;
		this.SetDynamicCommonVariables(2, _config, _lerpMode, _lerpTime);
		if (!this.InitThdRootState(this.transitionMode[2]))
		{
		}
		return true;
	}

	/// <summary>
	/// Handled apart from SetDynamicCommonVariables, which only accepts slots 0 to 2. It fills slot
	/// 3 and uses transition slot 2.
	/// </summary>
	private bool ChangeStoryStateInternal(CameraController.StoryConfig _config, CameraController.TransitionMode _lerpMode = CameraController.TransitionMode.DEFAULT, float _lerpTime = 1f, Utils.VoidHandle _beginHandle = null, Utils.VoidHandle _overHandle = null)
	{
		this.handleArray[2] = _beginHandle;
		this.handleArray[3] = _overHandle;
		this.currentConfigs[3] = _config;
		this.currentConfigs[3].InitAllFlags();
		this.currentConfigType = CameraController.ConfigType.Story;
		this.lerpTime[2] = _lerpTime;
		this.transitionMode[2] = ((_lerpMode != CameraController.TransitionMode.DEFAULT) ? _lerpMode : this.currentConfigs[3].transitionMode);
		this.isInTransition[2] = false;
		if (!this.InitStoryState(this.transitionMode[2]))
		{
		}
		return true;
	}

	/// <summary>
	/// The mode is already resolved, so DEFAULT here means the config itself says DEFAULT. Snap
	/// modes place the root at target plus offset with its final rotation. Linear modes record the
	/// starting pose for TransitionRoot, and Accumulate is rejected after the config is already
	/// stored.
	/// </summary>
	private bool InitRootState(CameraController.TransitionMode _transitionMode)
	{
		CameraController.RootConfig rootConfig = this.currentConfigs[0] as CameraController.RootConfig;
		Vector3 rootTargetPos = this.GetFollowTargetOffset() + rootConfig.positionOffset;

		CameraController.TransitionMode transitionMode = _transitionMode;
		if (transitionMode != CameraController.TransitionMode.DEFAULT && transitionMode != CameraController.TransitionMode.Immediately)
		{
			if (transitionMode == CameraController.TransitionMode.FixedLinear || transitionMode == CameraController.TransitionMode.NonFixedlinear)
			{

				this.isInTransition[0] = true;
				this.transitionBeginTime[0] = Time.time;
				this.transitionCameraTrInitPos[0] = this.root.position;
				this.transitionCameraTrinitRot[0] = this.root.rotation;
				
			}

			else if (transitionMode == CameraController.TransitionMode.Accumulate)
			{
				Debug.LogError("不支持TransitionMode.Accumulate的config，ID = " + rootConfig.configID);
				return false;
			}

		}
		else
		{
			this.isInTransition[0] = false;
			this.root.position = rootTargetPos;
			this.CalculateRootRot(rootConfig);
			// Reset after the snap so Spring on the next frame does not blend from the old
			// position.
			this.secondRootInitPos = this.secondRoot.position;
		}
		return true;
	}

	/// <summary>
	/// The second root's resting pose is zero local position and identity rotation, so linear modes
	/// blend back to it and snap modes set it directly. Accumulate keeps the current offset and is
	/// accepted only for Nearby; other modes return without changes.
	/// </summary>
	private bool InitSecRootState(CameraController.TransitionMode _transitionMode)
	{
		CameraController.SecondRootConfig secondRootConfig;
		CameraController.TransitionMode transitionMode = _transitionMode;
		if (transitionMode != CameraController.TransitionMode.DEFAULT && transitionMode != CameraController.TransitionMode.Immediately)
		{
			if (transitionMode != CameraController.TransitionMode.FixedLinear && transitionMode != CameraController.TransitionMode.NonFixedlinear)
			{
				if (transitionMode == CameraController.TransitionMode.Accumulate)
				{
					secondRootConfig = (this.currentConfigs[1] as CameraController.SecondRootConfig);
					this.isInTransition[1] = false;
					if (secondRootConfig.specialBehaviour != CameraController.CameraBehaviour.Nearby)
					{
						Debug.LogError("不支持TransitionMode.Accumulate的config，ID = " + secondRootConfig.configID);
						return false;
					}
					return true;
				}
				return true;
			}
			this.isInTransition[1] = true;
			this.transitionBeginTime[1] = Time.time;
			this.transitionCameraTrInitPos[1] = this.secondRoot.localPosition;
			this.transitionCameraTrinitRot[1] = this.secondRoot.localRotation;
			this.transitionCameraTrTargetPos[1] = Vector3.zero;
			this.transitionCameraTrTargetRot[1] = Quaternion.identity;
		}
		else
		{
			this.isInTransition[1] = false;
			this.secondRoot.localPosition = Vector3.zero;
			this.secondRoot.localRotation = Quaternion.identity;
		}
		return true;
	}

	/// <summary>
	/// Resets the third-root rig and chooses how the camera reaches the new clip. The config ID
	/// equal to initConfigs[2] goes to a zero local pose with initFOV. Other configs go to the
	/// clip's first frame, either sampled asynchronously (linear modes) or taken from the cache
	/// (snap modes).
	/// </summary>
	private bool InitThdRootState(CameraController.TransitionMode _transitionMode)
	{
		
		this.StopAllAnimator();
		
		
		CameraController.ThirdRootConfig thirdRootConfig = this.currentConfigs[2] as CameraController.ThirdRootConfig;
		thirdRootConfig.InitAllFlags();
		if (this.storyRoot != null)
		{
			this.storyRoot.parent = null;
		}

		// The camera is detached while its parents reset, so it keeps its world pose. After it is
		// reparented, its local pose is measured from the reset parents, which gives the blend a
		// start equal to the current view.
		this.cameraComponentTr.parent = null;
		this.thirdRoot.localPosition = Vector3.zero;
		this.thirdRoot.localRotation = Quaternion.identity;
		this.cameraLookTarget.localPosition = Vector3.zero;
		this.cameraLookTarget.localRotation = Quaternion.identity;
		this.dynamicCameraParent.localPosition = Vector3.zero;
		this.dynamicCameraParent.localRotation = Quaternion.identity;
		this.cameraComponentTr.parent = this.dynamicCameraParent;
		
		
		// Rebind makes the animator re-read its bindings for the reset hierarchy.
		this.cameraAnimator.Rebind();
		CameraController.AnimationData animationData;
		
		CameraController.TransitionMode transitionMode = _transitionMode;
		if (transitionMode != CameraController.TransitionMode.DEFAULT && transitionMode != CameraController.TransitionMode.Immediately)
		{
			if (transitionMode != CameraController.TransitionMode.FixedLinear && transitionMode != CameraController.TransitionMode.NonFixedlinear)
			{
				if (transitionMode != CameraController.TransitionMode.Accumulate)
				{
					// Unrecognised modes return without starting a transition.
					Debug.LogError("unexcepted type = " + (int)_transitionMode);
					return true;
				}
				Debug.LogError("TransitionMode.Accumulate 暂时未被实现,configId = " + thirdRootConfig.configID);
				return false;
			}
			else
			{
				this.isInTransition[2] = true;
				if (thirdRootConfig.configID == this.initConfigs[2])
				{
					this.SampleOver = true;
					this.transitionBeginTime[2] = Time.time;
					this.transitionCameraTrInitPos[2] = this.cameraComponentTr.localPosition;
					this.transitionCameraTrinitRot[2] = this.cameraComponentTr.localRotation;
					this.transitionCameraTrInitFOV[2] = this.cameraComponentTr.camera.fieldOfView;
					this.transitionCameraTrTargetPos[2] = Vector3.zero;
					this.transitionCameraTrTargetRot[2] = Quaternion.identity;
					this.transitionCameraTrTargetFOV[2] = thirdRootConfig.initFOV;
				}
				else
				{
					this.StartSample( thirdRootConfig.camAniStateName, 1);
				}
			}
		}
		else
		{
			this.isInTransition[2] = false;
			this.SampleOver = true;
			// In snap mode an uncached clip leaves the camera where it is, and CalculateThdRoot
			// starts the animation next frame.
			if (thirdRootConfig.configID == this.initConfigs[2])
			{
				this.cameraComponentTr.localPosition = Vector3.zero;
				this.cameraComponentTr.localRotation = Quaternion.identity;
				this.camera.fieldOfView = thirdRootConfig.initFOV;
			}
			else
			{
				
				animationData = this.StartSmapleExistClip(thirdRootConfig.camAniStateName, 1);
				if (animationData != null)
				{
					this.dynamicCameraParent.localPosition = animationData.firstFrameParentPos;
					this.dynamicCameraParent.localRotation = animationData.firstFrameParentRot;
					this.cameraComponentTr.localPosition = animationData.firstFramePos;
					this.cameraComponentTr.localRotation = animationData.firstFrameRot;
					this.cameraComponentTr.camera.fieldOfView = animationData.firstFrameFOV;
					
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Builds or reuses the story rig under the scene object named in the config and moves the
	/// camera into it. If the scene object is missing, it returns false, but the caller has already
	/// set slot 3 and the Story type.
	/// </summary>
	private bool InitStoryState(CameraController.TransitionMode _transitionMode)
	{
		this.StopAllAnimator();
		CameraController.StoryConfig storyConfig = this.currentConfigs[3] as CameraController.StoryConfig;
		GameObject sceneRootObject = GameObject.Find(storyConfig.storySceneName);
		if (sceneRootObject == null)
		{
			Logger.Error("sceneRoot is null ,named {0}", new object[]
			{
				storyConfig.storySceneName
			});
			return false;
		}
		this.sceneRoot = sceneRootObject.transform;
		if (this.storyRoot == null)
		{
			this.storyRoot = new GameObject("StoryRoot").transform;
			this.storyRootAnimator = this.storyRoot.gameObject.AddComponent<Animator>();
			this.storyRootAnimator.runtimeAnimatorController = this.storyAnimatorCon;
			// AlwaysAnimate keeps the story animation running even when its renderers are
			// off-screen. The animator stays disabled until CalculateStory or sampling plays it.
			this.storyRootAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			this.storyRootAnimator.updateMode = AnimatorUpdateMode.Normal;
			this.storyRootAnimator.enabled = false;
		}
		if (this.storyCameraParent == null)
		{
			this.storyCameraParent = new GameObject("CameraParent").transform;
		}
		if (this.storyLookTarget == null)
		{
			this.storyLookTarget = new GameObject("LookTarget").transform;
		}
		storyConfig.InitAllFlags();
		// The same detach-then-reparent order as the third root keeps the camera's world pose
		// while the story root snaps to the scene object's origin.
		this.cameraComponentTr.parent = null;
		this.storyRoot.parent = this.sceneRoot;
		this.storyRoot.localPosition = Vector3.zero;
		this.storyRoot.localRotation = Quaternion.identity;
		this.storyCameraParent.parent = this.storyRoot;
		this.storyLookTarget.parent = this.storyRoot;
		this.cameraComponentTr.parent = this.storyCameraParent;
		this.storyRootAnimator.Rebind();
		CameraController.TransitionMode transitionMode = _transitionMode;
		if (transitionMode != CameraController.TransitionMode.DEFAULT && transitionMode != CameraController.TransitionMode.Immediately)
		{
			if (transitionMode != CameraController.TransitionMode.FixedLinear && transitionMode != CameraController.TransitionMode.NonFixedlinear)
			{
				if (transitionMode != CameraController.TransitionMode.Accumulate)
				{
					Debug.LogError("unexcepted type = " + (int)_transitionMode);
					return true;
				}
				Debug.LogError("TransitionMode.Accumulate 暂时未被实现,configId = " + storyConfig.configID);
				return false;
			}
			else
			{
				this.isInTransition[2] = true;
				// Unlike the third root, story shots have no reset-pose shortcut, so linear modes
				// always sample the clip's first frame.
				this.StartSample(storyConfig.storyAniStateName, 0);
			}
		}
		else
		{
			
			this.isInTransition[2] = false;
			this.SampleOver = true;
			CameraController.AnimationData animationData;
			animationData = this.StartSmapleExistClip(storyConfig.storyAniStateName, 0);
			
			if (animationData != null)
			{
				this.storyCameraParent.localPosition = animationData.firstFrameParentPos;
				this.storyCameraParent.localRotation = animationData.firstFrameParentRot;
				this.cameraComponentTr.localPosition = animationData.firstFramePos;
				this.cameraComponentTr.localRotation = animationData.firstFrameRot;
				this.cameraComponentTr.camera.fieldOfView = animationData.firstFrameFOV;
			}
		}
		return true;
	}

	/// <summary>
	/// Each frame closes a per-axis fraction of the gap to target plus offset. With a modulus of
	/// 0.2 and a gap of 10, the root moves 2, then 1.6 and so on, so the speed depends on frame
	/// rate. A disabled axis does not move at all.
	/// </summary>
	private void CalculateRoot()
	{
		CameraController.RootConfig rootConfig = this.currentConfigs[0] as CameraController.RootConfig;
		Vector3 rootTargetPos = this.GetFollowTargetOffset() + rootConfig.positionOffset;
		Vector3 rootMoveDelta = rootTargetPos - this.root.position;
		float x = (!rootConfig.XaxisFollow) ? 0f : (rootMoveDelta.x * rootConfig.XaxisModulus);
		float y = (!rootConfig.YaxisFollow) ? 0f : (rootMoveDelta.y * rootConfig.YaxisModulus);
		float z = (!rootConfig.ZaxisFollow) ? 0f : (rootMoveDelta.z * rootConfig.ZaxisModulus);

		rootMoveDelta = new Vector3(x, y, z);

		this.root.position += rootMoveDelta;
		this.CalculateRootRot(rootConfig);
	}

	/// <summary>
	/// With lookAt, the root faces the follow point without positionOffset and then applies
	/// rotationOffset locally. Without it, rotationOffset is the absolute world rotation.
	/// </summary>
	private void CalculateRootRot(CameraController.RootConfig _config)
	{
		Quaternion offsetRotation = Quaternion.Euler(_config.rotationOffset);
		if (_config.lookAt)
		{
			this.root.LookAt(this.GetFollowTargetOffset());
			this.root.rotation *= offsetRotation;
		}
		else
		{
			this.root.rotation = offsetRotation;
		}
	}

	/// <summary>
	/// Applies the second root's special behaviour each frame until specialOver is set. The begin
	/// callback fires once on the first run. Finite behaviours set specialOver and fire the end
	/// callback when they finish. Nearby only sets hasReached, so it never fires the end callback.
	/// </summary>
	private void CalculateSecRoot()
	{
		CameraController.SecondRootConfig secondRootConfig = this.currentConfigs[1] as CameraController.SecondRootConfig;
		if (secondRootConfig.specialOver)
		{
			return;
		}
		if (this.handleArray[0] != null)
		{
			this.handleArray[0].Invoke();
			this.handleArray[0] = null;
		}
		switch (secondRootConfig.specialBehaviour)
		{
		case CameraController.CameraBehaviour.NONE:
			// NONE follows the root with a factor of 10 * deltaTime, which is about 0.17 of the
			// gap per frame at 60 fps.
			this.secondRoot.position = Vector3.Lerp(this.secondRoot.position, this.root.position, Time.deltaTime * 10f);
			break;
		case CameraController.CameraBehaviour.Spring:
			this.secondRoot.position = Vector3.Lerp(this.secondRootInitPos, this.root.position, secondRootConfig.springValue * Time.deltaTime);
			break;
		case CameraController.CameraBehaviour.Rotate:
			{
				// Even step of maxRotateAngles / rotateTime per second. The final step is trimmed
				// so the total is exactly the maximum: with max 90 and a running total of 90.6
				// after a 1.5 step, the last step is 0.9.
				float angle = secondRootConfig.maxRotateAngles / secondRootConfig.rotateTime * Time.deltaTime;
				secondRootConfig.currentRoteAngles += angle;
				angle = ((secondRootConfig.currentRoteAngles <= secondRootConfig.maxRotateAngles) ? angle : (angle - secondRootConfig.currentRoteAngles + secondRootConfig.maxRotateAngles));
				this.secondRoot.RotateAround(this.GetFollowTargetOffset(), secondRootConfig.rotateAxis, angle);
				if (secondRootConfig.currentRoteAngles >= secondRootConfig.maxRotateAngles)
				{
					secondRootConfig.specialOver = true;
					if (this.handleArray[1] != null)
					{
						this.handleArray[1].Invoke();
						this.handleArray[1] = null;
					}
				}
				break;
			}
		case CameraController.CameraBehaviour.Shake:
		{
			if (!secondRootConfig.hasShakeStarted)
			{
				this.startBack = false;
				this.shakeBackTime = 0f;
				this.startBackPos = Vector3.zero;
				this.secondRootShakeInitPos = this.secondRoot.localPosition;
				// The view-plane rotation is built by summing the local Euler angles of the
				// camera, its parent and the third root. Moves and edges are measured in that
				// frame.
				this.secondRootShakeInitRot = Quaternion.Euler(this.cameraComponentTr.localEulerAngles + this.dynamicCameraParent.localEulerAngles + this.thirdRoot.localEulerAngles);
				this.shakeBackTotalTime = 0f;
				this.oddEven = 0;
				secondRootConfig.hasShakeStarted = true;
				this.dir = this.secondRootShakeInitRot * new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f).normalized;
				// After the random opening direction oddEven becomes 1, so the first bounce
				// reflects and the second picks a new random direction.
				this.oddEven = (this.oddEven + 1) % 2;
			}
			if (!this.startBack)
			{
				this.secondRoot.localPosition += this.dir * Time.deltaTime * secondRootConfig.shakeStrength;
				bool hasHitEdge = false;
				int hitEdge = 0;
				float edgeX = 0f;
				float edgeY = 0f;
				Vector3 shakeOffset = this.secondRoot.localPosition - this.secondRootShakeInitPos;
				Vector3 shakeLocalOffset = Quaternion.Inverse(this.secondRootShakeInitRot) * shakeOffset;
				// On crossing an edge, the offset is pulled back along the ray from the centre to
				// the boundary. Local offset (1.2, 0.6) with range 1 becomes (1, 0.5). Only the
				// first matching edge is handled in a given frame.
				if (shakeLocalOffset.x >= secondRootConfig.shakeRange)
				{
					edgeX = secondRootConfig.shakeRange;
					edgeY = shakeLocalOffset.y * edgeX / shakeLocalOffset.x;
					hasHitEdge = true;
					hitEdge = 0;
				}
				else if (shakeLocalOffset.x <= -secondRootConfig.shakeRange)
				{
					edgeX = -secondRootConfig.shakeRange;
					edgeY = shakeLocalOffset.y * edgeX / shakeLocalOffset.x;
					hasHitEdge = true;
					hitEdge = 2;
				}
				else if (shakeLocalOffset.y >= secondRootConfig.shakeRange)
				{
					edgeY = secondRootConfig.shakeRange;
					edgeX = shakeLocalOffset.x * edgeY / shakeLocalOffset.y;
					hasHitEdge = true;
					hitEdge = 1;
				}
				else if (shakeLocalOffset.y <= -secondRootConfig.shakeRange)
				{
					edgeY = -secondRootConfig.shakeRange;
					edgeX = shakeLocalOffset.x * edgeY / shakeLocalOffset.y;
					hasHitEdge = true;
					hitEdge = 3;
				}
				if (hasHitEdge)
				{
					this.secondRoot.localPosition = this.secondRootShakeInitPos + this.secondRootShakeInitRot * new Vector3(edgeX, edgeY, 0f);
					// Bounces alternate between a fresh random direction and a mirror reflection
					// off the edge that was hit. The hitEdge values 0 to 3 select the right, top, left
					// and bottom edges respectively.
					if (this.oddEven == 0)
					{
						this.dir = this.secondRootShakeInitRot * new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f).normalized;
					}
					else
					{
						this.dir = Vector3.Reflect(this.dir, (hitEdge == 0) ? (this.secondRootShakeInitRot * Vector3.left) : ((hitEdge == 1) ? (this.secondRootShakeInitRot * Vector3.down) : ((hitEdge == 2) ? (this.secondRootShakeInitRot * Vector3.right) : (this.secondRootShakeInitRot * Vector3.up))));
					}
					this.oddEven = (this.oddEven + 1) % 2;
				}
			}
			secondRootConfig.currentShakeTime += Time.deltaTime;
			// The return phase starts 0.1 s before maxShakeTime. It lasts distance / shakeStrength
			// seconds and ends when within 0.1 units, snapping to the start position and firing
			// the end callback.
			if (secondRootConfig.currentShakeTime >= secondRootConfig.maxShakeTime - 0.1f)
			{
				if (!this.startBack)
				{
					this.startBack = true;
					this.startBackPos = this.secondRoot.localPosition;
					this.shakeBackTotalTime = (this.startBackPos - this.secondRootShakeInitPos).magnitude / secondRootConfig.shakeStrength;
				}
				this.shakeBackTime += Time.deltaTime;
				this.secondRoot.localPosition = Vector3.Lerp(this.startBackPos, this.secondRootShakeInitPos, this.shakeBackTime / this.shakeBackTotalTime);
				Vector3 backOffset = this.secondRoot.localPosition - this.secondRootShakeInitPos;
				if (backOffset.magnitude < 0.1f)
				{
					secondRootConfig.specialOver = true;
					this.secondRoot.localPosition = this.secondRootShakeInitPos;
					if (this.handleArray[1] != null)
					{
						this.handleArray[1].Invoke();
						this.handleArray[1] = null;
					}
				}
			}
			break;
		}
		case CameraController.CameraBehaviour.Nearby:
			if (!secondRootConfig.hasNearStarted)
			{
				secondRootConfig.hasNearStarted = true;
				this.nearStartTime = Time.time;

				// Duration = nearTime * (current z offset / (root-to-target z distance *
				// nearPercent) + 1), taken as an absolute value. At zero offset it is nearTime. If
				// the second root already sits at the target point, the ratio is -1, the duration
				// is 0 and the approach counts as reached at once.
				this.nearRealNeedTime = ((this.secondRoot.position.z - this.root.position.z) / ((this.root.position.z - this.followTarget.position.z) * secondRootConfig.nearPercent) + 1f) * secondRootConfig.nearTime;
				this.nearRealNeedTime = Mathf.Abs(this.nearRealNeedTime);
				this.nearInitPos = this.secondRoot.localPosition;
				
				if (this.nearRealNeedTime <= 0.001f)
				{
					secondRootConfig.hasReached = true;
				}
			}

			if (secondRootConfig.hasReached)
			{
				break;
			}
			// The target is the point nearPercent of the way from the root toward the follow
			// target along world z, converted into the root's local space.
			Vector3 nearTargetLocalPos = this.root.InverseTransformPoint(new Vector3(this.root.position.x, this.root.position.y, this.root.position.z + (this.followTarget.position.z - this.root.position.z) * secondRootConfig.nearPercent));
			float nearLerpFraction = Mathf.Clamp01((Time.time - this.nearStartTime) / this.nearRealNeedTime);
			// Blends from the current position with a fraction that grows to 1, so the approach
			// speeds up and lands exactly when the elapsed time reaches the duration.
			this.secondRoot.localPosition = Vector3.Lerp(this.secondRoot.localPosition, nearTargetLocalPos, nearLerpFraction);
			if (nearLerpFraction >= 1f)
			{
				secondRootConfig.hasReached = true;
			}
			break;
		case CameraController.CameraBehaviour.RotateShake:
			// The first frame only records the start time and builds the envelope curve, with time
			// on x and scale on y; jitter begins next frame.
			if (!secondRootConfig.hasRotateShakeStart)
			{
				secondRootConfig.hasRotateShakeStart = true;
				this.rotateShakeStartTime = Time.time;
				this.rotateShakeBezier = new Bezier(new Vector3(0f, 0.2f, 0f), new Vector3(secondRootConfig.maxRotateShakeTime * 0.5f, 1.2f, 0f), new Vector3(secondRootConfig.maxRotateShakeTime * 0.5f, 1.2f, 0f), new Vector3(secondRootConfig.maxRotateShakeTime, 0.2f, 0f));
				break;
			}
			float rotateShakeProgress = (Time.time - this.rotateShakeStartTime) / secondRootConfig.maxRotateShakeTime;
			rotateShakeProgress = Mathf.Min(rotateShakeProgress, 1f);
			float y = this.rotateShakeBezier.GetPoint(rotateShakeProgress).y;
			Vector3 jitterRange = secondRootConfig.rotateShakeRange * y;
			// A fresh random rotation every frame, each axis within plus or minus rotateShakeRange
			// scaled by the envelope's y at the current progress. When progress reaches 1,
			// rotation resets to identity and the end callback fires.
			this.secondRoot.localRotation = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(jitterRange.x * -1f, jitterRange.x), UnityEngine.Random.Range(jitterRange.y * -1f, jitterRange.y), UnityEngine.Random.Range(jitterRange.z * -1f, jitterRange.z)));
			if (rotateShakeProgress >= 1f)
			{
				secondRootConfig.specialOver = true;
				this.secondRoot.localRotation = Quaternion.identity;
				if (this.handleArray[1] != null)
				{
					this.handleArray[1].Invoke();
					this.handleArray[1] = null;
				}
			}
			break;
		default:
			Logger.Error("CameraController unexcepted cameraSecRoot behaviour : {0}", new object[]
			{
				secondRootConfig.specialBehaviour
			});
			break;

		}
	}

	/// <summary>
	/// The first call enables the animator and plays the state from time 0, then returns so the
	/// pose is applied next frame. Later calls re-aim the animated camera at the chosen target
	/// while keeping the animation's roll around forward. When the named state reaches
	/// normalizedTime 1, the animator is disabled so the last pose stays, and the end callback
	/// fires once.
	/// </summary>
	private void CalculateThdRoot()
	{
		if (this.handleArray[2] != null)
		{
			this.handleArray[2].Invoke();
			this.handleArray[2] = null;
		}
		CameraController.ThirdRootConfig ThirdRootConfig = this.currentConfigs[2] as CameraController.ThirdRootConfig;
		if (string.IsNullOrEmpty(ThirdRootConfig.camAniStateName))
		{
			return;
		}
		if (!ThirdRootConfig.hasStartPlayAni)
		{
			ThirdRootConfig.hasStartPlayAni = true;
			this.cameraAnimator.enabled = true;
			this.cameraAnimator.Play(ThirdRootConfig.camAniStateName, 0, 0f);
			return;
		}
		Vector3 eulerAngles = this.cameraComponentTr.rotation.eulerAngles;
		switch (ThirdRootConfig.lookAtType)
		{
		case CameraController.CameraLookAtType.LookTarget:
			this.cameraComponentTr.LookAt(this.cameraLookTarget);
			this.cameraComponentTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
			break;
		case CameraController.CameraLookAtType.FollowTarget:
			this.cameraComponentTr.LookAt(this.followTarget);
			this.cameraComponentTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
			break;
		}
		AnimatorStateInfo animatorStateInfo = this.cameraAnimator.GetCurrentAnimatorStateInfo(0);



		// Skips frames where the animator has not yet entered the requested state, so a previous
		// state's normalizedTime cannot end the shot early.
		if (!animatorStateInfo.IsName(ThirdRootConfig.camAniStateName))
		{
			return;
		}
		if (this.cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
		{
			
			this.cameraAnimator.enabled = false;
			if (this.handleArray[3] != null)
			{
				this.handleArray[3].Invoke();
				this.handleArray[3] = null;
			}
		}
	}

	/// <summary>
	/// Story counterpart of CalculateThdRoot. It returns if the story rig was never built, and logs
	/// on every frame while the state name is empty. Both look types aim at the story look target.
	/// </summary>
	private void CalculateStory()
	{
		
		if (this.handleArray[2] != null)
		{
			this.handleArray[2].Invoke();
			this.handleArray[2] = null;
		}
		
		if (this.storyRootAnimator == null)
		{
			return;
		}
		CameraController.StoryConfig storyConfig = this.currentConfigs[3] as CameraController.StoryConfig;
		if (string.IsNullOrEmpty(storyConfig.storyAniStateName))
		{
			Debug.LogError("空的剧情动画名称！");
			return;
		}
		
		if (!storyConfig.hasStartPlayAni)
		{
			storyConfig.hasStartPlayAni = true;
			this.storyRootAnimator.enabled = true;
			this.storyRootAnimator.Play(storyConfig.storyAniStateName, 0, 0f);
			
		}
		else
		{
			Vector3 eulerAngles = this.cameraComponentTr.rotation.eulerAngles;
			switch (storyConfig.lookAtType)
			{
			case CameraController.CameraLookAtType.FollowTarget:
			case CameraController.CameraLookAtType.LookTarget:
				this.cameraComponentTr.LookAt(this.storyLookTarget);
				this.cameraComponentTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
				break;
			}

			if (this.storyRootAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				
				this.storyRootAnimator.enabled = false;
				if (this.handleArray[3] != null)
				{
					
					this.handleArray[3].Invoke();
					this.handleArray[3] = null;
				}
			}
		}
	}

	/// <summary>
	/// Despite its name, this only reads the caches and creates the helper camera if needed. Story
	/// entries are returned as stored. For a FollowTarget third-root clip with a target present, it
	/// places the parent at the cached pose, re-aims the helper camera at the target's current
	/// position (keeping roll) and returns a new copy with that rotation, leaving the cache
	/// unchanged.
	/// </summary>
	private CameraController.AnimationData StartSmapleExistClip(string _clipName, int _clipType)
	{
		
		if (!this.tempCameraTr)
		{
			
			this.tempCameraTr = new GameObject("tempCamera").transform;
			
			Camera tempCamera = this.tempCameraTr.gameObject.AddComponent<Camera>();
			tempCamera.cullingMask = 0;
			tempCamera.enabled = false;
		}
		
		this.tempCameraTr.gameObject.name = "tempCamera";
		if (_clipType == 0)
		{
			
			return (!this.storyClipsDataDic.ContainsKey(_clipName)) ? null : this.storyClipsDataDic[_clipName];
		}
		if (this.dynamicClipsDataDic.ContainsKey(_clipName))
		{
			CameraController.AnimationData animationData = this.dynamicClipsDataDic[_clipName];
			CameraController.ThirdRootConfig thirdRootConfig = this.currentConfigs[2] as CameraController.ThirdRootConfig;
			if (thirdRootConfig.lookAtType == CameraController.CameraLookAtType.FollowTarget)
			{
				// The camera is moved under thirdRoot while its parent is repositioned, so it
				// keeps its world pose, and then moved back.
				this.cameraComponentTr.parent = this.thirdRoot;
				this.dynamicCameraParent.localPosition = this.dynamicClipsDataDic[_clipName].firstFrameParentPos;
				this.dynamicCameraParent.localRotation = this.dynamicClipsDataDic[_clipName].firstFrameParentRot;
				this.cameraComponentTr.parent = this.dynamicCameraParent;
				this.tempCameraTr.parent = this.dynamicCameraParent;
				this.tempCameraTr.localPosition = this.dynamicClipsDataDic[_clipName].firstFramePos;
				this.tempCameraTr.localRotation = this.dynamicClipsDataDic[_clipName].firstFrameRot;
				Vector3 eulerAngles = this.tempCameraTr.rotation.eulerAngles;
				if (this.followTarget != null)
				{
					this.tempCameraTr.LookAt(this.followTarget);
					
					this.tempCameraTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
					animationData = new CameraController.AnimationData();
					animationData.animationName = this.dynamicClipsDataDic[_clipName].animationName;
					animationData.firstFramePos = this.dynamicClipsDataDic[_clipName].firstFramePos;
					animationData.firstFrameRot = this.tempCameraTr.localRotation;
					animationData.firstFrameFOV = this.dynamicClipsDataDic[_clipName].firstFrameFOV;
					animationData.firstFrameParentPos = this.dynamicClipsDataDic[_clipName].firstFrameParentPos;
					animationData.firstFrameParentRot = this.dynamicClipsDataDic[_clipName].firstFrameParentRot;
				}
			}
			return animationData;
		}
		return null;
	}

	/// <summary>
	/// On a cache hit, this sets up the camera blend at once and ends the transition immediately if
	/// the camera already matches. On a miss, it builds the sampling rig and starts the coroutine;
	/// SampleOver stays false until that finishes.
	/// </summary>
	private void StartSample(string _clipName, int _clipType)
	{
		this.SampleOver = false;
		CameraController.AnimationData animationData = this.StartSmapleExistClip(_clipName, _clipType);
		
		if (animationData != null)
		{
			this.cameraComponentTr.parent = ((_clipType != 0) ? this.thirdRoot : this.storyRoot);
			Transform cameraParent = (_clipType != 0) ? this.dynamicCameraParent : this.storyCameraParent;
			cameraParent.localPosition = animationData.firstFrameParentPos;
			cameraParent.localRotation = animationData.firstFrameParentRot;
			this.cameraComponentTr.parent = cameraParent;
			this.transitionCameraTrInitPos[2] = this.cameraComponentTr.localPosition;
			this.transitionCameraTrinitRot[2] = this.cameraComponentTr.localRotation;
			this.transitionCameraTrInitFOV[2] = this.cameraComponentTr.camera.fieldOfView;
			this.transitionCameraTrTargetPos[2] = animationData.firstFramePos;
			this.transitionCameraTrTargetRot[2] = animationData.firstFrameRot;
			this.transitionCameraTrTargetFOV[2] = animationData.firstFrameFOV;
			this.transitionBeginTime[2] = Time.time;
			this.SampleOver = true;
			if (this.IsAlmostMatch())
			{
				this.isInTransition[2] = false;
			}
			return;
		}
		this.CreateStoryStruct(_clipType);
		base.StartCoroutine(this.StartGetTheClip(_clipName, _clipType));
	}

	/// <summary>
	/// Prepares sampling. The real camera is renamed and moved up to the sample root, and the
	/// helper takes the name MainCamera under the camera parent. Any clip curve bound by that name
	/// and path then drives the helper instead of the real camera. GetFirstFrameState swaps the
	/// names back.
	/// </summary>
	private void CreateStoryStruct(int _clipType)
	{
		this.cameraComponentTr.gameObject.name = "TheRealMainCamera";
		this.cameraComponentTr.parent = ((_clipType != 0) ? this.thirdRoot : this.storyRoot);
		if (!this.tempCameraTr)
		{
			this.tempCameraTr = new GameObject("MainCamera").transform;


			Camera tempCamera = this.tempCameraTr.gameObject.AddComponent<Camera>();
			tempCamera.cullingMask = 0;
			tempCamera.enabled = false;
		}
		this.tempCameraTr.gameObject.name = "MainCamera";
		int clipType = _clipType;
		if (clipType != 0)
		{
			if (clipType != 1)
			{
				Debug.LogError("CameraController:unexcepted type in CreateStoryStruct(),type = " + _clipType);
			}
			else
			{
				this.tempCameraTr.parent = this.dynamicCameraParent;
				this.cameraAnimator.Rebind();
				
			}
		}
		else
		{
			this.tempCameraTr.parent = this.storyCameraParent;
			this.storyRootAnimator.Rebind();
		}
	}

	/// <summary>
	/// Plays the state, then polls each frame until the animator reports a current clip whose name
	/// equals the configured state name. It then disables the animator and samples the first frame.
	/// If a newer sample has started, it exits without sampling.
	/// </summary>
	private IEnumerator StartGetTheClip(string _clipName, int _clipType)
	{
		bool hasGet = false;

		CameraController cameraController = this;
		int tempOneFlag;
		cameraController.oneFlag = (tempOneFlag = cameraController.oneFlag + 1);

		
		Animator tempAnimator = (_clipType != 0) ? this.cameraAnimator : this.storyRootAnimator;
		
		tempAnimator.enabled = true;
		tempAnimator.Play(_clipName, 0, 0f);
		// Waits one frame so the animator can enter the requested state before it is queried.
		yield return null;
		
		while (!hasGet)
		{
			yield return null;
			if (tempOneFlag != this.oneFlag)
			{
				yield break;
			}
			
			AnimationInfo[] animationInfo = tempAnimator.GetCurrentAnimationClipState(0);
			if (animationInfo.Length > 0)
			{
				if (animationInfo[0].clip.name == ((_clipType != 0) ? ((CameraController.ThirdRootConfig)this.currentConfigs[2]).camAniStateName : ((CameraController.StoryConfig)this.currentConfigs[3]).storyAniStateName))
				{
					tempAnimator.enabled = false;
					this.GetFirstFrameState(animationInfo[0].clip, _clipType);
					hasGet = true;




				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Samples frame 0 of the clip on the sample root, which poses the camera parent and the helper
	/// camera. It takes the helper's pose and FOV as the blend target, caches the first frame,
	/// restores names, returns the real camera under the parent (keeping its world pose) as the
	/// blend start, and marks sampling done.
	/// </summary>
	private void GetFirstFrameState(AnimationClip _clip, int _clipType)
	{
		
		Transform sampleRoot = (_clipType != 0) ? this.thirdRoot : this.storyRoot;
		Transform cameraParent = (_clipType != 0) ? this.dynamicCameraParent : this.storyCameraParent;
		Animator animator = (_clipType != 0) ? this.cameraAnimator : this.storyRootAnimator;
		sampleRoot.gameObject.SampleAnimation(_clip, 0f);
		this.tempCameraTr.gameObject.name = "tempCamera";
		Vector3 eulerAngles = this.tempCameraTr.rotation.eulerAngles;
		Quaternion localRotation = this.tempCameraTr.localRotation;
		if (_clipType == 0)
		{
			switch (((CameraController.StoryConfig)this.currentConfigs[3]).lookAtType)
			{
			case CameraController.CameraLookAtType.FollowTarget:
			case CameraController.CameraLookAtType.LookTarget:
				this.tempCameraTr.LookAt(this.storyLookTarget);
				this.tempCameraTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
				localRotation = this.tempCameraTr.localRotation;
				break;
			}
		}
		else
		{
			switch (((CameraController.ThirdRootConfig)this.currentConfigs[2]).lookAtType)
			{
			case CameraController.CameraLookAtType.LookTarget:
				this.tempCameraTr.LookAt(this.cameraLookTarget);
				this.tempCameraTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
				localRotation = this.tempCameraTr.localRotation;
				break;
			// For FollowTarget the cached rotation is left as the animated one, because
			// StartSmapleExistClip re-aims it at the target's position when the cache is used. The
			// blend target still uses the aimed rotation read below.
			case CameraController.CameraLookAtType.FollowTarget:
				this.tempCameraTr.LookAt(this.followTarget);
				this.tempCameraTr.Rotate(Vector3.forward, eulerAngles.z, Space.Self);
				break;
			}
		}
		this.transitionCameraTrTargetPos[2] = this.tempCameraTr.localPosition;
		this.transitionCameraTrTargetRot[2] = this.tempCameraTr.localRotation;
		this.transitionCameraTrTargetFOV[2] = this.tempCameraTr.GetComponent<Camera>().fieldOfView;
		CameraController.AnimationData animationData = new CameraController.AnimationData();
		animationData.animationName = _clip.name;
		animationData.firstFramePos = this.tempCameraTr.localPosition;
		animationData.firstFrameRot = localRotation;
		animationData.firstFrameFOV = this.transitionCameraTrTargetFOV[2];
		animationData.firstFrameParentPos = cameraParent.localPosition;
		animationData.firstFrameParentRot = cameraParent.localRotation;
		if (_clipType == 0)
		{
			this.storyClipsDataDic.Add(animationData.animationName, animationData);
		}
		else
		{
			this.dynamicClipsDataDic.Add(animationData.animationName, animationData);
		}
		this.cameraComponentTr.gameObject.name = "MainCamera";
		this.cameraComponentTr.parent = cameraParent;
		this.transitionCameraTrInitPos[2] = this.cameraComponentTr.localPosition;
		this.transitionCameraTrinitRot[2] = this.cameraComponentTr.localRotation;
		this.transitionCameraTrInitFOV[2] = this.cameraComponentTr.camera.fieldOfView;
		
		// Rebind resets the animator's bindings after the manual sampling.
		animator.Rebind();
		
		this.transitionBeginTime[2] = Time.time;
		this.SampleOver = true;
		if (this.IsAlmostMatch())
		{
			this.isInTransition[2] = false;
		}
	}

	/// <summary>
	/// Shared setup for slots 0 to 2: records the current state name for CanChangeState, resets the
	/// config's flags, switches to Dynamic, clears the slot's transition flag for the Init method
	/// to set, and resolves DEFAULT to the config's own mode.
	/// </summary>
	private void SetDynamicCommonVariables(int _index, CameraController.Config _config, CameraController.TransitionMode _lerpMode, float _lerpTime)
	{
		if (_index < 0 || _index > 2)
		{
			return;
		}
		this.currentRootsStateNames[_index] = this.currentStateName;
		this.currentConfigs[_index] = _config;
		this.currentConfigs[_index].InitAllFlags();
		this.currentConfigType = CameraController.ConfigType.Dynamic;
		this.isInTransition[_index] = false;
		this.transitionMode[_index] = ((_lerpMode != CameraController.TransitionMode.DEFAULT) ? _lerpMode : this.currentConfigs[_index].transitionMode);
		this.lerpTime[_index] = _lerpTime;
	}

	/// <summary>
	/// The target rotation is found by running CalculateRootRot and restoring the previous
	/// rotation. FixedLinear blends from the captured start, reaching the midpoint at t = 0.5.
	/// Other modes blend from the current pose by t each frame, so the gap shrinks by (1 - t) per
	/// frame and the blend ends early once within matchValue.
	/// </summary>
	private void TransitionRoot(float _time)
	{
		this.secondRootInitPos = this.secondRoot.position;
		CameraController.RootConfig rootConfig = this.currentConfigs[0] as CameraController.RootConfig;
		Vector3 rootTargetPos = this.GetFollowTargetOffset() + rootConfig.positionOffset;
		Quaternion savedRotation = this.root.rotation;
		this.CalculateRootRot(rootConfig);
		Quaternion targetRotation = this.root.rotation;
		this.root.rotation = savedRotation;
		this.root.position = Vector3.Lerp((this.transitionMode[0] != CameraController.TransitionMode.FixedLinear) ? this.root.position : this.transitionCameraTrInitPos[0], rootTargetPos, _time);
		this.root.rotation = Quaternion.Slerp((this.transitionMode[0] != CameraController.TransitionMode.FixedLinear) ? this.root.rotation : this.transitionCameraTrinitRot[0], targetRotation, _time);
		// Lerp and Slerp clamp t, so at t of 1 or more the root lands exactly on target before the
		// transition ends.
		if (_time >= 1f)
		{
			this.isInTransition[0] = false;
			return;
		}
		if (this.transitionMode[0] != CameraController.TransitionMode.FixedLinear)
		{
			bool positionMatched = false;
			bool rotationMatched = false;
			Vector3 positionDelta = this.root.position - rootTargetPos;
			positionMatched = (positionDelta.sqrMagnitude <= this.matchValue);
			rotationMatched = ((this.root.rotation.eulerAngles - targetRotation.eulerAngles).sqrMagnitude <= this.matchValue);
			if (positionMatched && rotationMatched)
			{
				this.isInTransition[0] = false;
				this.root.position = rootTargetPos;
				this.root.rotation = targetRotation;
			}
		}
	}

	/// <summary>
	/// Same scheme as TransitionRoot, but toward the fixed targets stored by InitSecRootState.
	/// </summary>
	private void TransitionSecRoot(float _time)
	{
		this.secondRoot.localPosition = Vector3.Lerp((this.transitionMode[1] != CameraController.TransitionMode.FixedLinear) ? this.secondRoot.localPosition : this.transitionCameraTrInitPos[1], this.transitionCameraTrTargetPos[1], _time);
		this.secondRoot.localRotation = Quaternion.Slerp((this.transitionMode[1] != CameraController.TransitionMode.FixedLinear) ? this.secondRoot.localRotation : this.transitionCameraTrinitRot[1], this.transitionCameraTrTargetRot[1], _time);
		if (_time >= 1f)
		{
			this.isInTransition[1] = false;
			return;
		}
		if (this.transitionMode[1] != CameraController.TransitionMode.FixedLinear)
		{
			bool positionMatched = false;
			bool rotationMatched = false;
			Vector3 positionDelta = this.secondRoot.localPosition - this.transitionCameraTrTargetPos[1];
			positionMatched = (positionDelta.sqrMagnitude <= this.matchValue);
			rotationMatched = ((this.secondRoot.localRotation.eulerAngles - this.transitionCameraTrTargetRot[1].eulerAngles).sqrMagnitude <= this.matchValue);
			if (positionMatched && rotationMatched)
			{
				this.isInTransition[1] = false;
				this.secondRoot.localPosition = this.transitionCameraTrTargetPos[1];
				this.secondRoot.localRotation = this.transitionCameraTrTargetRot[1];
			}
		}
	}

	/// <summary>
	/// Same scheme for the camera's local pose and field of view, toward the first frame or reset
	/// pose stored when the transition began.
	/// </summary>
	private void TransitionCamera(float _time)
	{
		this.cameraComponentTr.localPosition = Vector3.Lerp((this.transitionMode[2] != CameraController.TransitionMode.FixedLinear) ? this.cameraComponentTr.localPosition : this.transitionCameraTrInitPos[2], this.transitionCameraTrTargetPos[2], _time);
		this.cameraComponentTr.localRotation = Quaternion.Slerp((this.transitionMode[2] != CameraController.TransitionMode.FixedLinear) ? this.cameraComponentTr.localRotation : this.transitionCameraTrinitRot[2], this.transitionCameraTrTargetRot[2], _time);
		this.camera.fieldOfView = Mathf.Lerp((this.transitionMode[2] != CameraController.TransitionMode.FixedLinear) ? this.camera.fieldOfView : this.transitionCameraTrInitFOV[2], this.transitionCameraTrTargetFOV[2], _time);
		if (_time >= 1f)
		{
			this.isInTransition[2] = false;
			return;
		}
		if (this.transitionMode[2] != CameraController.TransitionMode.FixedLinear && this.IsAlmostMatch())
		{
			this.cameraComponentTr.localPosition = this.transitionCameraTrTargetPos[2];
			this.cameraComponentTr.localRotation = this.transitionCameraTrTargetRot[2];
			this.camera.fieldOfView = this.transitionCameraTrTargetFOV[2];
			this.isInTransition[2] = false;
		}
	}

	/// <summary>
	/// True only when position, rotation and FOV are all within matchValue of the camera targets.
	/// </summary>
	private bool IsAlmostMatch()
	{
		bool positionMatched = false;
		bool rotationMatched = false;
		bool fovMatched = false;
		Vector3 positionDelta = this.cameraComponentTr.localPosition - this.transitionCameraTrTargetPos[2];
		positionMatched = (positionDelta.sqrMagnitude <= this.matchValue);
		rotationMatched = ((this.cameraComponentTr.localRotation.eulerAngles - this.transitionCameraTrTargetRot[2].eulerAngles).sqrMagnitude <= this.matchValue);
		fovMatched = (Mathf.Abs(this.camera.fieldOfView - this.transitionCameraTrTargetFOV[2]) <= this.matchValue);
		if (!positionMatched || !rotationMatched)
		{
			return false;
		}
		if (!fovMatched)
		{
			return false;
		}
		return true;
	}

	private void StopAllAnimator()
	{
		if (this.storyRootAnimator)
		{
			this.storyRootAnimator.enabled = false;
		}
		if (this.cameraAnimator)
		{
			this.cameraAnimator.enabled = false;
		}
	}

	private void StopStoryAnimator()
	{
		if (this.storyRootAnimator)
		{
			this.storyRootAnimator.enabled = false;
		}
	}

	private void StopThdRootAnimator()
	{
		if (this.cameraAnimator)
		{
			this.cameraAnimator.enabled = false;
		}
	}

	/// <summary>
	/// Searches the root, second, third and story lists in that order and returns the first config
	/// with the ID. Logs when none matches; a negative ID returns null without a log.
	/// </summary>
	private CameraController.Config FindAnyConfigById(int _id)
	{
		if (_id < 0)
		{
			return null;
		}
		
		foreach (CameraController.RootConfig rootConfig in this.rootConfigArray)
		{
			if (rootConfig.configID == _id)
			{
				return rootConfig;
			}
		}
		
		foreach (CameraController.SecondRootConfig secondRootConfig in this.secRootConfigArray)
		{
			if (secondRootConfig.configID == _id)
			{
				return secondRootConfig;
			}
		}
		foreach (CameraController.ThirdRootConfig thirdRootConfig in this.thdRootConfigArray)
		{
			if (thirdRootConfig.configID == _id)
			{
				return thirdRootConfig;
			}
		}
		foreach (CameraController.StoryConfig storyConfig in this.storyConfigArray)
		{
			if (storyConfig.configID == _id)
			{
				return storyConfig;
			}
		}
		Logger.Error("cannot find any cameraConfig ID {0} !", new object[]
		{
			_id
		});
		return null;
	}

	/// <summary>
	/// Linear search returning the first match. Nothing is logged on a miss, so the calling
	/// ChangeXState quietly does nothing.
	/// </summary>
	private CameraController.RootConfig FindRootConfigById(int _id)
	{
		if (_id < 0)
		{
			return null;
		}
		foreach (CameraController.RootConfig rootConfig in this.rootConfigArray)
		{
			if (rootConfig.configID == _id)
			{
				return rootConfig;
			}
		}
		return null;
	}

	private CameraController.SecondRootConfig FindSecRootConfigById(int _id)
	{
		if (_id < 0)
		{
			return null;
		}
		foreach (CameraController.SecondRootConfig secondRootConfig in this.secRootConfigArray)
		{
			if (secondRootConfig.configID == _id)
			{
				return secondRootConfig;
			}
		}
		return null;
	}

	private CameraController.ThirdRootConfig FindThdRootConfigById(int _id)
	{
		if (_id < 0)
		{
			return null;
		}
		foreach (CameraController.ThirdRootConfig thirdRootConfig in this.thdRootConfigArray)
		{
			if (thirdRootConfig.configID == _id)
			{
				return thirdRootConfig;
			}
		}
		return null;
	}

	private CameraController.StoryConfig FindStoryConfigById(int _id)
	{
		if (_id < 0)
		{
			return null;
		}
		foreach (CameraController.StoryConfig storyConfig in this.storyConfigArray)
		{
			if (storyConfig.configID == _id)
			{
				return storyConfig;
			}
		}
		return null;
	}

	/// <summary>
	/// Follow target position with x scaled by globalXaxisModulus; with no target it returns (1, 1,
	/// 1).
	/// </summary>
	private Vector3 GetFollowTargetOffset()
	{
		if (this.followTarget == null)
		{
			return Vector3.one;
		}
		Vector3 position = this.followTarget.position;
		return new Vector3(position.x * this.globalXaxisModulus, this.followTarget.position.y, this.followTarget.position.z);
	}

	/// <summary>
	/// Rejects null configs, out-of-range slots, and a config with the same ID as the current one,
	/// so reapplying it does not restart its behaviour. A lower priority is refused unless the
	/// current state is the one that set the slot. Example: slot priority 5 set by state A;
	/// priority 3 is refused from state B but allowed from A; equal priority is always allowed.
	/// </summary>
	private bool CanChangeState(int _index, CameraController.Config _config)
	{
		if (_config == null || _index < 0 || _index > this.currentConfigs.Length - 1)
		{
			return false;
		}
		if (this.currentConfigs[_index] != null)
		{
			if (_config.configID == this.currentConfigs[_index].configID || (_config.priority < this.currentConfigs[_index].priority && this.currentStateName != this.currentRootsStateNames[_index]))
			{
				return false;
			}
		}
		return true;
	}
}
