/*
 * Sub-popup for one slot setting mode; closing it reopens the slot setting popup, whose OnWindow
 * resets the mode to slot adding.
 */
using UnityEngine;

public class MapTool_SlotWork_Popup : BasePopup
{
	public MapTool_SlotSetting _slotSetting;
	public UIToggle	_startToggle;
	
	public override void OnWindow()
	{
		base.OnWindow();
		_startToggle.value = true;
	}
	
	public override void OnClose()
	{
		_startToggle.value = true;
		base.OnClose();
		InstanceAvatar.Get<RenviliaDof>().OnDof();
		_slotSetting.OnWindow();
	}
}
