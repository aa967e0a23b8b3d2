/*
 * Shows the stage's game score as a label, a slider filled against the third score threshold, and
 * one marker per threshold that is placed along the bar and lit when reached. Init must run first:
 * it caches the StageManager, places the markers and draws the first state. After that, Update
 * redraws only when the stage score differs from the cached _score.
 */
using UnityEngine;

public class GameScoreUI : MonoBehaviour
{
    protected StageManager _stageMgr = null;
    protected int _score = 0;

    public UILabel _uiScore = null;
    public UISprite[] _uiScoreSections = null;
    public UISprite[] _uiScoreComplete = null;
    public string[] _animationNames = null;

    public UISlider _uiScoreSlider = null;
    public Color _scoreSectionShortageColor = Color.gray;
    public Color _scoreSectionClearColor = Color.white;
    public int _scoreLength = 192;

    /// <summary>
    /// Relies on Init having set _stageMgr, since the field starts null.
    /// </summary>
    void Update()
    {
        if(_score != _stageMgr.GameScore)
        {
            UpdateScore();
        }
    }

    void UpdateScore()
    {
        _score = _stageMgr.GameScore;
        _uiScore.text = Help.NumLabel(_score);

        var data = _stageMgr.SD;

        // _uiScoreComplete, _uiScoreSections and _animationNames are indexed per threshold, so
        // each needs at least data.Scores.Length entries.
        for (int i = 0; i < data.Scores.Length; i++)
        {
            var isComplete = data.Scores[i] <= _score;
            // Only a change in reached-state toggles the icon, so a section's animation plays
            // once, when its threshold is first crossed.
            if (isComplete != _uiScoreComplete[i].enabled)
            {
                _uiScoreComplete[i].enabled = isComplete;

                if(isComplete)
                {
                    var animation = _uiScoreSections[i].GetComponent<Animation>();
                    if(animation != null)
                    {
                        animation.Play(_animationNames[i]);
                    }
                }
            }
        }

        // Scores[2] is the full bar; e.g. score 1500 against Scores[2] 3000 gives 0.5.
        _uiScoreSlider.value = (float)_score / data.Scores[2];
    }

    public void Init()
    {
        enabled = true;
        _stageMgr = InstanceAvatar.Get<StageManager>();

        _uiScoreSlider.value = 0.0f;

        var data = _stageMgr.SD;
        var limitScore = (float)data.Scores[2];

        for (int i = 0; i < data.Scores.Length; i++)
        {
            var pos = _uiScoreSections[i].transform.localPosition;
            // Marker x is proportional to its threshold over the third one; with _scoreLength 192
            // and thresholds 1000, 2000 and 4000 the markers sit at 48, 96 and 192.
            pos.x = ((float)_scoreLength * ((float)data.Scores[i]))/limitScore;
            _uiScoreSections[i].transform.localPosition = pos;
        }

        UpdateScore();
    }
}
