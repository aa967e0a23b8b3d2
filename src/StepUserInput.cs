/*
 * Step in which the player can act. Entering resets the block generator's count and the stage
 * match count and turns match hints on, and leaving turns them off. Each frame, a failed mission
 * state sends the stage to _missionFailStepName.
 */
using UnityEngine;

public class StepUserInput : TurnStep
{
    public string _missionFailStepName = "STAGE_MISSION_FAIL";

    public override void OnEnter()
    {
        // PreExecute 유저의 입력때 단 한번만 실행됨

        base.OnEnter();

        BlockCreaterManager.Instance.ClearGenerateCount();

        var stgMgr = InstanceAvatar.Get<StageManager>();
        stgMgr.MatchCount = 0;

        MatchHint.OnOff(true);
    }

    public override void OnLeave()
    {
        MatchHint.OnOff(false);
        
        base.OnLeave();
    }

    public override void OnUpdate()
    {
        var missionMgr = InstanceAvatar.Get<MissionManager>();
        switch (missionMgr.MissionState)
        {
            // Both fail states lead to the same step; any other state keeps the player in input.
            case MissionManager.eMissionState.Fail:
            case MissionManager.eMissionState.Fail_NoTry:
                var stg = InstanceAvatar.Get<StageManager>();
                stg.NextStepName = _missionFailStepName;
                break;
        }
    }
}
