/*
 * Once per turn, tallies mission progress and match effects on entering, then, once events finish,
 * routes to stage completion, mission success or the next turn.
 */
using UnityEngine;

public class StepStageConditionCheck : TurnStep
{
    public string _nextStepName = "USER_INPUT";
    public string _missionAccomplish = "USER_INPUT";
    public string _missionFail = "USER_INPUT";
    public string _stageComplete = "STAGE_COMPLETE";

	public override void OnEnter()
    {
        base.OnEnter();
		
		StageManager stageManager = InstanceAvatar.Get<StageManager>();
		
		// A completed stage skips the tally so progress is not counted again.
		if( stageManager.StageComplete )
		{
			return;
		}
		
        stageManager.OnMissionCount();
		stageManager.OnMatchProduction();
		// The match count is reset after the tally so the next turn starts from 0.
		stageManager.MatchCount = 0;
    }

    public override void OnUpdate()
    {
        // Routing waits until every pending event has finished.
        if (EventCountManager.Instance.hasEvent())
        {
            return;
        }

		StageManager stageManager = InstanceAvatar.Get<StageManager>();
		
		if( stageManager.StageComplete )
		{
            stageManager.NextStepName = _stageComplete;
		}
		else
		{
            switch (InstanceAvatar.Get<MissionManager>().MissionState)
            {
                case MissionManager.eMissionState.Fail:
                case MissionManager.eMissionState.Fail_NoTry:
                    stageManager.NextStepName = _missionFail;
                    break;
            }

            // An accomplished mission is marked Success before leaving; otherwise the next step is
            // set and TurnCheck runs.
            if (InstanceAvatar.Get<MissionManager>().IsMissionAccomplish())
            {
                InstanceAvatar.Get<MissionManager>().MissionState = MissionManager.eMissionState.Success;
                stageManager.NextStepName = _missionAccomplish;
            }
            else
            {
                stageManager.NextStepName = _nextStepName;
                stageManager.TurnCheck();
            }
		}
    }
}
