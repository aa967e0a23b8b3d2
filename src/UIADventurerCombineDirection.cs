/*
 * Runs the combine animation popup: it plays the configured sound on open and destroys itself on
 * close. Next closes this popup, creates the adventurer-get popup under UIMgr's popup parent,
 * loads NewAdventurer into its info view, and opens it. DisableEsc asks WindowManager to block Esc
 * for the adventurer UI, and only does so when UIMgr returns one.
 */
using UnityEngine;

public class UIADventurerCombineDirection : BasePopup {

	public UIAdventurerBase _mainAdventurer;
	public UIAdventurerBase _subAdventurer;
	public string _combineDirectionSoundName = string.Empty;
	public int NewAdventurer{ get; set; }

	public override void OnWindow ()
	{
		base.OnWindow();

		// 사운드
		InstanceAvatar.Get<SoundManager>().PlayEffectSound(_combineDirectionSoundName, 1.0f );
	}

	public override void OnClose()
	{
		base.OnClose();

		Destroy(gameObject);
	}

	protected void DisableEsc()
	{
		AdventurerUI a = UIMgr.Instance.GetAdventurerUI( DisableEsc );
		if(a != null)
		{
			WindowManager.Instance.ReqDisableEsc(a);
		}
	}

	public void Next()
	{
		// Unity defers Destroy to the end of the frame, so NewAdventurer can still be read below
		// after closing.
		OnClose();
		GameObject go = ResourceLoader.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/02. Get Adventure direction", true);
		Help.SetParent(go.transform, UIMgr.Instance._popParent, Help.eSetAttachType.INIT);
		UIAdventurerGet a = go.GetComponent<UIAdventurerGet>();
		a._adventurerInfo.LoadAdventurer(NewAdventurer);
		a.OnWindow();
	}
}
