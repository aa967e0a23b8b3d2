/*
 * Patch step: switches MainIntroScene to progress, enables PatchLoadScene, banners and BGM, then
 * checks each frame for patch completion, creating EmIAP before advancing.
 */
using UnityEngine;

public class IntroPatch : Intro
{

	public override void OnIntro()
	{
		base.OnIntro();

		InstanceAvatar.Get<MainIntroScene>().OnProgress();
		InstanceAvatar.Get<PatchLoadScene>().enabled = true;

		AdsMgr.Inst.InitBanners(eAdPos.Top);
		Singleton<GameInfo>.Instance.InitedAds = true;

		BGMMain.Instance.enabled = true;
	}

	void Update()
	{
		if(InstanceAvatar.Get<PatchLoadScene>().IsPatchComplete)
		{
			EmIAP.Create();
			Next();
		}
	}


}
