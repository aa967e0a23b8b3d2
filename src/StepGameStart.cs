/*
 * On entering, starts stage play, queues the configured next step and sets the main music volume.
 */
using UnityEngine;

public class StepGameStart : TurnStep
{
    public string _nextStepName;

    public override void OnEnter()
    {
        base.OnEnter();
		
		StageManager stageManager = InstanceAvatar.Get<StageManager>();
		stageManager.Play();
		stageManager.NextStepName = _nextStepName;
		BGMMain.Instance.Volume(1.0f, 1.0f);
    }
}
