/*
 * Holds one stage mission's targets and progress, stored one of two ways depending on MissionType.
 * ImageMatch keeps an ordered list of target ids and a progress index that advances only when the
 * expected next id is cleared. Every other type keeps required counts in _targetInfo and cleared
 * counts in _targetClearInfo, under the same keys. The query and update methods switch on
 * MissionType, so the type must be set before targets are added, and CopyFrom sets it first for
 * that reason.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 미션.
/// </summary>
[System.Serializable]
public class StageMission
{
    //!< 미션 타입
    public enum eMissionType : int
    {
        None                 = 0, //! 없음      : target 미션
        CollectBlock         = 1, //! 종류별 수집: target 미션
        CollectBlockMonsterHunt = 2, //! 종류별 수집 몬스터 헌트 혼합: dic<target index, 0>,
        DefenceMonster       = 3, //! 일정 시간 유지: 
        BlockHitPos          = 4, //! 특정 위치 안개 걷어내기: target 미션
        ImageMatch           = 5, //! 그림 맞추기: list<target index>,
        GetScore             = 6, //! 특정 점수 획득: none
        ItemCompleteInTurn   = 7, //! 턴안에 아이템 완성: list<item id>, many 5,3,3,3,
        LandMonsterHuntByBomb= 8, //! 폭탄 터뜨려서 몬스터 사냥: 
        
        /// <summary>
        /// One past the last real type.
        /// </summary>
        Max,
    }

    //////
    // 시도한 순서
    //////
    protected int _currOrderedProgressIndex = 0;

    // 순서로서 해당하는 순서들.
    protected List<int> _orderedTargetIndexes = new List<int>();

    // 양이 많은 것들.
    // key : target 인덱스, value : 해당하는 개수. 
    protected Dictionary<int, int> _targetInfo = new Dictionary<int, int>();

    // 몇개 치웠냐.
    protected Dictionary<int, int> _targetClearInfo = new Dictionary<int, int>();

    /// <summary>
    /// For ImageMatch, this is how many ordered targets have been cleared so far.
    /// </summary>
    public int CurrOrderedSuccessIndex { get { return _currOrderedProgressIndex; } }

    /// <summary>
    /// Returns the live dictionary, so changes made through it change the mission.
    /// </summary>
    public Dictionary<int, int> TargetInfo { get { return _targetInfo; } }
    public int TargetCount { get { return _targetInfo.Count; } }

    /// <summary>
    /// 추가 데이터.
    /// </summary>
    protected string _addData = string.Empty;
    public string AddData { get { return _addData; } set { _addData = value; } }
    
    /// <summary>
    /// Resets the targets, the progress and AddData, but keeps MissionType.
    /// </summary>
    public void Init()
    {
        ClearOrderedTarget();
        _currOrderedProgressIndex = 0;

        _targetInfo.Clear();
        _targetClearInfo.Clear();

        _addData = string.Empty;
    }

    //////
    // 순서가 있는 녀석
    //////
    public int GetCurrOrderedTarget { get { return (_currOrderedProgressIndex < _orderedTargetIndexes.Count) ? _orderedTargetIndexes[_currOrderedProgressIndex] : -1; } }

    public int GetOrderedTargetCount()
    {
        return  _orderedTargetIndexes.Count;     
    }

    /// <summary>
    /// Appends without checking for duplicates, so one id can appear several times, and each
    /// occurrence needs its own clear.
    /// </summary>
    public void SetOrderedTarget(int targetID)
    {
        _orderedTargetIndexes.Add(targetID);
    }
    
    /// <summary>
    /// Removes only the first occurrence of targetID and leaves the progress index unchanged.
    /// </summary>
    public void RemoveOrderedTarget(int targetID, int index)
    {
        _orderedTargetIndexes.Remove(targetID);
    }

    public void ClearOrderedTarget()
    {
        _orderedTargetIndexes.Clear();
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<int> GetOrderedTargetList()
    {
        return _orderedTargetIndexes;
    }


    //////
    // 클리어가 필요할 미션들.
    //////
    public void SetTargetCount(int targetID, int count)
    {
        // ImageMatch appends the id once and ignores count. Other types create zeroed entries in
        // both dictionaries for a new id, then set the required count. A repeated call only
        // replaces the required count: calling (3, 10) and then (3, 5) leaves 5 required and keeps
        // any clears already made.
        switch( MissionType ) {
            case eMissionType.ImageMatch: {
                SetOrderedTarget(targetID);
            }  break;
            default: {
                if (false == _targetInfo.ContainsKey(targetID)) {
                    _targetInfo.Add(targetID, 0);
                    _targetClearInfo.Add(targetID, 0);
                }
                _targetInfo[targetID] = count;
            } break;
        }
    }

    /// <summary>
    /// ImageMatch counts occurrences, so [2, 5, 2] gives 2 for id 2. Other types return the stored
    /// count, or 0 for an unknown id.
    /// </summary>
    public int GetMissionTargetCount(int targetID)
    {
        int count = 0;
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    foreach (int id in _orderedTargetIndexes) {
                        if (id == targetID) {
                            count++;
                        }
                    }
                } break;
            default: {
                    if (_targetInfo.ContainsKey(targetID)) {
                        count = _targetInfo[targetID];
                    }
                } break;
        }
        
        return count;
    }

    /// <summary>
    /// Removes every occurrence for ImageMatch without moving the progress index. For other types
    /// it drops the id from both dictionaries.
    /// </summary>
    public void Remove(int targetID)
    {
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                while (_orderedTargetIndexes.Contains(targetID)) {
                    _orderedTargetIndexes.Remove(targetID);
                }
            } break;
            default: {
                if (_targetInfo.ContainsKey(targetID)) {
                    _targetInfo.Remove(targetID);
                    _targetClearInfo.Remove(targetID);
                }
            } break;
        }
    }

    public bool hasTarget(int targetID)
    {
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                return _orderedTargetIndexes.Contains(targetID);
            }
        }
         return _targetInfo.ContainsKey(targetID);
    }

    /// <summary>
    /// ImageMatch ignores count and advances only when the id is the expected next one. With [2, 5]
    /// at index 0, clearing 5 returns false, while clearing 2 returns true and moves the index to
    /// 1. Other types add count and cap it at the required count, so 8 cleared of 10 plus 5 becomes
    /// 10. A known id returns true even when it was already full.
    /// </summary>
    public bool SetClearCount(int targetID, int count)
    {
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    if (_currOrderedProgressIndex < _orderedTargetIndexes.Count &&
                        _orderedTargetIndexes[_currOrderedProgressIndex] == targetID) {
                        _currOrderedProgressIndex++;
                        return true;
                    }
                }break;
            default: {
                if( _targetClearInfo.ContainsKey(targetID)) {
                    _targetClearInfo[targetID] += count;
                    // 넘으면 안된다.
                    int maxCount = GetMissionTargetCount(targetID);
                    _targetClearInfo[targetID] = (maxCount < _targetClearInfo[targetID]) ? maxCount : _targetClearInfo[targetID];
                    return true;
                }
            } break;
        }
        return false;
    }

    /// <summary>
    /// For ImageMatch, counts occurrences among the entries already cleared: with [2, 5, 2] and
    /// index 2, id 2 gives 1.
    /// </summary>
    public int GetCurrClearCount(int targetID)
    {
        int count = 0;
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    for (int i = 0; i < _currOrderedProgressIndex; ++i) {
                        if (targetID == _orderedTargetIndexes[i]) {
                            count++;
                        }
                    }
                    return count;
                }
            default: {
                    if (_targetClearInfo.ContainsKey(targetID)) {
                        count = _targetClearInfo[targetID];
                    }
                } break;
        }
        return count;
    }

    /// <summary>
    /// Sums progress over all targets, which for ImageMatch is the progress index itself.
    /// </summary>
    public int GetTotalCurrCount()
    {
        int totalCount=0;
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    totalCount = _currOrderedProgressIndex;                  
                } break;
            default: {
                    foreach (int key in _targetInfo.Keys) {
                        totalCount += _targetClearInfo[key];
                    }
                } break;
        }
        
        return totalCount;
    }

    /// <summary>
    /// Sums required amounts, which for ImageMatch is the length of the ordered list.
    /// </summary>
    public int GetTotalCount()
    {
        int totalCount = 0;
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    totalCount = _orderedTargetIndexes.Count;
                } break;
            default: {
                    foreach (int key in _targetInfo.Keys) {
                        totalCount += _targetInfo[key];
                    }
                } break;
        }
        
        return totalCount;
    }

    /// <summary>
    /// ImageMatch is clear once the index reaches the end of the list. Other types are clear once
    /// every cleared count reaches its required count. A mission with no targets counts as clear.
    /// </summary>
    public bool IsMissionClear()
    {
        bool clear = true;
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    clear = (_currOrderedProgressIndex >= _orderedTargetIndexes.Count);
                }break;
            default: {
                    foreach (int key in _targetInfo.Keys) {
                        if (_targetInfo[key] > _targetClearInfo[key]) {
                            clear = false; break;
                        }
                    }
                } break;
        }
        return clear;
    }

    /// <summary>
    /// 미션. 
    /// </summary>
    public string GetStrMission()
    {
        // Builds a comma-separated summary, for example "2,5,2" for ImageMatch or "3:10,4:6" for
        // other types, in dictionary enumeration order.
        string str = string.Empty;
        switch( MissionType ) {
            case eMissionType.ImageMatch: {
                foreach (int key in _orderedTargetIndexes) {
                    if (string.IsNullOrEmpty(str) == false) {
                        str += ",";
                    }
                    str += key;
                }
            } break;
            default: {
                    foreach (int key in _targetInfo.Keys) {
                    if (string.IsNullOrEmpty(str) == false) {
                        str += ",";
                    }
                    str += string.Format("{0}:{1}", key, _targetInfo[key]);
                }
            } break;
        }
        return str;
    }

    /// <summary>
    /// A new mission defaults to CollectBlock until MissionType is set.
    /// </summary>
    protected eMissionType _missionType = eMissionType.CollectBlock;
    /// <summary>
    /// 해당 미션의 목표를 설정. xml 에서 읽어옴.
    /// </summary>
    public eMissionType MissionType
    {
        get { return _missionType; }
        set { _missionType = value;  }
    }
    /// <summary>
    /// Resets first, then sets the type before copying, because SetOrderedTarget and SetTargetCount
    /// store targets according to the type. Only the targets and AddData are copied, so clear
    /// counts and progress start from zero.
    /// </summary>
    public void CopyFrom(StageMission other)
    {
        Init();
        MissionType = other.MissionType;
        switch (MissionType) {
            case eMissionType.ImageMatch: {
                    foreach (int index in other._orderedTargetIndexes) {
                        SetOrderedTarget(index);
                    }
                } break;
            default: {
                    foreach (int key in other._targetInfo.Keys) {
                        SetTargetCount(key, other._targetInfo[key]);
                    }
                }
                break;
        }
        
        AddData = other.AddData;
    }
}
