/*
 * Edits the hit points set as the count of target _targetMonsterID. When the window opens and the
 * mission lacks this target, the target gets _baseHP. ChangeHP replaces a typed value of 0 or less
 * with _baseHP and caps it at _maxHP, so with the defaults 0 becomes 5 and 120 becomes 99. It then
 * stores the value and redisplays it.
 */
using UnityEngine;

public class MapTool_MS_MonsterHunt_Bomb : MapTool_BaseLocalMission
{
    public UILabel _uiHP;

    public int _targetMonsterID;

    public int _baseHP = 5;
    public int _maxHP = 99;

    public override void OnWindow()
    {
        base.OnWindow();
        if (_mission != null)
        {
            if (_mission.hasTarget(_targetMonsterID) == false)
            {
                _mission.SetTargetCount(_targetMonsterID, _baseHP);
                UpdateInfo();
            }
        }
    }
    public void ChangeHP()
    {
        if (_mission != null)
        {
            int count = Help.IntFromString(_uiHP.text);
            if (0 >= count)
                count = _baseHP;
            if (count > _maxHP)
                count = _maxHP;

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
