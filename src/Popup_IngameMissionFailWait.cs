/*
 * Runs the continue-or-give-up countdown shown when a stage mission fails. OnWindow either gives
 * up at once when no tries are left, or it arms the countdown, shows the turn or time icon and the
 * player's cash, and picks one of three ad-continue states. It picks the state from ad readiness
 * and the stored ad cooldown. Update waits _directDelay seconds before starting the countdown
 * animation, and ClosingCount steps the displayed number down, giving up at zero. The player can
 * instead pay diamonds, watch an ad, or give up, which hands control to the stage step named in
 * _nextStepName.
 */
using UnityEngine;

public class Popup_IngameMissionFailWait : BasePopup
{
	public UILabel _uiHaveDiamond;

    protected eGameTimeType _timeType;
    /// <summary>
    /// The number on screen, reset from _closingCount each time the popup opens.
    /// </summary>
    protected int _currClosingCount = 5;
    protected int _prepareMsgID;
    /// <summary>
    /// Seconds left before the countdown animation starts; it is positive only while waiting after
    /// OnWindow.
    /// </summary>
    protected float _elapsedTime = 0;
    /// <summary>
    /// True when a rewarded video was ready at open; Update polls the ad cooldown only while this
    /// is set.
    /// </summary>
    protected bool _isEnableAdsRemain = false;

    public string _getTimeStringFormat_ = "[0000ff]{0}\n[ffffff]+ {1}";
    public UISprite _uiTimeSprite;
    public UISprite _uiTurnSprite;
    public UILabel _uiContinueNeedDia;
    public int _continueDiaCoin = 10;
    public int _continueGetTurn = 5;
    public int _continueGetTime = 10;
    public string _getTurnSpriteName;
    public string _getTimeSpriteName;
    public int _diaBuyMsgID;
    public UIButton _uiBtnAdsContinue;

    public UILabel _uiClosingCountLabel;
    public UILabel _uiClosingCountShadowLabel;
    public Animation _aniClosingCount;
    protected int _closingCount = 5;
    public int _giveupMsgID;
    public float _directDelay = 1;
    public string _nextStepName = "STAGE_MISSION_FAIL_OK";
    public string _effectSoundName = "MC_EFF_StageFail";

