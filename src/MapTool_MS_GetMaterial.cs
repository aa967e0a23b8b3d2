/*
 * Lets the map editor choose up to _maxBlockSelect block types as mission targets and set a
 * required count for each. Start wires every active count input so that clicking its parent button
 * adds or removes the block through SelectBlock, and submitting the input stores the typed count
 * through ChangeValue. A block is identified by the _num_data of the UIData under its input. Both
 * handlers change the shared _mission and then schedule UpdateInfo. UpdateInfo rewrites every
 * input and toggle from the mission and refreshes the label that shows the remaining slots.
 */
using UnityEngine;

public class MapTool_MS_GetMaterial : MapTool_BaseLocalMission
{
    public UILabel  _uiMaxBlockSelect;
    public UIInput[] _uiCounts;

    public int _maxBlockSelect = 3;

    void Start()
    {
        foreach(UIInput _uiCount in _uiCounts)
        {
            if (_uiCount.gameObject.activeInHierarchy == false)
                continue;

            UIData uiData = _uiCount.GetComponentInChildren<UIData>();
            UIButton uiParentButton = _uiCount.GetComponentInParent<UIButton>();

            EventDelegate newEvent = new EventDelegate(this, "SelectBlock");
            newEvent.parameters[0].obj = uiParentButton.gameObject;
            uiParentButton.onClick.Add(newEvent);

            // SelectBlock receives the button rather than the input, so the button gets its own
            // UIData carrying the same block index.
            uiParentButton.gameObject.AddComponent<UIData>()._num_data = uiData._num_data;

            // Typing no longer changes anything by itself; only a submit reaches ChangeValue.
            _uiCount.onChange.Clear();
            newEvent = new EventDelegate(this, "ChangeValue");
            newEvent.parameters[0].obj = _uiCount.gameObject;
            _uiCount.onSubmit.Add(newEvent);
        }
    }
    public void SelectBlock(GameObject obj)
    {
        UIToggle uiToggle = obj.GetComponent<UIToggle>();
        UIData uiData = obj.GetComponent<UIData>();
        int blockCount = _mission.GetMissionTargetCount(uiData._num_data);
        // A count of 0 means the block is not yet a target, so the click adds it with count 1;
        // otherwise the click removes it. With the limit at 3 and three blocks already chosen, a
        // fourth click shows the message box and unchecks the toggle.
        if (blockCount == 0)
        {
            if (_mission.TargetCount >= _maxBlockSelect)
            {
                string msg = string.Format("최대 {0}개까지 블럭을 선택할 수 있습니다", _maxBlockSelect);
                Popup_MessageBox.Create(msg, "UIErrorSnd", string.Empty, "Alram");
                uiToggle.value = false;
                return;
            }
            else
            {
                _mission.SetTargetCount(uiData._num_data, 1);
            }
        }
        else
        {
            _mission.Remove(uiData._num_data);
        }
        Invoke("UpdateInfo", 0.2f);
    }
    public void ChangeValue(GameObject obj)
    {
        // Here obj is the input itself, so the toggle is looked up among its parents and the block
        // index among its children.
        UIToggle uiToggle = obj.GetComponentInParent<UIToggle>();
        UIData uiData = obj.GetComponentInChildren<UIData>();
        int blockCount = _mission.GetMissionTargetCount(uiData._num_data);
        if (blockCount == 0 && _mission.TargetCount >= _maxBlockSelect)
        {
            string msg = string.Format("최대 {0}개까지 블럭을 선택할 수 있습니다", _maxBlockSelect);
            Popup_MessageBox.Create(msg, "UIErrorSnd", string.Empty, "Alram");
            uiToggle.value = false;
            Invoke("UpdateInfo", 0.2f);
            return;
        }

        UILabel uiCountLabel = obj.GetComponentInChildren<UILabel>();
        blockCount = Help.IntFromString(uiCountLabel.text);
        // A typed count of 0 or less leaves the stored count as it was, and the delayed UpdateInfo
        // then writes the stored value back into the input.
        if (0 < blockCount)
            _mission.SetTargetCount(uiData._num_data, blockCount);
        Invoke("UpdateInfo", 0.2f);
    }
    protected override void SetInfo()
    {
        if (_uiMaxBlockSelect != null)
            _uiMaxBlockSelect.text
                = string.Format(SlXmlMgr.Instance.GetUIText(16072), _maxBlockSelect - _mission.TargetCount);
    }
    protected override void UpdateInfo()
    {
        if (_mission != null)
        {
            foreach (UIInput uiCount in _uiCounts)
            {
                if (uiCount.gameObject.activeInHierarchy == false)
                    continue;

                UIData uiData = uiCount.gameObject.GetComponentInChildren<UIData>();
                int blockCount = _mission.GetMissionTargetCount(uiData._num_data);
                uiCount.value = Help.NumLabel(blockCount);
                uiCount.GetComponentInParent<UIToggle>().value = (0 != blockCount);
            }
        }
        SetInfo();
    }
}
