/*
 * Stage-clear result popup. OnWindow blocks escape, shows the banner and sends the clear to the
 * server. The reply arrives in RecvGameResult, which plays the star animation, counts score, coins
 * and pickaxes up from zero, adds the rewards to the user and shows earned buffs. Exits go to the
 * lobby (OnClose), to the next stage (Next) or to a restart (Restart), and each hides the banner.
 */
using UnityEngine;

public class Popup_IngameMissionClear : BasePopup
{
    protected long _nextStageID = 0;
    protected string _goNextScene = string.Empty;
    public string _nextSceneName = string.Empty;

    protected int _targetScore = 0;
    protected int _targetCoin = 0;
    protected int _targetPickaxe = 0;

    public UIGrid _uiGrid = null;
    public UILabel _uiLevel = null;
    public UILabel _uiTitle = null;
    public UILabel _uiScore = null;
    public UILabel _uiRewardDirt = null;
    public UILabel _uiRewardPickaxe = null;

    public UISprite[] _uiScoreSprites = null;

    public Transform _parentBuffGetScore = null;
    public Transform _parentBuffGetCoin = null;

    public GameObject _goPickaxeGet = null;

    public int _restartMsgID = 0;

    public Animation _aniClearStar = null;

    public string _effectSoundName = "MC_EFF_StageClear";

    protected override void OnDestroy()
    {
        // The window manager may already be gone during teardown, so the escape block is released
        // only if it exists.
        if(null != MonoSingleton<WindowManager>.Instance)
        {
            MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        }

        base.OnDestroy();
    }

    public override void OnWindow()
    {
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
        MonoSingleton<WindowManager>.Instance.OnBanner();

        gameObject.SetActive(true);

        // Score and coin labels stay hidden until the server result arrives.
        _uiScore.enabled = false;
        _uiRewardDirt.enabled = false;
        if (null != _uiTitle)
        {
            _uiTitle.text = Singleton<GameInfo>.Instance.SD.Title;
        }

        bool isUserStage = (0 != Singleton<GameInfo>.Instance.PlayUserStageID);

        // RecvGameResult is the callback, and the rest of the popup fills in from there.
        MCSendPacket.Instance.SendStageClear(
                Singleton<UserInfoManager>.Instance.MyUser.Episode,
                Singleton<GameInfo>.Instance.PlayStageID,
                InstanceAvatar.Get<StageManager>().GameScore,
                InstanceAvatar.Get<StageManager>().AddCoin,
                isUserStage,
                RecvGameResult);
        
        InstanceAvatar.Get<SoundManager>().PlayEffectSound(_effectSoundName, 1f);
    }

