/*
 * Creates MCFacebook and MCGoogle and gives them the nick and Google ID that IntroSetup holds.
 */
using UnityEngine;

public class IntroCalnonix : Intro
{
	public override void OnIntro()
	{
		base.OnIntro();

		MCFacebook fb = MCFacebook.Create();
		fb.facebookNick = InstanceAvatar.Get<IntroSetup>()._nick;

		MCGoogle gg = MCGoogle.Create();
		gg.fakeGoogleID = InstanceAvatar.Get<IntroSetup>()._googleID;

	}
}
