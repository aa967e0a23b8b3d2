/*
 * On entering, opens the power-up popup; each update then waits until no events are pending before
 * routing to the configured next step.
 */
using UnityEngine;

public class StepStartingItem : TurnStep
{
    public string _nextStepName;
    public BasePopup _popupPowerUp;
	
	public override void OnEnter()
	{
		base.OnEnter();
		_popupPowerUp.OnWindow();
	}
	
    public override void OnUpdate()
    {
        if (EventCountManager.Instance.hasEvent())
        {
            return;
        }

        InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
    }
}
