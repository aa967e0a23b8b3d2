using UnityEngine;

public class StepStartShowMission : TurnStep
{
    public string _nextStepName;

    public string[] _mainBgmPaths = new string[] { "InGame01", "InGame02"};
    public string _subBgmPath = "SubNature";

    public UIPlayTween _startPlayTween;
    public UIPlayTween _endPlayTween;
    public GameObject _objShowMission;

    /// <summary>
    /// The sub BGM starts and the mission panel opens with its intro tween. The stage moves on only
    /// when DirectEnd is called.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        // 배경음악 재생.
        BGMSub.Instance.Play(_subBgmPath);

        // 준비가 완료 되면 미션 안내창 표시.
        NGUITools.SetActive(_objShowMission, true);

        // 해당 팝업 시작 모션 재생.
        _startPlayTween.Play(true);
    }

    /// <summary>
    /// Plays the closing tween. DirectEnd performs the actual step change.
    /// </summary>
    public void ShowEnd()
    {
        _endPlayTween.Play(true);
    }

    /// <summary>
    /// Picks a random main BGM track, hides the panel and changes the mission before setting the
    /// next step.
    /// </summary>
    public void DirectEnd()
    {
        // 배경음악 재생.
        BGMMain.Instance.Play(_mainBgmPaths[Random.Range(0, _mainBgmPaths.Length)]);

        // 미션 안내창 비표시
        _objShowMission.SetActive(false);
        // 다음 단계로 전환.
        InstanceAvatar.Get<StageManager>().ChangeMission();
        InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
    }
}
