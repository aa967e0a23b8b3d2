/*
 * Runs the map tool's editor screen: it opens the setting popups, resets or creates stages, saves
 * and quits. Each Open_ method refuses with a message box until MapTool_Info has a selected stage,
 * and then records the popup as the last one opened. Save writes the selected stage through
 * StageXmlData.Save and sends that text with its error count to the server, and RecvSaveUserStage
 * stores the returned stage ID as the stage being edited. Quitting checks for unsaved data first,
 * then either runs the error check and leaves the scene or goes back to the stage load popup.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using Fm;
using MEC;
using TwitterWebPost;

using CodeStage.AntiCheat.ObscuredTypes;

public class MapTool_StageEditor : MonoBehaviour
{
    #region member
    /// <summary>
    /// Set by each Open_ method; CloseLastOpen clears it before the next popup opens.
    /// </summary>
    protected BasePopup                 _lastOpened;
    public MapTool_NewStagePopup        _newStagePopup;

    public MapTool_StageLoadPopup       _popupStageLoad;
    public MapTool_MissionSetting       _popupMissionSetting;
    public MapTool_SlotSetting          _popupSlotSetting;
    public MapTool_BlockSetting         _popupBlockSetting;
    public MapTool_UsingBlockSetting    _popupUsingBlockSetting;
    public MapTool_BackgroundSetting    _popupBackgroundSetting;

    public MapTool_ErrorCheck           _popupErrorCheck;

    /// <summary>
    /// When zero, a built-in message is shown instead of UI text; the same holds for
    /// _saveCompleteToolMsgID.
    /// </summary>
    public int                          _quitToolMsgID;
    public int                          _saveCompleteToolMsgID;

    /// <summary>
    /// Scene that QuitTool loads when GameInfo.ReturnScene is empty.
    /// </summary>
    public string                       _mainSceneName = "SelectStage";

    // 배경음 재생하기
    public  string                      _bgmPath = "MapEditor";
    #endregion


    #region Unity
    // Use this for initialization
	void Awake()
    {
        InstanceAvatar.Add(this);

        Singleton<GameInfo>.Instance.PlayStagePath = string.Empty;
    }

    void Start()
    {
        BGMMain.Instance.Play(_bgmPath);
    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<MapTool_StageEditor>();
    }
    #endregion

    // Mission Open
    public void Open_MissionSetting()
    {
        // Every Open_ method shares this guard: with no selected stage key, nothing opens and
        // _lastOpened stays as it was.
        if(false == InstanceAvatar.Get<MapTool_Info>().IsLoadedStage)
        {
            Popup_MessageBox.Create("스테이지를 먼저 로딩해 주십시오", "UIErrorSnd");
            return;
        }

        CloseLastOpen();

        _popupMissionSetting.OnWindow();
        _lastOpened = _popupMissionSetting;
    }

    // Slot Open
    public void Open_SlotSetting()
    {
        if(false == InstanceAvatar.Get<MapTool_Info>().IsLoadedStage)
        {
            Popup_MessageBox.Create("스테이지를 먼저 로딩해 주십시오", "UIErrorSnd");
            return;
        }

        CloseLastOpen();
        
        _popupSlotSetting.OnWindow();
        _lastOpened = _popupSlotSetting;
    }

    // Block Open
    public void Open_BlockSetting()
    {
        if(false == InstanceAvatar.Get<MapTool_Info>().IsLoadedStage)
        {
            Popup_MessageBox.Create("스테이지를 먼저 로딩해 주십시오", "UIErrorSnd");
            return;
        }

        CloseLastOpen();

        _popupBlockSetting.OnWindow();
        _lastOpened = _popupBlockSetting;
    }

    // Using Block
    public void Open_UsingBlock()
    {
        if(false == InstanceAvatar.Get<MapTool_Info>().IsLoadedStage)
        {
            Popup_MessageBox.Create("스테이지를 먼저 로딩해 주십시오", "UIErrorSnd");
            return;
        }

        // 팝업 정리
        CloseLastOpen();

        _popupUsingBlockSetting.OnWindow();
        _lastOpened = _popupUsingBlockSetting;
    }

    public void Open_SelectBackground()
    {
        if(false == InstanceAvatar.Get<MapTool_Info>().IsLoadedStage)
        {
            Popup_MessageBox.Create("스테이지를 먼저 로딩해 주십시오", "UIErrorSnd");
            return;
        }

        CloseLastOpen();

        _popupBackgroundSetting.OnWindow();
        _lastOpened = _popupBackgroundSetting;
    }


    // 초기화
    public void Reset()
    {
        // With nothing loaded, a reset turns into the new-stage prompt; otherwise a confirmation
        // box runs ResetApply on OK.
        if(false == InstanceAvatar.Get<MapTool_Info>().IsLoadedStage)
        {
            NewStage();
            return;
        }

        Popup_MessageBox                popup = Popup_MessageBox.Create();
        popup.SetComment = "정말 초기화 하겠습니까?";

        popup.OnOK = ResetApply;
    }

    public void NewStage()
    {
        _newStagePopup.OnWindow();
    }

    // 스테이지 저장 및 종료
    public void SaveAndQuit()
    {
        Save(true);
    }

    public void SaveAndQuitNoMsg()
    {
        Save(false);
    }

    /// <summary>
    /// Saving needs a file name. In USER_MY_STAGE play work it is built from the user ID and the
    /// slot, so user 42 with slot 3 gives "42_us3". Otherwise the new-stage popup asks for a name
    /// and calls back SaveAndQuit, which shows the message even if the first call was
    /// SaveAndQuitNoMsg.
    /// </summary>
    public void Save(bool showMessage)
    {
        StageXmlData                    sd = InstanceAvatar.Get<MapTool_Info>().GetStage();
        if(null != sd)
        {
            if(string.IsNullOrEmpty(sd.fileName))
            {
                if(ePlayWork.USER_MY_STAGE == Singleton<GameInfo>.Instance.PlayWork)
                {
                    sd.fileName = string.Format("{0}_us{1}", Singleton<UserInfoManager>.Instance.MyUser.UserID, Singleton<GameInfo>.Instance.EditUserStageSlotID);
                }
                else
                {
                    _newStagePopup.Callback = SaveAndQuit;
                    _newStagePopup.OnWindow();
                    return;
                }
            }

            // This text is what gets sent to the server.
            string                      text = sd.Save();

            if(showMessage)
            {
                Popup_MessageBox PMB = Popup_MessageBox.Create(
                    (0 != _saveCompleteToolMsgID) ? SlXmlMgr.Instance.GetUIText(_saveCompleteToolMsgID) : string.Format("{0}\n세이브 완료 되었습니다", sd.Name),
                    string.Empty, string.Empty, "Alram"
                );

                // Also opens the error check popup, whose OnWindow runs the report again on
                // StageManager's stage data.
                InstanceAvatar.Get<MapTool_StageEditor>()._popupErrorCheck.OnWindow();
            }

            UserStage userStage = null;
            // An edited stage that already has an ID is updated in UserStageManager. A zero ID
            // builds a new UserStage from file name, user and slot, and the server reply supplies
            // its ID.
            if(Singleton<GameInfo>.Instance.EditUserStageID != 0)
            {
                userStage = Singleton<UserStageManager>.Instance.GetStage(Singleton<GameInfo>.Instance.EditUserStageID);
            }
            else
            {
                userStage = new UserStage();
                userStage._fileName = sd.fileName;
                userStage._userID = Singleton<UserInfoManager>.Instance.MyUser.UserID;
                userStage._stageSlot = Singleton<GameInfo>.Instance.EditUserStageSlotID;
            }
            userStage._stageText = text;
            userStage._error = sd.errorCount;
            // GameInfo.SD is marked unchanged here, when the request is built, not in the reply
            // handler.
            if(null != Singleton<GameInfo>.Instance.SD)
            {
                Singleton<GameInfo>.Instance.SD.ChangeComplete();
            }

            // 저장하기
            MCSendPacket.Instance.SendSaveUserStage(userStage, RecvSaveUserStage);
        }
    }

    protected void RecvSaveUserStage(object o)
    {
        // Stores a copy of the returned stage and adds its ID to the user's list once. It also
        // makes that ID the edited one, so the next Save updates this stage instead of creating
        // another.
        Recv_SaveUserStage recv = o as Recv_SaveUserStage;

        Singleton<UserStageManager>.Instance.SetUserStage(recv.userStage.CopyTo());

        if(false == Singleton<UserInfoManager>.Instance.MyUser._myStageIDLIST.Contains(recv.userStage._stageID))
        {
            Singleton<UserInfoManager>.Instance.MyUser._myStageIDLIST.Add(recv.userStage._stageID);
        }

        Singleton<GameInfo>.Instance.EditUserStageID = recv.userStage._stageID;
        
        // 편집작업 완료후 LocalUser 에 저장하기
        if(Singleton<GameInfo>.Instance.IsGameSave)
        {
            // Writes the user to local storage only when GameInfo.IsGameSave is set.
            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
        }
    }

    public void ShowQuitTool()
    {
        if(null != Singleton<GameInfo>.Instance.SD)
        {
            StageXmlData                popupStageData = Singleton<GameInfo>.Instance.SD;
            if(popupStageData.IsChangedData())
            {
                Popup_MessageBox            popup = Popup_MessageBox.Create(
                        SlXmlMgr.Instance.GetUIText(16170),
                        string.Empty, string.Empty, "Alram"
                    );

                // The setter adds, so each button runs its own action first and then calls ShowQuitTool.
                popup.OnCancel = popupStageData.ChangeComplete;
                popup.OnCancel = ShowQuitTool;
                popup.OnOK = SaveAndQuitNoMsg;
                popup.OnOK = ShowQuitTool;
                return;
            }
        }

        // USER_MY_STAGE editing asks whether to go back and runs CheckError on OK. Other play work
        // clears the mission counter, closes the info window and reopens the stage load popup, so
        // the user stays in the tool.
        if(ePlayWork.USER_MY_STAGE == Singleton<GameInfo>.Instance.PlayWork)
        {
            Popup_MessageBox            PMB = Popup_MessageBox.Create(
                    (0 != _quitToolMsgID) ? SlXmlMgr.Instance.GetUIText(_quitToolMsgID) : "메인 씬으로 돌아갈까요?",
                    string.Empty, string.Empty, "Alram"
                );
            PMB.OnOK = CheckError;
        }
        else
        {
            InstanceAvatar.Get<MissionCountDirector>().Clear();
            InstanceAvatar.Get<MapTool_Info>().Close();
            _popupStageLoad.OnWindow();
        }
    }


    /// <summary>
    /// 에러 체크후 나가기
    /// </summary>
    protected void CheckError()
    {
        // Runs the report directly instead of through OnWindow, so nothing is shown yet. With
        // errors, the popup shows the same text and QuitTool runs when it closes, so the user
        // still leaves after reading it. With no errors or no stage data, the mission counter is
        // cleared and the scene is left at once.
        MapTool_StageEditor             editor = InstanceAvatar.Get<MapTool_StageEditor>();
        string                          errorText = editor._popupErrorCheck.OnReport();
        StageXmlData                    sd = InstanceAvatar.Get<StageManager>().SD;
        if((null != sd) && (0 < sd.errorCount))
        {
            editor._popupErrorCheck.onClose = QuitTool;
            editor._popupErrorCheck.OnReport(errorText);
        }
        else
        {
            InstanceAvatar.Get<MissionCountDirector>().Clear();
            QuitTool();
        }
    }

    protected void QuitTool()
    {
        // ReturnScene is used once: it is cleared before it is loaded, so a later quit falls back
        // to _mainSceneName.
        string                          returnScene = Singleton<GameInfo>.Instance.ReturnScene;
        if(string.IsNullOrEmpty(returnScene))
        {
            SceneChanger.Scene(_mainSceneName, false);
        }
        else
        {
            Singleton<GameInfo>.Instance.ReturnScene = string.Empty;
            SceneChanger.Scene(returnScene, false);
        }
    }

    public void Open_LoadStage()
    {
        _popupStageLoad.OnWindow();
    }

    #region callback
    protected void ResetApply()
    {
        StartReset();
        InstanceAvatar.Get<RenviliaDof>().OnDof();
    }

    #endregion

    protected void CloseLastOpen()
    {
        if(null != _lastOpened)
        {
        }
        _lastOpened = null;
    }

    #region API

    #region 리소스 리셋
    /// <summary>
    /// StageManager is cleared before the selected stage data is initialised again and rebuilt into
    /// the scene. Then come the same RemoveIntergration and ChangeMission steps the load popup runs
    /// after building a stage.
    /// </summary>
    public void StartReset()
    {
        InstanceAvatar.Get<StageManager>().Clear();
        StageXmlData                    stage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        stage.Init();
        InstanceAvatar.Get<StageManager>().CreateStageFromData(stage);
        InstanceAvatar.Get<StageManager>().RemoveIntergration();
        InstanceAvatar.Get<StageManager>().ChangeMission();
    }
    #endregion

    #endregion
}
