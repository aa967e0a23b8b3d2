/*
 * Starts Facebook auto-login and moves on when its callback fires, whatever the result.
 */
using UnityEngine;

public class IntroFacebookAutoLogin : Intro
{

	public override void OnIntro()
	{
		base.OnIntro();

		FacebookLoginStep.AutoLogin(ResultLogin);
	}

	protected void ResultLogin(params object[] objs)
	{
		Next();
	}
}
