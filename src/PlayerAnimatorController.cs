/*
 * Wraps the Animator found on this object or its children, playing base-layer states by full path
 * name through CrossFade. Play skips a state that is already current, while PlayAnyway always
 * restarts the fade. The standby method draws from a random sequence over 0, 1 and 2, plays the
 * matching state and voice and returns the state name to the caller. CurrentAnimationIdx maps the
 * current state to a fixed integer code.
 */
using UnityEngine;

public class PlayerAnimatorController : MonoBehaviour
{
	private const string ANIM_STAT_NULL 			= "Base Layer.null";
	
	private const string ANIM_STAT_CITY_PLANE_IDLE 	= "Base Layer.city_plane_idle";
	private const string ANIM_STAT_CITY_PLANE_IDLE_1 = "Base Layer.city_plane_idle001";
	private const string ANIM_STAT_CITY_PLANE_IDLE_2 = "Base Layer.city_plane_idle002";
	private const string ANIM_STAT_CITY_ROBOT_IDLE 	= "Base Layer.city_robot_idle";
	private const string ANIM_STAT_CITY_ROBOT_STANDBY_1 = "Base Layer.city_robot_idle001";
	private const string ANIM_STAT_CITY_ROBOT_STANDBY_2 = "Base Layer.city_robot_idle002";
	private const string ANIM_STAT_CITY_ROBOT_STANDBY_3 = "Base Layer.city_robot_idle003";
	private const string ANIM_STAT_CITY_PLANE_TO_ROBOT = "Base Layer.city_transform_robot";
	private const string ANIM_STAT_CITY_ROBOT_TO_PLANE = "Base Layer.city_transform_plane";
	
	private const string ANIM_STAT_FLYAWAY_SET_OUT 	 = "Base Layer.city_plane_setout";
	
	private Animator _animator = null;
	
	private Utils.RndSequences<int> 		_daijiAnims	= new Utils.RndSequences<int>(0, 1, 2);

	public void Awake()
	{
		_animator = GetComponentInChildren< Animator >();
		if (_animator == null)
		{
			Logger.Error("Lack Animator component.");
		}
	}
	
    public AnimatorStateInfo CurrentStateInfo
    {
        // Reads layer 0, the only layer every query in this class uses.
        get { return _animator.GetCurrentAnimatorStateInfo(0); }
    }
	
	public bool IsPlaying(string stateName)
	{
		AnimatorStateInfo currentStat = _animator.GetCurrentAnimatorStateInfo( 0 );
		return currentStat.IsName( stateName );
	}
		
	public void Play(string stateName, float duration = 0)
	{
		if (string.IsNullOrEmpty(stateName)) return;
		// Prevents restarting a state already playing; duration defaults to 0 for an immediate
		// switch.
		if (IsPlaying(stateName)) return;
		
		_animator.CrossFade(stateName, duration);
	}

    public void PlayAnyway(string stateName, float duration = 0f)
    {
        if (string.IsNullOrEmpty(stateName)) return;

        _animator.CrossFade(stateName, duration);
    }
	
    public bool IsPlayFinished( string stateName )
    {
		AnimatorStateInfo currentStat = _animator.GetCurrentAnimatorStateInfo( 0 );
        // Counts a state as finished once its normalized time reaches 0.95, just short of one full
        // play.
        return currentStat.IsName( stateName ) && CurrentStateInfo.normalizedTime >= 0.95f;
    }
	
	public void PlayCityTransformPlane()
    {
		Play(ANIM_STAT_CITY_ROBOT_TO_PLANE);
    }
	
	public void PlayCityTransformRobot()
    {
		Play(ANIM_STAT_CITY_PLANE_TO_ROBOT);
    }

    public void PlayCityPlaneIdle()
	{
        Play(ANIM_STAT_CITY_PLANE_IDLE);
    }

    public void PlayCityPlaneIdle001()
    {
        Play(ANIM_STAT_CITY_PLANE_IDLE_1);
    }

    public void PlayCityPlaneIdle002()
    {
        Play(ANIM_STAT_CITY_PLANE_IDLE_2);
    }
	
	public void PlayCityRobotIdle()
	{	
        Play(ANIM_STAT_CITY_ROBOT_IDLE);
    }
	
	public void PlayStandbyAnimRandomly(out string stateName, string role)
	{
		// Reseeds before each draw; the sequence was built with the values 0, 1 and 2, and each
		// maps to one standby state and the voice clip named from the role plus a matching suffix.
		Utils.RandomSeed();
		int anim = _daijiAnims.Gen();		
		switch (anim)
		{
		case 0:
			{
				Play(ANIM_STAT_CITY_ROBOT_STANDBY_1, 0.1f);
				stateName = ANIM_STAT_CITY_ROBOT_STANDBY_1;
                SoundManager.PlayVoice(string.Format("{0:s}_daiji1", role));		
			}
			break;
		case 1:
			{
				Play(ANIM_STAT_CITY_ROBOT_STANDBY_2, 0.1f);
				stateName = ANIM_STAT_CITY_ROBOT_STANDBY_2;
                SoundManager.PlayVoice(string.Format("{0:s}_daiji2", role));		
			}
			break;
		case 2:
			{
				Play(ANIM_STAT_CITY_ROBOT_STANDBY_3, 0.1f);
				stateName = ANIM_STAT_CITY_ROBOT_STANDBY_3;
                SoundManager.PlayVoice(string.Format("{0:s}_daiji3", role));		
			}
			break;
		default:
			{
				// Every path must assign the out parameter, so an unexpected draw returns an empty
				// name without playing anything.
				stateName = string.Empty;
			}
			break;
		}
	}
	
	public void PlayFlyAwaySetout()
	{
        Play(ANIM_STAT_FLYAWAY_SET_OUT);
    }
	
	public int CurrentAnimationIdx
	{
		get 
		{
			// The codes do not follow declaration order, for example plane idle002 is 6; any
			// unlisted state, including setout, yields -1.
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_PLANE_IDLE)) return 0;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_PLANE_IDLE_1)) return 1;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_ROBOT_IDLE)) return 2;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_ROBOT_STANDBY_1)) return 3;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_ROBOT_TO_PLANE)) return 4;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_PLANE_TO_ROBOT)) return 5;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_PLANE_IDLE_2)) return 6;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_ROBOT_STANDBY_2)) return 7;
			if (CurrentStateInfo.IsName(ANIM_STAT_CITY_ROBOT_STANDBY_3)) return 8;
			
			return -1;
		}
	}
}
