/*
 * Tracks open UI in three stacks (message boxes, popups and windows), each keeping the most
 * recently added entry at index 0. The back key, read in Update, closes the top entry of the first
 * non-empty stack in that order, or asks to exit when nothing is open. This is skipped while any
 * object has asked for Escape to be ignored. Closing goes through each window's own OnClose, and
 * the lists are trimmed afterwards. The class also decides when popup and banner ads appear and
 * runs the save-then-quit exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : MonoSingleton<WindowManager>
{
    public Static.function callbackPause;
    #region Member Variable

    protected List<BaseWindow> _msgBoxLIST = new List<BaseWindow>();
    protected List<BaseWindow> _popupWindowLIST = new List<BaseWindow>();
    protected List<BaseWindow> _windowLIST = new List<BaseWindow>();

    /// <summary>
    /// Objects currently blocking Escape. Entries are keyed by the object, so repeated requests
    /// from one object count once and a single ReleaseDisableEsc lifts them.
    /// </summary>
    private Dictionary<object, string> _reqDisableEscObjects = new Dictionary<object, string>();

    #endregion

    /// <summary>
    /// 이곳에 불려지는 객체는 레벨 진행중 디스플레이 ESC 버튼이 무시된다.(실수로 객체가 메모리상에 남아있게 되면 영원히 게임을 멈추게 만들 수 있다.
    /// 즉 UI는 항상 열고 닫을 수 있게 해주어야 하므로 계속 켜져있는 객체는 이곳에 리스트를 제작하지 않아야 한다.)
    /// </summary>
    /// <param name="o"></param>
    public void ReqDisableEsc(object o)
    {
        string frameInfo = string.Empty;
        if (!_reqDisableEscObjects.ContainsKey(o))
        {
            _reqDisableEscObjects.Add(o, null);
        }

        _reqDisableEscObjects[o] = frameInfo;
    }

    public void ReleaseDisableEsc(object o)
    {
        if (_reqDisableEscObjects.ContainsKey(o))
        {
            _reqDisableEscObjects.Remove(o);
        }
    }

    public bool enableEsc
    {
        get
        {
            return 0 == _reqDisableEscObjects.Count;
        }
    }

    public bool IsOpened//UI가 하나라도 켜져있는지 확인
    {
        get
        {
            return 0 < _msgBoxLIST.Count ||
                0 < _popupWindowLIST.Count ||
                0 < _windowLIST.Count;
        }
    }

    public static WindowManager Create()
    {
        return WindowManager.Instance;
    }

    void Awake()
    {
    }

    void Update()
    {   //안드로이드 back 버튼 누를때 메뉴가 나오게 방법
        // One press closes at most one entry: message boxes first, then popups, then windows. Each
        // stack is tried only when the previous one returned null.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (enableEsc)
            {
                if (!IsOpened)
                {
                    GameExit();
                }
                else if (null == CloseMsgBox(true))
                {
                    if (null == ClosePopupWindow(true))
                    {
                        CloseWindow(true);
                    }
                }
            }
            else
            {
                LogDiableState();
            }
        }
    }

    protected void LogDiableState()
    {
        foreach (object obj in _reqDisableEscObjects.Keys)
        {
            if (null != obj)
            {
            }

        }
    }

    /// <summary>
    /// Marks the application as quitting before clearing the stacks. Windows are forgotten here,
    /// not closed.
    /// </summary>
    protected override void OnDestroy()
    {
        // 화면 전이를 수행하고나면 OnDestroy()가 호출되도록 수정
        // 엔진 그래픽 정크 이슈
        MonoInstanceObject.ApplicationIsQuitting = true;

        _msgBoxLIST.Clear();
        _popupWindowLIST.Clear();
        _windowLIST.Clear();

        base.OnDestroy();
    }

    /// <summary>
    /// Returns the top entry (index 0) of the chosen stack. Returns null when that stack is empty
    /// or the type is none of the three.
    /// </summary>
    protected BaseWindow GetFirstWindow(eWindowType type)
    {
        switch (type)
        {
            case eWindowType.Window:
                return 0 < _windowLIST.Count ? _windowLIST[0] : null;
            case eWindowType.Popup:
                return 0 < _popupWindowLIST.Count ? _popupWindowLIST[0] : null;
            case eWindowType.MsgBox:
                return 0 < _msgBoxLIST.Count ? _msgBoxLIST[0] : null;
        }

        return null;
    }

    #region MsgBox

    /// <summary>
    /// Re-adding an entry moves it to the top instead of duplicating it.
    /// </summary>
    public void AddMsgBox(BaseWindow msgBox)
    {
        if (_msgBoxLIST.Contains(msgBox))
        {
            _msgBoxLIST.Remove(msgBox);
        }

        _msgBoxLIST.Insert(0, msgBox);
    }

    public void RemoveMsgBox(BaseWindow msgBox)
    {
        if (_msgBoxLIST.Contains(msgBox))
        {
            _msgBoxLIST.Remove(msgBox);
        }
    }

    /// <summary>
    /// With close false, this only peeks. With close true, it calls OnClose, and win is removed
    /// here only when the list size changed during OnClose. A null top is returned as null, so
    /// Escape then moves on to popups.
    /// </summary>
    public BaseWindow CloseMsgBox(bool close = false)
    {
        BaseWindow win = null;
        if (0 < _msgBoxLIST.Count)
        {
            win = _msgBoxLIST[0];
            if (null != win)
            {
                int count = _msgBoxLIST.Count;
                if (close)
                {
                    win.OnClose();

                    if (_msgBoxLIST.Count != count)
                    {
                        _msgBoxLIST.Remove(win);
                    }
                }
            }
        }

        return win;
    }
    #endregion

    #region PopupWindow
    public void AddPopupWindow(BaseWindow popupWIndow)
    {
        if (_popupWindowLIST.Contains(popupWIndow))
        {
            _popupWindowLIST.Remove(popupWIndow);
        }

        _popupWindowLIST.Insert(0, popupWIndow);
    }

    public void RemovePopupWindow(BaseWindow popupWindow)
    {
        if (_popupWindowLIST.Contains(popupWindow))
        {
            _popupWindowLIST.Remove(popupWindow);
        }
    }

    public BasePopup ClosePopupWindow(bool close = false)
    {
        BasePopup win = null;
        if (0 < _popupWindowLIST.Count)
        {
            // A top entry that is not a BasePopup gives null. That makes Escape move on to windows
            // and ends AllClosePopupWindow.
            win = _popupWindowLIST[0] as BasePopup;

            int count = _popupWindowLIST.Count;
            if (close && null != win)
            {
                win.OnClose();

                if (_popupWindowLIST.Count != count)
                {
                    _popupWindowLIST.Remove(win);
                }
            }
        }

        return win;
    }

    #endregion

    #region Window
    public void AddWindow(BaseWindow win)
    {
        if (_windowLIST.Contains(win))
        {
            _windowLIST.Remove(win);
        }

        _windowLIST.Insert(0, win);
    }

    public void RemoveWindow(BaseWindow win)
    {
        if (_windowLIST.Contains(win))
        {
            _windowLIST.Remove(win);
        }
    }

    public BaseWindow CloseWindow(bool close = false)
    {
        BaseWindow win = null;
        if (0 < _windowLIST.Count)
        {
            win = _windowLIST[0];

            int count = _windowLIST.Count;
            if (close && null != win)
            {
                win.OnClose();

                if (_windowLIST.Count != count)
                {
                    _windowLIST.Remove(win);
                }
            }
        }

        return win;

    }
    #endregion
    #region // 꾸준히 OnRemove 가 호출되지 않는 메니저가 있어, 리스트에 계속 쌓일 수가 있다. 꾸준히 null 탐색해서 비워준다. 최근 하나씩 있다가 갑자기 많이 쌓이는데 원인을 찾지 못해서 우선은 보험으로 넣어둔다.
    /// <summary>
    /// Remove drops one match per call, hence the loops until no null entry is left in each list.
    /// </summary>
    public void CleanNullWindow()
    {
        while (_msgBoxLIST.Contains(null))
        {
            _msgBoxLIST.Remove(null);
        }
        while (_popupWindowLIST.Contains(null))
        {
            _popupWindowLIST.Remove(null);
        }
        while (_windowLIST.Contains(null))
        {
            _windowLIST.Remove(null);
        }
    }
    #endregion
    /// <summary>
    /// Takes each entry off the stack until none remain; OnClose is called only when close is
    /// true.
    /// </summary>
    public void AllCloseMsgBox(bool close = false)
    {
        BaseWindow win;
        // With close false, CloseMsgBox only peeks and RemoveMsgBox pops the entry. The loop stops
        // when the stack is empty or its top is null.
        while ((win = CloseMsgBox(close)) != null)
        {
            RemoveMsgBox(win);
        }
    }

    public void AllClosePopupWindow(bool close = false)
    {
        // Ends only when ClosePopupWindow returns null, so each closed popup has to leave the list
        // during its OnClose.
        while (ClosePopupWindow(close) != null)
        {
        }
    }

    public void AllCloseWindow(bool close = false)
    {
        while (CloseWindow(close) != null)
        {
        }
    }

    public void AllClose()
    {
        AllCloseMsgBox(true);
        AllClosePopupWindow(true);
        AllCloseWindow(true);
    }

    public void AllClear()
    {
        // Each loop keeps reading index 0 until the list is empty, so every OnRemove must take its
        // own entry off the list.
        while (_msgBoxLIST.Count > 0)
        {
            BaseWindow win = _msgBoxLIST[0];
            win.OnRemove();
        }

        while (0 < _popupWindowLIST.Count)
        {
            BaseWindow win = _popupWindowLIST[0];
            win.OnRemove();
        }

        while (0 < _windowLIST.Count)
        {
            BaseWindow win = _windowLIST[0];
            win.OnRemove();
        }
    }

    /// <summary>
    /// Shows a popup ad only when LastStage has reached the FrontAds value and at least
    /// ShowAdsStagePlayCount plays have built up. That many plays are subtracted before ad
    /// readiness is checked, so they are spent even when this returns false. Example: a threshold
    /// of 3 with a counter of 7 leaves 4.
    /// </summary>
    public bool OnFrontAds()
    {
        // 특정 스테이지 이후에만 광고 노출
        int startStage = Singleton<StringData>.Instance.GetInt("FrontAds");
        if (startStage > UserInfoManager.Instance.MyUser.LastStage)
        {
            return false;
        }

        int playCount = Singleton<StringData>.Instance.GetInt("ShowAdsStagePlayCount");
        if (playCount > Singleton<GameInfo>.Instance.StagePlayCount)
        {
            return false;
        }

        Singleton<GameInfo>.Instance.StagePlayCount -= playCount;

        if (AdsMgr.Inst.IsReadyPopupAds())
        {
            AdsMgr.Inst.ShowpopAds();
            return true;
        }
        else
        {
            RenviliaLog.Log("PopupAds Fail");
            return false;
        }
    }

    public void OnBanner()
    {
        // Banner calls do nothing until GameInfo reports that ads are initialised.
        if (Singleton<GameInfo>.Instance.InitedAds)
        {
            AdsMgr.Inst.ShowBannerAds();
        }
    }

    public void OffBanner()
    {
        if (Singleton<GameInfo>.Instance.InitedAds)
        {
            AdsMgr.Inst.HideBannerAds();
        }
    }

    /// <summary>
    /// A registered callbackPause takes over the exit path. Otherwise a confirmation box opens with
    /// the banner shown. OK saves and quits, and Cancel hides the banner again.
    /// </summary>
    public void GameExit()
    {
        if (null != callbackPause)
        {
            callbackPause();
        }
        else
        {
            Popup_MessageBox msgPopup = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10573), string.Empty);
            msgPopup.OnOK = ExecuteGameExit;
            msgPopup.OnCancel = OffBanner;
            OnBanner();
        }
    }

    static MCFakeServer.ResponseHandlerCallback lm;
    protected void ExecuteGameExit()
    {
        // Application.Quit runs only once OnSaveGameDataAndQuit invokes the callback.
        MCSendPacket.Instance.OnSaveGameDataAndQuit((object rec) =>
        {
            Application.Quit();
        });
    }
}
