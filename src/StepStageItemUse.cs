/*
 * Each update checks the mission state and routes to _missionFailStepName only on Fail or
 * Fail_NoTry; in any other state no next step is set.
 */
using UnityEngine;

public class StepStageItemUse : TurnStep
{
	public string _missionFailStepName = "STAGE_MISSION_FAIL";

	public override void OnUpdate()
    {
        switch (InstanceAvatar.Get<MissionManager>().MissionState)
        {
            case MissionManager.eMissionState.Fail:
            case MissionManager.eMissionState.Fail_NoTry:
				StageManager stageManager = InstanceAvatar.Get<StageManager>();
				stageManager.NextStepName = _missionFailStepName;
                break;
            default:
                break;
        }
    }
}
