/*
 * Fills the pre-stage popup from the stage data in GameInfo. It shows the text for the first
 * mission's type, sets the game time display, and initializes a child MissionTopUI when there is
 * one.
 */
using UnityEngine;

/// <summary>
/// 스테이지 시작전에 팝업으로 해당 스테이지를 설명해주는 창을 띄워준다.
/// </summary>
public class ShowStartMissionUI : MonoBehaviour
{
    // 클리어가 필요한 것들만 설정해준다.
    [System.Serializable]
    public class MissionUIPrefab
    {
        public StageMission.eMissionType _missionType;
        public string _strPrefabPath;
    }

    public UILabel _uiMissionLabel;
    public UIShowGameTime _showGameTime;
    protected MissionTopUI missionTopUI = null;
    protected int _int;

	void Awake () { 
        // Falls back to a child UIShowGameTime when none was assigned in the inspector.
        if (null == _showGameTime) {
            _showGameTime = GetComponentInChildren<UIShowGameTime>();
        }
    }
	
	void Start ()
    {
        StageXmlData sd = Singleton<GameInfo>.Instance.SD;

        if (0 >= sd.StageMissions.Length) {
            return;
        }
        StageMission stageMission = sd.StageMissions[0];

        // The text id is 100000 plus the mission type, so ImageMatch (5) looks up 100005.
        _uiMissionLabel.text = SlXmlMgr.Instance.GetUIText(100000+((int)stageMission.MissionType));        
        
        _showGameTime.TimeType = sd.GameTimeType;
        _showGameTime.Time = sd.GameTimeValue;

        missionTopUI = GetComponentInChildren<MissionTopUI>();
        if (null != missionTopUI) {
            missionTopUI.Init();
        }
	}
}
