/*
 * Version step: shows the intro background and asks the server for a version check. It advances on
 * success; on failure it opens UpdateUrl and quits.
 */
using UnityEngine;

public class IntroVersionCheck : Intro {

	public override void OnIntro()
	{
		base.OnIntro();

		InstanceAvatar.Get<MainIntroScene>().OnBackground();

		MCSendPacket.Instance.OnVersion(RecvVersion);
	}

	protected void RecvVersion(object o)
	{
		bool success = (bool)o;
		if(success)
			base.Next();
		else
		{
			Application.OpenURL(Singleton<StringData>.Instance.GetData("UpdateUrl"));
			Application.Quit();
		}
	}
}
