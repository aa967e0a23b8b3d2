/*
 * On entering, asks StageManager to show the stage success information.
 */
using UnityEngine;

public class StepStageComplete : TurnStep
{
    public override void OnEnter()
    {
        base.OnEnter();
		
		InstanceAvatar.Get<StageManager>().ShowSuccessInfo();
    }
}
