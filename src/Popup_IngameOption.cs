/*
 * Pause menu shown during a stage. Opening it stores the current time scale and freezes time, and
 * closing, restarting or destroying it restores the stored value. It also toggles and saves the
 * effect-sound and BGM preferences, and offers a restart or a return to the lobby.
 */
using UnityEngine;

public class Popup_IngameOption : BasePopup
{
    public UIToggle _uiOnOffEffectSound;
    public UIToggle _uiOnOffBGM;
    public UILabel _uiLabelTitle;
    public int _giveupMsgID;
    public int _retryMsgID;
    /// <summary>
    /// The time scale saved at open; each restore skips a saved value of 0.
    /// </summary>
    protected float _timeScale = 1.0f;
    public int _needPickaxeMsgID = 10520;
    public string _giveupStepName = "STAGE_MISSION_FAIL_OK";

    protected override void OnDestroy()
    {
        if (_timeScale != 0)
            Time.timeScale = _timeScale;

        if (MonoSingleton<WindowManager>.Instance != null)
            MonoSingleton<WindowManager>.Instance.callbackPause = null;

        base.OnDestroy();
    }
    public override void OnWindow()
    {
        base.OnWindow();

        _timeScale = Time.timeScale;
        Time.timeScale = 0;
        GamePrefManager.Create();

        _uiOnOffEffectSound.value = Singleton<GamePrefManager>.Instance.OnOffEffectSound;
        _uiOnOffBGM.value = Singleton<GamePrefManager>.Instance.OnOffBGM;

        StageXmlData stageSD = Singleton<GameInfo>.Instance.SD;
        if (stageSD != null)
        {
            switch (Singleton<GameInfo>.Instance.StageType)
            {
                case eStageType.STORY:
                    // Story stages with a play stage ID show that ID with digit grouping, such as
                    // 1234 shown as STAGE 1,234 under a culture that groups with commas. All other
                    // stages show the stage title.
                    if (Singleton<GameInfo>.Instance.PlayStageID != 0)
                        _uiLabelTitle.text = string.Format("STAGE {0:###,###}", Singleton<GameInfo>.Instance.PlayStageID);
                    else
                        _uiLabelTitle.text = stageSD.Title;
                    break;
                default:
                    _uiLabelTitle.text = stageSD.Title;
                    break;
            }
        }
    }
    public override void OnClose()
    {
        if (_timeScale != 0)
            Time.timeScale = _timeScale;

        // Closing resumes the stage through StageManager.Play when a stage manager exists.
        if (InstanceAvatar.Get<StageManager>() != null)
            InstanceAvatar.Get<StageManager>().Play();
        base.OnClose();
    }
    public void OnOffEffectSound()
    {
        Singleton<GamePrefManager>.Instance.OnOffEffectSound = !Singleton<GamePrefManager>.Instance.OnOffEffectSound;
        _uiOnOffEffectSound.value = Singleton<GamePrefManager>.Instance.OnOffEffectSound;

        Singleton<GamePrefManager>.Instance.SavePlayerPref();
        // Effect volume follows the toggle: 1 when on, 0 when off.
        NGUITools.soundVolume = Singleton<GamePrefManager>.Instance.OnOffEffectSound ? 1 : 0;
    }
    public void OnOffBGM()
    {
        Singleton<GamePrefManager>.Instance.OnOffBGM = !Singleton<GamePrefManager>.Instance.OnOffBGM;
        _uiOnOffBGM.value = Singleton<GamePrefManager>.Instance.OnOffBGM;

        Singleton<GamePrefManager>.Instance.SavePlayerPref();

        BGM bgm = BGMMain.Instance;
        // Both BGM channels are told to play or stop according to the new toggle value; a missing
        // channel is skipped.
        if (bgm != null)
            bgm.Play(_uiOnOffBGM.value);
        bgm = BGMSub.Instance;
        if (bgm != null)
            bgm.Play(_uiOnOffBGM.value);
    }

    public void ShowRestart()
    {
        Restart();
    }
    protected void Restart()
    {
        // Restart restores time and calls base.OnClose directly, so it skips the Play call in this
        // class's OnClose.
        if (_timeScale != 0)
            Time.timeScale = _timeScale;

        InstanceAvatar.Get<StageManager>().Restart();
        base.OnClose();
    }
    public void ShowGiveUp()
    {
        GiveUp();
    }
    protected void GiveUp()
    {
        // OnClose runs first, restoring time and resuming the stage before the lobby transition.
        OnClose();
        Singleton<GameInfo>.Instance.NextStageID = 0;
        InstanceAvatar.Get<StageManager>().GoToLobby();
    }
}
