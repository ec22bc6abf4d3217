/*
 * Reuses the whole challenge-state flow, swapping in a task mode, the "task" scene and its own
 * state name.
 */
using UnityEngine;

public class KupaoModeTaskState : KupaoModeChallengeState
{
    public override string Name()
    {
        return "KupaoModeTaskState";
    }
    
    protected override IKupaoMode Alloc()
    {
        return new KupaoModeTask();
    }

    protected override string sceneName
    {
        get { return "task"; }
    }
}
