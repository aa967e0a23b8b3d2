/*
 * Edits the target score, which is kept as the count of target id 0. When the window opens and
 * that target is missing, it gets _baseScore. ChangeScore replaces a typed value of 0 or less with
 * _baseScore and caps it at _maxScore, which is int.MaxValue by default, then stores the value and
 * redisplays it.
 */
using UnityEngine;

public class MapTool_MS_Score : MapTool_BaseLocalMission
{
    public UILabel _uiScore;

    protected int _targetMonsterID = 0;

    public int _baseScore = 10;
    public int _maxScore = int.MaxValue;

    public override void OnWindow()
    {
        base.OnWindow();
        if (_mission != null)
        {
            if (_mission.hasTarget(_targetMonsterID) == false)
            {
                _mission.SetTargetCount(_targetMonsterID, _baseScore);
                UpdateInfo();
            }
        }
    }
    public void ChangeScore()
    {
        if (_mission != null)
        {
            int score = Help.IntFromString(_uiScore.text);
            if (0 >= score)
                score = _baseScore;
            if (score > _maxScore)
                score = _maxScore;

            _mission.SetTargetCount(_targetMonsterID, score);
            UpdateInfo();
        }
    }
    protected override void UpdateInfo()
    {
        _uiScore.text = Help.NumLabel(_mission.GetMissionTargetCount(_targetMonsterID));
    }
}
