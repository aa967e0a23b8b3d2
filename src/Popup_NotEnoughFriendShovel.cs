/*
 * Popup for running out of friend-stage shovels; Update rewrites the recharge countdown from
 * ShovelTimer every frame, replacing the text set in Start.
 */
using UnityEngine;

public class Popup_NotEnoughFriendShovel : BasePopup 
{
	public Static.function			callBack { get; set; }
	
		
	/// <summary>
	/// 삽 충전 카운트를 보여준다.
	/// </summary>
	public UILabel					_uiRechargeShovelTime;
	public string					_strTimeFormat = "{0} : {1}";
	
	private void Start()
	{
		_uiRechargeShovelTime.text = string.Format(_strTimeFormat, 5, 24);
	}
	
	protected override void Update()
	{
		_uiRechargeShovelTime.text = ShovelTimer.Instance.GetRemainTimeStringA();
	}
}