    public override void OnClose()
    {
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);
        MonoSingleton<WindowManager>.Instance.OffBanner();
        // Clearing the next stage ID makes the lobby open without a pending stage, unlike Next.
        Singleton<GameInfo>.Instance.NextStageID = 0;
        InstanceAvatar.Get<StageManager>().GoToLobby();
        base.OnClose();
    }

    protected void UpdateScore(double val)
    {
        _uiScore.text = Help.NumLabel((long)val);

        // Called by the counter with rising values; the pulse plays only when the truncated value
        // equals the server target, at the end of the count.
        if( _targetScore == (int)val )
        {
            TweenScale tweenScale = _uiScore.GetComponent<TweenScale>();
            if( null != tweenScale )
            {
                tweenScale.PlayForward();
            }
        }
    }

    protected void UpdateCoin(double val)
    {
        _uiRewardDirt.text = Help.NumLabel((long)val);

        if( _targetCoin == (int)val )
        {
            TweenScale tweenScale = _uiRewardDirt.GetComponent<TweenScale>();
            if( null != tweenScale )
            {
                tweenScale.PlayForward();
            }
        }
    }

    protected void UpdatePickaxe(double val)
    {
        _uiRewardPickaxe.text = Help.NumLabel((long)val);

        if( _targetPickaxe == (int)val )
        {
            TweenScale tweenScale = _uiRewardPickaxe.GetComponent<TweenScale>();
            if( null != tweenScale )
            {
                tweenScale.PlayForward();
            }
        }
    }

    public void RecvGameResult(object o)
    {
        _uiScore.enabled = true;
        _uiRewardDirt.enabled = true;

        // The cast yields null for any other reply type.
        Recv_StageClear recv_StageClear = o as Recv_StageClear;
        _targetScore = recv_StageClear.score;
        ElapseNumberCount.Count(2f, 0, recv_StageClear.score, UpdateScore);
        _nextStageID = recv_StageClear.nextStageID;
        
        StageClearInfo stageClearInfo = Singleton<UserInfoManager>.Instance.GetStageClearInfo(recv_StageClear.stageID);

        // The animation name is picked by star count, for example "stage_clear_star2".
        _aniClearStar.Play("stage_clear_star" + recv_StageClear.star.ToString());

        _uiRewardDirt.text = Help.NumLabel(recv_StageClear.coin);
        // Coins are added to the local user here and not re-read from the server.
        Singleton<UserInfoManager>.Instance.Coin += recv_StageClear.coin;  // 코인 갱신
        _targetCoin = recv_StageClear.coin;
        ElapseNumberCount.Count(2f, 0, recv_StageClear.coin, UpdateCoin);
        
        // Buff 90009 is executed only when the server lists it and pickaxes were earned. Otherwise
        // a first-clear pickaxe reward is shown, and if there is none the pickaxe row is hidden.
        if( recv_StageClear.onBuffs.Contains(90009) && 0 < recv_StageClear.getPickaxe)
        {
            _goPickaxeGet.gameObject.SetActive(true);
            BuffManager.Instance.ExecBuff(90009);
            _uiRewardPickaxe.text = string.Format("{0}", recv_StageClear.getPickaxe);
        }
        else if(0 < recv_StageClear.firstClearPick)
        {
            _goPickaxeGet.gameObject.SetActive(true);
            _uiRewardPickaxe.text = string.Format("{0}", recv_StageClear.firstClearPick);
        }
        else
        {
            _goPickaxeGet.gameObject.SetActive(false);
        }
        // The grid is repositioned after the pickaxe row's visibility changes.
        _uiGrid.Reposition();

        // Both pickaxe sources are always added to the user, whichever one the label showed.
        Singleton<UserInfoManager>.Instance.PickAxe += recv_StageClear.firstClearPick;
        Singleton<UserInfoManager>.Instance.PickAxe += recv_StageClear.getPickaxe; // 곡괭이 갱신
        int tempPick = recv_StageClear.firstClearPick + recv_StageClear.getPickaxe;

        // The pickaxe counter runs only if something was earned, and it counts up to the sum of
        // both sources.
        if(0 != tempPick)
        {
            _targetPickaxe = tempPick;
            ElapseNumberCount.Count(2f, 0, _targetPickaxe, UpdatePickaxe);
        }

        // buff get
        if(recv_StageClear.onBuffs.Contains(BuffManager.PLUS_COIN_90002))
        {
            BaseBuff hubBuff = BuffManager.Instance.GetBuff(BuffManager.PLUS_COIN_90002);
            GameObject goBuff = BuffManager.Instance.ExecBuff(BuffManager.PLUS_COIN_90002);
            Help.SetParent(goBuff.transform, _parentBuffGetCoin, Help.eSetAttachType.INIT);
            LabelControll labelControll = goBuff.GetComponent<LabelControll>();
            if(null != labelControll)
            {
                UILabel uiLabel = labelControll.GetLabel("Value");
                if(null != uiLabel)
                {
                    int val = hubBuff.ValueToInt;
                    // A buff value of 5 shows "+05%"; 120 shows "+120%".
                    uiLabel.text = string.Format(100 <= val ? "+{0:000}" : "+{0:00}", val) + "%";
                }
            }
        }
        if(recv_StageClear.onBuffs.Contains(BuffManager.PLUS_SCORE_90003))
        {
            BaseBuff hubBuff = BuffManager.Instance.GetBuff(BuffManager.PLUS_SCORE_90003);
            GameObject goBuff = BuffManager.Instance.ExecBuff(BuffManager.PLUS_SCORE_90003);
            Help.SetParent(goBuff.transform, _parentBuffGetScore, Help.eSetAttachType.INIT);
            LabelControll labelControll = goBuff.GetComponent<LabelControll>();
            if(null != labelControll)
            {
                UILabel uiLabel = labelControll.GetLabel("Value");
                if( null != uiLabel)
                {
                    int val = hubBuff.ValueToInt;
                    uiLabel.text = string.Format(100 <= val ? "+{0:000}" : "+{0:00}", val) + "%";
                }
            }
        }

        // Achieve Upload
        Singleton<AchievementManager>.Instance.AchieveUpload();
    }

    public void ShowRestart()
    {
        Restart();
    }

    protected void Restart()
    {
        MonoSingleton<WindowManager>.Instance.OffBanner();
        InstanceAvatar.Get<StageManager>().Restart();
        // Uses the base close and skips this class's OnClose, so no trip to the lobby is started.
        base.OnClose();
    }

    public void Next()
    {
        MonoSingleton<WindowManager>.Instance.OffBanner();
        // The lobby reads the next stage ID and the OpenStageStart message to open that stage's
        // start popup.
        Singleton<GameInfo>.Instance.NextStageID = _nextStageID;
        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenStageStart;
        InstanceAvatar.Get<StageManager>().GoToLobby();

        base.OnClose();
    }
}
