/*
 * Shows a newly gained adventurer. On open it releases the Esc block held for the adventurer UI
 * and plays the acquisition sound; closing destroys the popup.
 */
using UnityEngine;

public class UIAdventurerGet : BasePopup {

	public UIAdventurerInfo _adventurerInfo;

	public override void OnWindow ()
	{
		base.OnWindow();
		ReleaseWindow();

		// 사운드
		InstanceAvatar.Get<SoundManager>().PlayEffectSound("LobbyGetObjectSnd", 1.0f );
	}

	protected void ReleaseWindow()
	{
		// Release happens only when UIMgr returns an adventurer UI; otherwise Esc stays as it was.
		AdventurerUI a = UIMgr.Instance.GetAdventurerUI( ReleaseWindow );
		if(a != null)
		{
			WindowManager.Instance.ReleaseDisableEsc(a);
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		
		Destroy(gameObject);
	}
}
