using UnityEngine;

/// <summary>
/// Base of every window, popup and message box. OnWindow shows it and puts it first in WindowManager's list
/// for its kind (which the back key walks); OnClose takes it out and hides it; OnRemove takes it out and
/// hides it without the close sound. The static OnWindow / OnClose only show or hide a window, for parts
/// that are not in the back-key lists (tabs).
/// </summary>
public class BaseWindow : MonoBehaviour
{
	public string _onWindowSound = string.Empty;
	public string _offWindowSound = string.Empty;

	protected virtual eWindowType WindowType { get { return eWindowType.Window; } }

	public virtual void OnWindow()
	{
		OnWindow(this);
		AddWindow();
	}

	public virtual void OnClose()
	{
		RemoveWindow();
		OnClose(this);
	}

	public virtual void OnRemove()
	{
		RemoveWindow();
		gameObject.SetActive(false);
	}

	public static void OnWindow(BaseWindow win)
	{
		win.gameObject.SetActive(true);
		PlaySound(win._onWindowSound);
	}

	public static void OnClose(BaseWindow win)
	{
		PlaySound(win._offWindowSound);
		win.gameObject.SetActive(false);
	}

	protected virtual void Update()
	{
	}

	/// <summary>A window destroyed while open leaves the back-key lists (not while the game quits).</summary>
	protected virtual void OnDestroy()
	{
		if (MonoInstanceObject.ApplicationIsQuitting)
			return;
		RemoveWindow();
	}

	protected void AddWindow()
	{
		WindowManager wm = MonoSingleton<WindowManager>.Instance;
		if (wm == null)
			return;
		switch (WindowType)
		{
			case eWindowType.Window: wm.AddWindow(this); break;
			case eWindowType.Popup: wm.AddPopupWindow(this); break;
			case eWindowType.MsgBox: wm.AddMsgBox(this); break;
		}
	}

	public void RemoveWindow()
	{
		WindowManager wm = MonoSingleton<WindowManager>.Instance;
		if (wm == null)
			return;
		switch (WindowType)
		{
			case eWindowType.Window: wm.RemoveWindow(this); break;
			case eWindowType.Popup: wm.RemovePopupWindow(this); break;
			case eWindowType.MsgBox: wm.RemoveMsgBox(this); break;
		}
	}

	protected static void PlaySound(string name)
	{
		if (string.IsNullOrEmpty(name))
			return;
		SoundManager sm = InstanceAvatar.Get<SoundManager>();
		if (sm != null)
			sm.PlayEffectSound(name);
	}
}
