/*
 * On entering, opens the assigned mission-fail confirmation popup window.
 */
using UnityEngine;

public class StepMissionFailOK : TurnStep
{
	public Popup_IngameMissionFailOK _missionFailOK;
	
	public override void OnEnter()
    {
        base.OnEnter();
		_missionFailOK.OnWindow();
	}
}
