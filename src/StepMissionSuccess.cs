/*
 * On entering, reports stage success, then counts time each update and asks StageManager to show
 * the mission clear screen once, when the delay is reached.
 */
using UnityEngine;

public class StepMissionSuccess : TurnStep
{
    protected float _elapsedTime = 0;
    public float _showStartMissionClearTime = 1f;

	public override void OnEnter()
    {
        base.OnEnter();
		InstanceAvatar.Get<StageManager>().StageSuccess();
	}

    public override void OnUpdate()
    {
        // Time stops accumulating once the threshold is passed, so the clear screen fires only
        // once; with a threshold of 0 or less it never fires.
        if (_showStartMissionClearTime > _elapsedTime)
        {
            _elapsedTime += Time.deltaTime;
            if (_showStartMissionClearTime <= _elapsedTime)
            {
                InstanceAvatar.Get<StageManager>().ShowMissionClear();
            }
        }
    }
}
