/*
 * Popup shown after a continue succeeds. While open it blocks the escape key. Closing it releases
 * the block, gives the stage its extra play allowance, restores music volumes, returns the mission
 * to progress and destroys the popup.
 */
using UnityEngine;

public class Popup_IngameContinueSuccess : BasePopup
{
    public override void OnWindow()
    {
        gameObject.SetActive(true);

        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
    }

    public override void OnClose()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);

        ExecContinue();
        
        Destroy(gameObject);
    }

    protected void ExecContinue()
    {
        StageManager stageMgr = InstanceAvatar.Get<StageManager>();

        // Turn-based stages get extra turns only. Timed stages get extra time and must also be
        // told to Play again.
        switch (Singleton<GameInfo>.Instance.SD.GameTimeType)
        {
            case eGameTimeType.TURN:
                stageMgr.AddPlayTime(Singleton<StringData>.Instance.GetInt("Continue_GetTurn"));
                break;
            case eGameTimeType.TIME:
                stageMgr.AddPlayTime(Singleton<StringData>.Instance.GetInt("Continue_GetTime"));
                stageMgr.Play();
                break;
        }

        BGMMain.Instance.Volume(1f, 1f);
        BGMSub.Instance.Volume(0.3f, 1f);

        InstanceAvatar.Get<MissionManager>().MissionState = MissionManager.eMissionState.Progress;

        // Sends the stage flow back to waiting for player input.
        InstanceAvatar.Get<StageManager>().NextStepName = "USER_INPUT";
    }
}
