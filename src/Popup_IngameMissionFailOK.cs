/*
 * Shows the final stage-failure popup, offering a restart or a return to the lobby. Opening it
 * blocks the Esc key through WindowManager, plays the fail sound and logs the failure with stage
 * index, score, turn counts and try count. Closing or destroying it releases the Esc block.
 */
using UnityEngine;

public class Popup_IngameMissionFailOK : BasePopup
{
    public UILabel _uiLevel;
    public int _restartMsgID;
    public int _needPickaxeMsgID = 10520;
    public string _nextSceneName = string.Empty;

    protected override void OnDestroy() 
    {
        // Checked for null so that destruction does not throw when no WindowManager instance
        // exists.
        if(MonoSingleton<WindowManager>.Instance != null)
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);

        base.OnDestroy();
    }

	public override void OnWindow () 
    {
        gameObject.SetActive( true);
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);

        InstanceAvatar.Get<SoundManager>().PlayEffectSound("EventGameResultFail");

        StageManager stageMgr = InstanceAvatar.Get<StageManager>();
        MonoSingleton<RenviliaLog>.Instance.Log(eLog.NewStageFail, Singleton<UserInfoManager>.Instance.StageIndex, stageMgr.GameScore, stageMgr.StageTurn, stageMgr.GameElapsedTurn, Singleton<GameInfo>.Instance.GetStageTry(Singleton<UserInfoManager>.Instance.StageIndex));
	}

    public override void OnClose() 
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        base.OnClose();
    }

    public void ShowRestart()
    {
        Restart();
    }

    protected void Restart()
    {
        StageManager stageMgr = InstanceAvatar.Get<StageManager>();
        // The popup stays open when the stage manager refuses the restart.
        if (!stageMgr.Restart())
            return;
        OnClose();
    }

    public void Exit()
    {
        StageManager stageMgr = InstanceAvatar.Get<StageManager>();
        // Exit writes the same stage-fail log entry as OnWindow, using the stage values current at
        // exit time.
        MonoSingleton<RenviliaLog>.Instance.Log(eLog.NewStageFail, Singleton<UserInfoManager>.Instance.StageIndex, stageMgr.GameScore, stageMgr.StageTurn, stageMgr.GameElapsedTurn, Singleton<GameInfo>.Instance.GetStageTry(Singleton<UserInfoManager>.Instance.StageIndex));

        Singleton<GameInfo>.Instance.NextStageID = 0;
        stageMgr.GoToLobby();
        OnClose();
    }
}
