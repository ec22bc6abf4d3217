/*
 * Drives a character's looping animation cycle, along with its selection voice and upgrade effect.
 * Awake makes sure a PlayerAnimatorController exists and starts robot idle. Update then advances
 * every 3 seconds through robot idle, transform to plane, two plane idles and transform back, and
 * wraps around. Reset restarts the timer and the cycle state.
 */
using UnityEngine;

// 角色站台上使用的脚本
public class TeamCharacter : MonoBehaviour
{
    void Awake()
    {
        mAnimCtrl = GetComponent<PlayerAnimatorController>();
        if (mAnimCtrl == null)
        {
            mAnimCtrl = gameObject.AddComponent<PlayerAnimatorController>();
        }

        mAnimCtrl.PlayCityRobotIdle();
    }

    public void Reset()
    {
        mAnimTimeElapsed = 0;
        mCurrAnimType = AnimType.RobotIdle;
        mAnimCtrl.PlayCityRobotIdle();
    }

    void Update()
    {
        UpdateAnimPlay(Time.deltaTime);
    }

    void UpdateAnimPlay(float timeDelta)
    {
        mAnimTimeElapsed += timeDelta;
        // The first step after Awake or Reset replays robot idle, because the state still says
        // RobotIdle, so the transform starts only after about 6 s.
        if (mAnimTimeElapsed < AnimationPlayInterval) return;

        // The timer resets to 0 instead of subtracting the interval, so any overshoot past 3 s is
        // dropped.
        mAnimTimeElapsed = 0;
        switch (mCurrAnimType)
        {
            case AnimType.RobotIdle:
                mAnimCtrl.PlayCityRobotIdle();
                mCurrAnimType = AnimType.RobotToPlane;
                break;
            case AnimType.RobotToPlane:
                mAnimCtrl.PlayCityTransformPlane();
                mCurrAnimType = AnimType.PlaneIdle1;
                break;
            case AnimType.PlaneIdle1:
                mAnimCtrl.PlayCityPlaneIdle001();
                mCurrAnimType = AnimType.PlaneIdle2;
                break;
            case AnimType.PlaneIdle2:
                mAnimCtrl.PlayCityPlaneIdle002();
                mCurrAnimType = AnimType.PlaneToRobot;
                break;
            case AnimType.PlaneToRobot:
                mAnimCtrl.PlayCityTransformRobot();
                mCurrAnimType = AnimType.RobotIdle;
                break;
        }
    }

    private static readonly float AnimationPlayInterval = 3f;

    private enum AnimType
    {
        RobotIdle = 0,
        RobotToPlane,
        PlaneIdle1,
        PlaneIdle2,
        PlaneToRobot,
    }

    public Transform FootPoint;
    public ConfigPlayerData config;

    private PlayerAnimatorController mAnimCtrl;
    private float mAnimTimeElapsed = 0;
    private AnimType mCurrAnimType = AnimType.RobotIdle;

    public void OnFocus(bool focus)
    {
        // The voice name is built from the lower-cased eng_name and Utils.Rnd(1, 3): eng_name
        // "Hero" with a roll of 1 gives "hero_xuanze1". This requires config to be assigned.
        if (focus)
            SoundManager.PlayVoice(string.Format("{0}_xuanze{1}", config.eng_name.ToLower(), Utils.Rnd(1, 3)));
    }

    public void PlayUpgradeFx()
    {
        Singleton<AssetMgr>.Instance.LoadEffect("Maininterface_Upgrade_effect002", delegate (GameObject prefab)
        {
            // The effect is instantiated under FootPoint once its asset has loaded.
            Utils.Instantiate(prefab, FootPoint);
        }, false);
    }
}
