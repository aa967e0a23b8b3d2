/*
 * Google sign-in step that counts Next calls in _step: the first call signs in, and the second
 * passes on to the following step. A failed sign-in shows a message whose buttons both quit the
 * application.
 */
using UnityEngine;

public class IntroGoogle : Intro {

	protected int _reconnect = 0;

	public override void OnIntro()
	{
		base.OnIntro();

		MCFacebook fb = MCFacebook.Create();
		MCGoogle gg = MCGoogle.Create();
	}

	public override void Next()
	{
		switch(++_step)
		{
		case 1:
			GoogleLogin();
			break;
		case 2:
			base.Next();
			break;
		}
	}

	public void GoogleLogin()
	{
		MonoSingleton<MCGoogle>.Instance.SingIn(SingIn);
	}
	
	protected void SingIn(bool success, string msg)
	{
		if(success)
		{
			Next();
			return;
		}

		Popup_MessageBox pop = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10103), string.Empty, string.Empty, "Alram");
		pop.OnOK = Application.Quit;
		pop.OnCancel = Application.Quit;
	}
}
