/*
 * Final intro step: fetches the mail list, then initialises video ads and loads _nextScene,
 * clearing the pause callback first. An empty name only logs a warning.
 */
using UnityEngine;

public class IntroNextScene : Intro 
{
	public string _nextScene;

	public override void OnIntro()
	{
		base.OnIntro();

		ReqMailList();
	}

	protected void ReqMailList()
	{
		MCSendPacket.Instance.SendGetMailList((recvData)=>
			{
				NextScene();
			});
	}
	
	protected void NextScene()
	{
		AdsMgr.Inst.InitVedioAds();

		if (!string.IsNullOrEmpty(_nextScene))
		{
			MonoSingleton<WindowManager>.Instance.callbackPause = null;
			SceneChanger.Scene(_nextScene, false);
		}
		else
			Help.LogWarning("Next Scene Empty");

	}

}
