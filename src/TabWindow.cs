using UnityEngine;

/// <summary>
/// A tab inside a window: shown and hidden with the window's sounds, but not put in WindowManager's lists
/// (the back key closes the window that holds it).
/// </summary>
public class TabWindow : BaseWindow
{
	public override void OnWindow()
	{
		OnWindow(this);
	}

	public override void OnClose()
	{
		OnClose(this);
	}

	public override void OnRemove()
	{
		gameObject.SetActive(false);
	}
}
