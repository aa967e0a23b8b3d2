/*
 * Popup where the map editor sets a stage's mission type, game-time mode, time value and three
 * score thresholds. Each LocalMission pairs a mission type with its editor panel, an optional grid
 * of selectable blocks and a working StageMission. ShowMission loads the stage's first mission
 * into the matching LocalMission and opens its panel, and SelectMission switches panels when
 * another type is picked from the list. Complete writes the edits back; when the type differs from
 * the stage's, it asks first and resets the stage. ApplyComplete then copies the working mission
 * into the stage and rebuilds the mission objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTool_MissionSetting : BasePopup
{
    [System.Serializable]
    public class LocalMission
    {
        public StageMission.eMissionType _missionType;
        public MapTool_BaseLocalMission _activeMissionObj;
        public UIGrid _uiGrid;
        public StageMission stageMission = new StageMission();
        public int[] _missionHelpments = new int[0];
        public List<GameObject> _activeBlocks = new List<GameObject>();

        /// <summary>
        /// Init sets MissionType again from _missionType before the working mission is used.
        /// </summary>
        public LocalMission()
        {
            stageMission.MissionType = _missionType;
        }
    }

    protected StageMission.eMissionType _currMissionType;
    protected eGameTimeType _gameTimeType;
    public UnityEngine.Transform _popLocalPositioin;
    public UILabel _uiMissionTitle;
    public UILabel[] _uiMissionHelpments = new UILabel[0];
    public UIToggle[] _uiToggleGameTypes = new UIToggle[0];
    public UIInput _uiGameTime;
    public UIInput[] _uiScores;
    public LocalMission[] _localMissions;

    void Awake()
    {
        Init();
    }

    public override void OnWindow()
    {
        base.OnWindow();
        if(Singleton<GameInfo>.Instance.SD != null)
            Singleton<GameInfo>.Instance.SD.isUpdated = true;
        ShowMission();
    }
    /// <summary>
    /// The toggle of the chosen time type is switched back on every frame, so it cannot be cleared;
    /// SelectGameTimeType is what changes the chosen type.
    /// </summary>
    protected override void Update()
    {
        if (_uiToggleGameTypes[(int)_gameTimeType].value == false)
            _uiToggleGameTypes[(int)_gameTimeType].value = true;
    }
    public override void OnClose()
    {
        foreach (LocalMission localMission in _localMissions)
            localMission._activeMissionObj.OnClose();
        InstanceAvatar.Get<MapTool_Info>().ShowBody();
        base.OnClose();
    }

    /// <summary>
    /// Called from Awake. It gives every working mission its configured type, initialises it and
    /// its panel, and gives ItemCompleteInTurn and CollectBlockMonsterHunt a starting AddData text.
    /// </summary>
    public void Init()
    {
        foreach (LocalMission localMission in _localMissions)
        {
            localMission.stageMission.MissionType = localMission._missionType;
            localMission.stageMission.Init();
            localMission._activeMissionObj.Init();

            switch(localMission.stageMission.MissionType)
            {
                case StageMission.eMissionType.ItemCompleteInTurn:
                    localMission.stageMission.AddData = "1000";
                    break;
                case StageMission.eMissionType.CollectBlockMonsterHunt:
                    localMission.stageMission.AddData = "3002";
                    break;
            }
        }
    }
    public void Complete()
    {
        StageXmlData stageData = InstanceAvatar.Get<MapTool_Info>().GetStage();
        // Only the stage's first mission is compared and edited.
        if (_currMissionType != stageData.StageMissions[0].MissionType)
        {
            Popup_MessageBox msgBox = Popup_MessageBox.Create("미션이 바뀌면 스테이지가 리셋됩니다. 적용하시겠습니까?", string.Empty, string.Empty, "Alram");
            // Reset runs only when the user presses OK; unlike the other branch, it is not
            // followed by the OnDof call or the save message.
            msgBox.OnOK = Reset;
        }
        else
        {
            ApplyComplete();
            InstanceAvatar.Get<RenviliaDof>().OnDof();
            ShowMsgSave();
        }
    }
    protected void Reset()
    {
        InstanceAvatar.Get<MapTool_StageEditor>().StartReset();
        ApplyComplete();
    }
    protected void Dof()
    {
        InstanceAvatar.Get<RenviliaDof>().OnDof();
    }
    protected void ApplyComplete()
    {
        InstanceAvatar.Get<MissionCountDirector>().Clear();
        StageXmlData stageData = InstanceAvatar.Get<MapTool_Info>().GetStage();
        stageData.GameTimeType = _gameTimeType;
        // The scores are copied as typed; only ChangeScore puts them in order.
        stageData.GameTimeValue = Help.IntFromString(_uiGameTime.value);
        stageData.Scores[0] = Help.IntFromString(_uiScores[0].value);
        stageData.Scores[1] = Help.IntFromString(_uiScores[1].value);
        stageData.Scores[2] = Help.IntFromString(_uiScores[2].value);

        foreach (LocalMission localMission in _localMissions)
        {
            if (_currMissionType == localMission._missionType)
            {
                localMission.stageMission.MissionType = _currMissionType;
                StageMission.eMissionType backMissionType = stageData.StageMissions[0].MissionType;
                stageData.StageMissions[0].CopyFrom(localMission.stageMission);
                // A changed type removes the existing integration and rebuilds objects for the new
                // missions. An unchanged CollectBlockMonsterHunt still rebuilds the objects, while
                // other unchanged types skip both steps.
                if(backMissionType != _currMissionType)
                {
                    InstanceAvatar.Get<StageManager>().RemoveIntergration();
                    InstanceAvatar.Get<StageManager>().SetObjectByMissions(stageData);
                }
                else if (_currMissionType == StageMission.eMissionType.CollectBlockMonsterHunt)
                {
                    InstanceAvatar.Get<StageManager>().SetObjectByMissions(stageData);
                }
                break;
            }
        }
        // Blocks with index 2012 stay only for DefenceMonster and blocks with index 2010 only for
        // BlockHitPos. UpdateBlockData runs after both deletions.
        if (_currMissionType != StageMission.eMissionType.DefenceMonster)
            stageData.DeleteBlocksByIndex(2012);
        if (_currMissionType != StageMission.eMissionType.BlockHitPos)
            stageData.DeleteBlocksByIndex(2010);
        stageData.UpdateBlockData();

        InstanceAvatar.Get<StageManager>().ActiveTimeUI(stageData.GameTimeType, stageData.GameTimeValue);
        InstanceAvatar.Get<StageManager>().ChangeMission();
    }
    protected void ShowMsgSave()
    {
        Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16301), string.Empty, string.Empty, "Alram");
    }
    public void ShowMissioinPopList()
    {
        PopListUI popList = PopListUI.Create(_popLocalPositioin, Vector3.zero, "05. Prefabs/11. Popup/PopList");
        List<string> missionNames = new List<string>();
        List<int> indexs = new List<int>();
        // Builds entries 1 to 8, each showing UI text 101000 + i and returning i, which
        // SelectMission casts to the mission type; picking entry 3 shows text 101003 and selects
        // type 3.
        for (int i = 1; i < 9; ++i)
        {
            missionNames.Add(SlXmlMgr.Instance.GetUIText(101000 + i));
            indexs.Add(i);
        }
        popList.SetList(missionNames.ToArray(), indexs.ToArray(), SelectMission);
    }
    /// <summary>
    /// Does nothing; the time input is read only when ApplyComplete runs.
    /// </summary>
    public void ChangeGameTime()
    {
    }
    public void ChangeScore()
    {
        int[] scores = new int[]
        {
        Help.IntFromString(_uiScores[0].value)
        , Help.IntFromString(_uiScores[1].value)
        , Help.IntFromString(_uiScores[2].value)
        };

        // Forces strictly rising thresholds from the top down: the third is at least 3, the second
        // is below the third and the first is below the second. Inputs 50, 40, 30 become 28, 29,
        // 30: the third stays 30, the second drops from 40 to 29 and the first drops from 50 to
        // 28.
        if (3 > scores[2])
            scores[2] = 3;

        if (scores[2] <= scores[1])
            scores[1] = scores[2] - 1;
        if (scores[1] <= scores[0])
            scores[0] = scores[1] - 1;

        for (int i = 0; i < _uiScores.Length; ++i)
        {
            _uiScores[i].value = Help.NumLabel(scores[i]);
        }
    }

    protected void ShowMission()
    {
        StageXmlData stageData = InstanceAvatar.Get<MapTool_Info>().GetStage();
        // The mission panel is set up only when the stage has at least one mission, but the time
        // and score fields are filled in either case.
        if (stageData.StageMissions != null && 0 < stageData.StageMissions.Length)
        {
            StageMission stageMission = stageData.StageMissions[0];
            _uiMissionTitle.text = SlXmlMgr.Instance.GetUIText(101000 + (int)stageMission.MissionType);
            _currMissionType = stageMission.MissionType;
            foreach (LocalMission localMission in _localMissions)
            {
                if (_currMissionType == localMission._missionType)
                {
                    if (localMission._uiGrid != null)
                    {
                        // Children listed in _activeBlocks are shown and get the "0__0" name
                        // prefix once; all other children lose the prefix and are hidden. The grid
                        // is repositioned afterwards.
                        for (int i = 0; i < localMission._uiGrid.transform.childCount; ++i)
                        {
                            GameObject child = localMission._uiGrid.transform.GetChild(i).gameObject;
                            bool isTrue = localMission._activeBlocks.Contains(child);
                            if (isTrue)
                            {
                                if (child.name.Contains("0__0") == false)
                                    child.name = "0__0" + child.name;
                            }
                            else
                            {
                                child.name = child.name.Replace("0__0", string.Empty);
                            }
                            child.SetActive(localMission._activeBlocks.Contains(child));
                        }
                        localMission._uiGrid.Reposition();
                    }
                    // The panel edits this working mission, and ApplyComplete later copies it into
                    // the stage.
                    localMission.stageMission.CopyFrom(stageMission);
                    localMission._activeMissionObj.Mission = localMission.stageMission;
                    localMission._activeMissionObj.OnWindow();
                    break;
                }
            }
        }
        _gameTimeType = stageData.GameTimeType;
        // The toggles are indexed by the numeric value of the game-time type.
        _uiToggleGameTypes[(int)_gameTimeType].value = true;
        _uiGameTime.value = Help.NumLabel(stageData.GameTimeValue);
        // The score inputs and stageData.Scores are paired by index.
        for (int i = 0; i < _uiScores.Length; ++i)
        {
            _uiScores[i].value = Help.NumLabel(stageData.Scores[i]);
        }
    }
    /// <summary>
    /// Closes every panel before opening the one for the picked type. Unlike ShowMission, it does
    /// not load the stage's mission into the working copy, so the panel edits whatever that
    /// LocalMission last held.
    /// </summary>
    protected void SelectMission(int select)
    {
        StageXmlData stageData = InstanceAvatar.Get<MapTool_Info>().GetStage();
        _uiMissionTitle.text = SlXmlMgr.Instance.GetUIText(101000 + select);
        _currMissionType = (StageMission.eMissionType)select;
        foreach (LocalMission localMission in _localMissions)
            localMission._activeMissionObj.OnClose();
        foreach (LocalMission localMission in _localMissions)
        {
            if (_currMissionType == localMission._missionType)
            {
                if (localMission._uiGrid != null)
                {
                    for (int i = 0; i < localMission._uiGrid.transform.childCount; ++i)
                    {
                        GameObject child = localMission._uiGrid.transform.GetChild(i).gameObject;
                        bool isTrue = localMission._activeBlocks.Contains(child);
                        if (isTrue)
                        {
                            if (child.name.Contains("0__0") == false)
                                child.name = "0__0" + child.name;
                        }
                        else
                        {
                            child.name = child.name.Replace("0__0", string.Empty);
                        }
                        child.SetActive(localMission._activeBlocks.Contains(child));
                    }
                    localMission._uiGrid.Reposition();
                }
                localMission._activeMissionObj.Mission = localMission.stageMission;
                // Help label i shows the text id _missionHelpments[i], and labels beyond that
                // array's length are disabled.
                for (int i = 0; i < _uiMissionHelpments.Length; ++i)
                {
                    if (localMission._missionHelpments.Length > i)
                    {
                        _uiMissionHelpments[i].enabled = true;
                        _uiMissionHelpments[i].text = SlXmlMgr.Instance.GetUIText(localMission._missionHelpments[i]);
                    }
                    else
                        _uiMissionHelpments[i].enabled = false;
                }
                localMission._activeMissionObj.OnWindow();
                break;
            }
        }

        // Resets the time type to the stage's value, dropping a type picked earlier in this popup.
        _gameTimeType = stageData.GameTimeType;
    }

    public void SelectGameTimeType(UIData uiData)
    {
        // The button's _num_data is taken as the eGameTimeType value.
        _gameTimeType = (eGameTimeType)uiData._num_data;
    }
}
