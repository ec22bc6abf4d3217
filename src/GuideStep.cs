/*
 * Per-frame proximity trigger for one guide step. Once a flying guide is active and the player
 * comes within triggerDist of this object, it pauses the run mode and has the guide window show
 * this step's guide. It fires at most once per component.
 */
using UnityEngine;

public class GuideStep : MonoBehaviour
{
    public int stepId;
    public float triggerDist;
    public bool isLastStep;

    private ConfigGuideData _config;
    private bool _triggered;

    private Transform _cachedTr;

    private void Awake()
    {
        _cachedTr = transform;
        _config = ConfigGuideDataMgr.Get(stepId);
    }

    private void Update()
    {
        // A stepId of 0 turns the trigger off entirely.
        if (null == Player.Instance || stepId == 0)
        {
            return;
        }

        if (!GuideWindow.HasFlyingGuide)
        {
            return;
        }

        if (!_triggered)
        {
            float dist = (Player.Instance.cachedTr.position - _cachedTr.position).magnitude;
            if (dist <= triggerDist)
            {
                _triggered = true;

                // 暂停游戏中的逻辑
                Module<KupaoModeMgr>.Instance.KupaoMode.Pause(true, true);

                // 触发一步指导
                SingletonWindow<GuideWindow>.Instance.CurrentGuideId = stepId;
                SingletonWindow<GuideWindow>.Instance.DoFlyingGuide();
            }
        }
    }
}
