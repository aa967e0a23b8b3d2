/*
 * A popup that blocks the Escape key while open and plays the time-reset sound. Closing releases
 * the Escape block, closes through the base class and destroys the popup's GameObject.
 */
using UnityEngine;

public class UITimeWarp : BasePopup
{
    public override void OnWindow()
    {
        base.OnWindow();
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
		InstanceAvatar.Get<SoundManager>().PlayEffectSound("EventTimeInit",1.0f);
	}
		
	public override void OnClose()
	{
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        OnEnableEsc();
		base.OnClose();
		// The object is destroyed on close, so each showing needs a new instance.
		Destroy(this.gameObject);
	}

    public void OnEnableEsc()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
    }
}
