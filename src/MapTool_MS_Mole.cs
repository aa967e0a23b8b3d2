/*
 * Edits the count of one target, the monster _targetMonsterID. When the window opens and the
 * mission lacks this target, the target gets _baseCount. ChangeCount replaces a typed value of 0
 * or less with _baseCount and caps it at _maxCount, so 150 becomes 99 with the defaults. It then
 * stores the count and rewrites the label.
 */
using UnityEngine;

public class MapTool_MS_Mole : MapTool_BaseLocalMission
{
    public UILabel _uiHP;

    public int _targetMonsterID;

    public int _baseCount = 1;
    public int _maxCount = 99;

    public override void OnWindow()
    {
        base.OnWindow();
        if (_mission != null)
        {
            if (_mission.hasTarget(_targetMonsterID) == false)
            {
                _mission.SetTargetCount(_targetMonsterID, _baseCount);
                UpdateInfo();
            }
        }
    }
    public void ChangeCount()
    {
        if (_mission != null)
        {
            int count = Help.IntFromString(_uiHP.text);
            if (0 >= count)
                count = _baseCount;
            if (count > _maxCount)
                count = _maxCount;

            _mission.SetTargetCount(_targetMonsterID, count);
            UpdateInfo();
        }
    }
    protected override void UpdateInfo()
    {
        if (_mission != null && _uiHP != null)
            _uiHP.text = Help.NumLabel(_mission.GetMissionTargetCount(_targetMonsterID));
    }
}
