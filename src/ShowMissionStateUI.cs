/*
 * Fills a grid with one entry per mission target of the stage's first mission, by cloning the
 * matching templates from _targetObjects, and labels each entry with its required count.
 * MissionCount later rewrites those labels as cleared count over required count. ImageMatch
 * missions get a single entry that shows the totals.
 */
using UnityEngine;

// 미션 타입에 따라 얼마나 해결했는지 UI로 보여줌.
public class ShowMissionStateUI : BasePopup
{
    public UIGrid _uiGrid;
    public GameObject[] _targetObjects = new GameObject[] {};

    public override void OnWindow()
    {
        // Clearing first keeps reopened windows from piling up duplicate entries.
        Clear();
        CreateMissionObject();
    }

    public override void OnClose() { } 
    
    protected void CreateMissionObject()
    {
        StageXmlData sd = InstanceAvatar.Get<StageManager>().SD;

        // A stage with no missions leaves the grid empty.
        if (0 >= sd.StageMissions.Length) {
            return;
        }

        StageMission stageMission = sd.StageMissions[0];
        foreach (GameObject target in _targetObjects) {
            UIData uiData = target.GetComponentInChildren<UIData>();
            // Only templates whose UIData number is a target of the mission are cloned.
            if (stageMission.hasTarget(uiData._num_data)) {
                GameObject obj = GameObject.Instantiate(target) as GameObject;
                obj.name = target.name;
                Help.SetParent(obj.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
                switch( stageMission.MissionType ) {
                    // ImageMatch shows one entry holding the sum over all templates. For example,
                    // numbers 1 and 2 with an ordered list of [1, 2, 1] give 2 + 1 = 3. The return
                    // ends the method after that first entry, before the Reposition call below.
                    case StageMission.eMissionType.ImageMatch: {
                            // 이미지 매치 타입은 따로 처리한다.
                            int totalCount = 0;
                            foreach (GameObject go in _targetObjects) {
                                uiData = go.GetComponentInChildren<UIData>();
                                totalCount += stageMission.GetMissionTargetCount(uiData._num_data);
                            }
                            UILabel label = obj.GetComponentInChildren<UILabel>();
                            if (null != label) {
                                label.text = Help.NumLabel(totalCount);
                            }
                        }
                        return; // 한번만 처리하고 리턴한다.
                    default: {
                            UILabel label = obj.GetComponentInChildren<UILabel>();
                            if (null != label) {
                                label.text = Help.NumLabel(stageMission.GetMissionTargetCount(uiData._num_data));
                            }
                        } break;
                }
            }
        }

        _uiGrid.Reposition();
    }

    public void MissionCount()
    {
        StageXmlData sd = InstanceAvatar.Get<StageManager>().SD;

        if (0 >= sd.StageMissions.Length) {
            return;
        }

        StageMission stageMission = sd.StageMissions[0];
        switch (stageMission.MissionType) {
            case StageMission.eMissionType.ImageMatch: {
                int targetCount = 0;
                int clearCount = 0;
                foreach (GameObject target in _targetObjects) {
                    UIData uiData = target.GetComponentInChildren<UIData>();
                    targetCount += stageMission.GetMissionTargetCount(uiData._num_data);
                    clearCount += stageMission.GetCurrClearCount(uiData._num_data);
                }
                
                // Only the first grid entry is updated here. For example, 1 cleared of 3 shows
                // "1/3", with the 1 in red and the rest in white.
                if (0 < _uiGrid.transform.childCount) {
                    UILabel currentLabel = _uiGrid.GetChild(0).GetComponentInChildren<UILabel>();
                    if (null != currentLabel) {
                        currentLabel.text = string.Format("[ff0000]{0}[ffffff]/{1}", Help.NumLabel(clearCount), Help.NumLabel(targetCount));
                    }
                }
            }
            return;
            default: break;
        }
        // For other types, each entry reads its own UIData number and shows cleared over required
        // for that target.
        for (int i = 0; i < _uiGrid.transform.childCount; ++i) {
            Transform child=_uiGrid.GetChild(i);
            UIData uiData = child.GetComponentInChildren<UIData>();
            UILabel label = child.GetComponentInChildren<UILabel>();
            if (null != label) {
                label.text = string.Format("[ff0000]{0}[ffffff]/{1}", Help.NumLabel(stageMission.GetCurrClearCount(uiData._num_data)), Help.NumLabel(stageMission.GetMissionTargetCount(uiData._num_data)));
            }
        }
    }

    protected void Clear()
    {
        // Children are detached before Destroy, which Unity defers to the end of the frame. This
        // makes childCount drop at once, which lets the loop end.
        while (0 < _uiGrid.transform.childCount) {
            Transform child=_uiGrid.transform.GetChild(0);
            child.parent = null;
            GameObject.Destroy(child.gameObject);
        }
    }
}
