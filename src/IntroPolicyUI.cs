/*
 * Policy popup: OnChangeToggles shows OK only when all toggles are on. OK advances IntroPolicy and
 * destroys the popup, and closing quits the application.
 */
using UnityEngine;

public class IntroPolicyUI : BasePopup {

	public UIButton _btnOK;
	public UIToggle[] _toggles = new UIToggle[0];

	public override void OnClose()
	{
		Application.Quit();
	}

	public void OnOK()
	{
		IntroPolicy intro = FindObjectOfType<IntroPolicy>();
		intro.Next();
		Destroy(gameObject);
	}

	public void OnChangeToggles()
	{
		int sum = 0;
		foreach(UIToggle t in _toggles)
		{
			if(t.value)
				++sum;
		}

		_btnOK.gameObject.SetActive(sum == _toggles.Length);
	}
}
