/*
 * On entering, tells the StageManager that the stage has failed.
 */
using UnityEngine;

public class StepMissionFail : TurnStep
{
	public override void OnEnter()
    {
        base.OnEnter();
		StageManager pStageManager = InstanceAvatar.Get<StageManager>();
		pStageManager.StageFail();
	}
}