    void Start()
    {
        // Values from StringData replace the inspector defaults for the continue reward and cost.
        _continueGetTurn = Singleton<StringData>.Instance.GetInt("Continue_GetTurn");
        _continueGetTime = Singleton<StringData>.Instance.GetInt("Continue_GetTime");

        _continueDiaCoin = Singleton<StringData>.Instance.GetInt("Continue_NeedDia");
        _uiContinueNeedDia.text = _continueDiaCoin.ToString();

        StageXmlData stageSD = InstanceAvatar.Get<StageManager>().SD;
        if (stageSD.StageMissions.Length <= 0)
            return;

    }
    protected override void Update()
    {
        // The delay is consumed once: the animation starts on the first frame the value reaches
        // zero or below, and the outer check then stops further decrements. With _directDelay 1 at
        // 60 fps, it starts about 60 frames after opening.
        if (0 < _elapsedTime)
        {
            _elapsedTime -= Time.deltaTime;

            if (_elapsedTime <= 0)
            {
                _aniClosingCount.Play("stage_closing_count");
            }
        }

        // _uiBtnAdsContinue is set only between OnWindow and state A or close. While it is set,
        // this block refreshes the cooldown label each frame and switches to state A once the
        // cooldown has run out; state A clears the button, which ends the polling.
        if(_uiBtnAdsContinue != null)
        {
            if(_isEnableAdsRemain)
            {
                string _uiCanNotContinueAds = "Can not Re Time";
                UIWidget TimerObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotContinueAds);
                UILabel TimerLabel = TimerObj.GetComponent<UILabel>();

                SetAdsTimeText(TimerLabel);

                long freeTicks = Singleton<UserInfoManager>.Instance.FreeAdsTimes[(int)eFreeType.ONESTEP];
                if(0 >= SetTimer.GetRemainTime(freeTicks))
                {
                    AdsContinueStateA();
                }
            }
        }
    }
    protected override void OnDestroy()
    {
        if (MonoSingleton<WindowManager>.Instance != null)
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);

        base.OnDestroy();
    }
    public override void OnWindow()
    {
        // With no tries left, the popup skips the countdown and gives up straight away.
        if(InstanceAvatar.Get<MissionManager>().MissionState == MissionManager.eMissionState.Fail_NoTry)
        {
            GiveUp();
            return;
        }


		MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
        InstanceAvatar.Get<SoundManager>().PlayEffectSound(_effectSoundName);

        // Arms the delay read by Update and resets the visible count, so each reopening starts
        // from the full count.
        _elapsedTime = _directDelay;
        _currClosingCount = _closingCount;
        _uiClosingCountLabel.text = _currClosingCount.ToString();
        _uiClosingCountShadowLabel.text = _currClosingCount.ToString();
        
        gameObject.SetActive(true);

        _timeType = InstanceAvatar.Get<StageManager>().SD.GameTimeType;
        switch (_timeType)
        {
            case eGameTimeType.TURN:
                _uiTurnSprite.enabled = true;
                _uiTimeSprite.enabled = false;
                break;
            case eGameTimeType.TIME:
                _uiTurnSprite.enabled = false;
                _uiTimeSprite.enabled = true;
                break;
        }

        _uiHaveDiamond.text = Help.NumLabel(Singleton<UserInfoManager>.Instance.Cash);

        string adsBtnName = "re start ads";

        // The ad button is found by child name, lowercased before comparison, each time the popup
        // opens.
        UIButton[] uiButtons = gameObject.GetComponentsInChildren<UIButton>();
        foreach (UIButton uiButton in uiButtons)
        {
            if(uiButton.name.ToLower() == adsBtnName)
            {
                _uiBtnAdsContinue = uiButton;
                break;
            }
        }

        // Ad ready with the cooldown still running gives state B, ad ready with the cooldown over
        // gives state A, and no ad ready gives state C.
        _isEnableAdsRemain = AdsMgr.Inst.IsReadyVedioAds();
        if(_isEnableAdsRemain == true)
        {
            long freeTicks = Singleton<UserInfoManager>.Instance.FreeAdsTimes[(int)eFreeType.ONESTEP];
            if (0 < SetTimer.GetRemainTime(freeTicks))
                AdsContinueStateB();
            else
                AdsContinueStateA();
        }
        else
        {
            AdsContinueStateC();
        }

        MissionTopUI missionCounter = GetComponentInChildren<MissionTopUI>();
        if(missionCounter != null)
        {
            missionCounter.MissionCount();
        }
    }
    public override void OnClose()
    {
        // Clearing the button reference stops Update's cooldown polling while the popup is hidden.
        _uiBtnAdsContinue = null;
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        gameObject.SetActive(false);
    }
    public void ClosingCount()
    {
        // Each call lowers the count by one; at zero the player gives up, otherwise the count
        // animation is rewound. Starting from 5, the fifth call reaches 0.
        _currClosingCount--;
        _uiClosingCountLabel.text = _currClosingCount.ToString();
        _uiClosingCountShadowLabel.text = _currClosingCount.ToString();

        if (_currClosingCount == 0)
        {
            GiveUp();
        }
        else
        {
            _aniClosingCount.Rewind();
        }
    }
    public void ShowContinue()
    {
        // Falls back to a literal prompt when no message ID is set; Continue runs only if the
        // player confirms.
        Popup_MessageBox msgBox = Popup_MessageBox.Create(0 < _diaBuyMsgID ? SlXmlMgr.Instance.GetUIText(_diaBuyMsgID) : "이어하시겠습니까?", string.Empty, string.Empty, "Alram");
        msgBox.OnOK = Continue;
    }
    public void Continue()
    {
        // Cash must cover the whole cost: with a cost of 10 and cash of 12 the player continues
        // with 2 left. With cash of 9, an error message is shown and nothing is spent.
        if (_continueDiaCoin <= Singleton<UserInfoManager>.Instance.Cash)
        {
            Singleton<UserInfoManager>.Instance.Cash -= _continueDiaCoin;
            ExecContinue();
        }
        else
        {
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10530), "UIErrorSnd", string.Empty, "Alram");
        }
    }
    protected void ExecContinue()
    {
        StageManager stageMgr = InstanceAvatar.Get<StageManager>();

        // Turn stages get _continueGetTurn added; time stages get _continueGetTime added, and
        // StageManager.Play is called to resume.
        switch (_timeType)
        {
            case eGameTimeType.TURN:
                stageMgr.AddPlayTime(_continueGetTurn);
                break;
            case eGameTimeType.TIME:
                stageMgr.AddPlayTime(_continueGetTime);
                stageMgr.Play();
                break;
        }

        BGMMain.Instance.Volume(1, 1);
        BGMSub.Instance.Volume(0.3f, 1);

        // Setting the mission back to Progress and the stage step to USER_INPUT returns the stage
        // to player input.
        InstanceAvatar.Get<MissionManager>().MissionState = MissionManager.eMissionState.Progress;
        InstanceAvatar.Get<StageManager>().NextStepName = "USER_INPUT";
        OnClose();
    }

    public void ShowGiveUp()
    {
        Popup_MessageBox msgBox = Popup_MessageBox.Create(0 < _giveupMsgID ? SlXmlMgr.Instance.GetUIText(_giveupMsgID) : "게임을 포기하겠습니까?", string.Empty, string.Empty, "Alram");
        msgBox.OnOK = GiveUp;
    }
    protected void GiveUp()
    {
        // Closing first, then setting the step name, hands control to the configured stage step.
        OnClose();
        InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
    }
    public void ShowAds()
    {
        if (_isEnableAdsRemain == false)
            return;

        // The countdown animation is stopped so the popup cannot give up while the video plays.
        _aniClosingCount.Stop();

        Indicator.Show(true, this);
        AdsMgr.Inst.ShowVideo(OnAdsComplete);
    }
    protected void OnAdsComplete(bool isComplete)
    {
        Indicator.Show(false, this);
        if (isComplete)
        {
            // A finished video starts the ad cooldown, stored as ticks of UtcNow plus the
            // AdsContinueItem seconds. For example, 600 seconds puts the stored time ten minutes
            // ahead; Update and the state choice in OnWindow compare against this value.
            int AdsFreeTime = Singleton<StringData>.Instance.GetInt("AdsContinueItem");
            System.DateTime BasicTime = System.DateTime.UtcNow;
            Singleton<UserInfoManager>.Instance.FreeAdsTimes[(int)eFreeType.ONESTEP] = BasicTime.AddSeconds(AdsFreeTime).Ticks;

            // The continue-success popup is loaded, parented under PopupPosition and opened before
            // this popup closes.
            GameObject go = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/15. UI/Ingame Continue Sucees pop");
            
            Help.SetParent(go.transform, InstanceAvatar.Get<PopupPosition>().transform, Help.eSetAttachType.RESTORE);
            BaseWindow window = go.GetComponent<BaseWindow>();
            window.OnWindow();

            OnClose();
        }
        else
        {
            // A video that reports false counts as giving up.
            GiveUp();
        }
    }

    /// <summary>
    /// While the cooldown is running, the ad button is disabled and both the timer and the
    /// cannot-watch notice are shown, with the timer text filled in.
    /// </summary>
    protected void AdsContinueStateB()
    {
        if (_uiBtnAdsContinue != null)
        {
            _uiBtnAdsContinue.isEnabled = false;
        }

        string _uiCanContinueAds = "Can ment";
        string _uiCanNotContinueAds = "Can not Re Time";
        string _uiCanNotSeeAds = "Can not See ADS ment";

        UIWidget ContinueAdsObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanContinueAds);
        UIWidget TimerObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotContinueAds);
        UIWidget CanNotSeeObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotSeeAds);

        ContinueAdsObj.gameObject.SetActive(false);
        TimerObj.gameObject.SetActive(true);
        CanNotSeeObj.gameObject.SetActive(true);

        UILabel TimerLabel = TimerObj.GetComponent<UILabel>();
        SetAdsTimeText(TimerLabel);
    }

    /// <summary>
    /// When no video is ready, only the cannot-watch notice is visible.
    /// </summary>
    protected void AdsContinueStateC()
    { 
        string _uiCanContinueAds = "Can ment";
        string _uiCanNotContinueAds = "Can not Re Time";
        string _uiCanNotSeeAds = "Can not See ADS ment";

        UIWidget ContinueAdsObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanContinueAds);
        UIWidget TimerObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotContinueAds);
        UIWidget CanNotSeeObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotSeeAds);

        ContinueAdsObj.gameObject.SetActive(false);
        TimerObj.gameObject.SetActive(false);
        CanNotSeeObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// When an ad is available, only the can-continue text is shown and the button is enabled. The
    /// button reference is then cleared, so Update stops polling the cooldown.
    /// </summary>
    protected void AdsContinueStateA()
    {
        string _uiCanContinueAds = "Can ment";
        string _uiCanNotContinueAds = "Can not Re Time";
        string _uiCanNotSeeAds = "Can not See ADS ment";

        UIWidget ContinueAdsObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanContinueAds);
        UIWidget TimerObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotContinueAds);
        UIWidget CanNotSeeObj = Help.FindObjectFromChild<UIWidget>(gameObject, _uiCanNotSeeAds);

        ContinueAdsObj.gameObject.SetActive(true);
        TimerObj.gameObject.SetActive(false);
        CanNotSeeObj.gameObject.SetActive(false);

        _uiBtnAdsContinue.isEnabled = true;
        _uiBtnAdsContinue = null;
    }

    /// <summary>
    /// Writes the time left on the ad cooldown into the label; a null label is ignored.
    /// </summary>
    protected void SetAdsTimeText(UILabel uiLabel)
    {
        if (uiLabel != null)
        {
            long _freeTicks = Singleton<UserInfoManager>.Instance.FreeAdsTimes[(int)eFreeType.ONESTEP];
            uiLabel.text = SetTimer.GetRemainTimeString(_freeTicks);
        }
    }
}
