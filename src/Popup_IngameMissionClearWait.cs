/*
 * Waiting popup shown during stage-clear effects. While open it blocks escape. When its effects
 * end, EndDirect shows the bonus turn and closes the popup.
 */
using UnityEngine;

public class Popup_IngameMissionClearWait : BasePopup
{
    protected override void OnDestroy()
    {
        if(null != MonoSingleton<WindowManager>.Instance)
        {
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        }

        base.OnDestroy();
    }

    public override void OnWindow()
    {
        base.OnWindow();
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
    }

    public override void OnClose()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);

        base.OnClose();
    }

    public void EndDirect()
    {
        InstanceAvatar.Get<StageManager>().ShowBonusTurn();
        OnClose();
    }
}
