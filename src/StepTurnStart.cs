/// <summary>
/// Turn-start step: with no stage data, or a stage time type other than TIME, entering moves
/// straight on to _nextStep. Otherwise it plays the start sound, shows the turn number and replays
/// the tween without advancing. In that case the switch waits for some outside call to the public
/// GoNext, which sets StageManager.NextStepName.
/// </summary>
public class StepTurnStart : TurnStep
{
    public string _nextStep = "USER_INPUT";
    public UILabel _uiTurnCount = null;
    public UIPlayTween _playTween = null;

    public override void OnEnter()
    {
        base.OnEnter();

        var stgMgr = InstanceAvatar.Get<StageManager>();

        var data = stgMgr.SD;
        if (data == null || data.GameTimeType != eGameTimeType.TIME)
        {
            GoNext();
            return;
        }

        // 유저가 처음 조작이 가능한 스텝이 시작할때 사운드 출력
        var soundMgr = InstanceAvatar.Get<SoundManager>();
        soundMgr.PlayEffectSound("GameStartTurn", 1.0f);
        
        _uiTurnCount.text = string.Format("{0} Turn", stgMgr.StageTurn);

        _playTween.gameObject.SetActive(true);
        _playTween.resetOnPlay = true;
        _playTween.Play(true);        
    }

    public void GoNext()
    {
        var stgMgr = InstanceAvatar.Get<StageManager>();
        stgMgr.NextStepName = _nextStep;
    }
}
