/*
 * Holds the stage until EventCountManager reports no pending events, then requests _nextStepName
 * on each update.
 */
using UnityEngine;

public class StepWaitToNextStep : TurnStep
{
    public string _nextStepName = "BLOCK_MOVE_RESULT";

    public override void OnUpdate()
    {
        if(EventCountManager.Instance.hasEvent() == false)
        {
            var stgMgr = InstanceAvatar.Get<StageManager>();
            stgMgr.NextStepName = _nextStepName;
        }
    }
}
