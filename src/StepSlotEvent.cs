using UnityEngine;

/// <summary>
/// Each update runs the slot manager, then routes to _eventOnStepName if a slot event fired, or
/// otherwise to _nextStepName.
/// </summary>
public class StepSlotEvent : TurnStep
{
	public string _nextStepName = "BLOCK_MONSTER_ACTION";
	public string _eventOnStepName = "BLOCK_MOVEFIND_BLOCK";
	
	public override void OnUpdate()
    {
		InstanceAvatar.Get<SlotManager>().OnUpdate();
        string nextStepName = _nextStepName;
		if( InstanceAvatar.Get<SlotManager>().hasEvented )
		{
            nextStepName = _eventOnStepName;
		}
        InstanceAvatar.Get<StageManager>().NextStepName = nextStepName;
	}
}
