/*
 * Edits which block types a stage uses and the rate of each. Awake keys every toggle by its UIData
 * number and gives each a starting rate of 1. OnWindow loads the stage's parallel UsingBlocks and
 * UsingBlockRates arrays into toggles and sliders. Sliders write rates back through
 * OnSliderValueChange, and UpdateInfo stores the checked blocks with their rates into the stage
 * when enough are checked.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapTool_UsingBlockSetting : BasePopup
{
    public int              _minUsingBlockCount = 3;
    public UIToggle[]       _uiUsingBlocks;

    protected Dictionary<int, UIToggle> _dicUsingBlocks = new Dictionary<int, UIToggle>();
    protected Dictionary<int, int> _dicBlockRates = new Dictionary<int, int>();

    void Awake()
    {
        foreach (UIToggle uiToggle in _uiUsingBlocks)
        {
            int blockIndex = uiToggle.gameObject.GetComponent<UIData>()._num_data;
            _dicUsingBlocks.Add(blockIndex, uiToggle);
            _dicBlockRates.Add(blockIndex, 1);
        }
    }

    public override void OnWindow()
    {
        base.OnWindow();

        StageXmlData xmlStage = InstanceAvatar.Get<MapTool_Info>().GetStage();
        if (xmlStage == null)
            return;

        foreach (UIToggle uiToggle in _uiUsingBlocks)
            uiToggle.value = false;

        // The two stage arrays are read in parallel by position, and int.Parse throws on a
        // non-numeric entry. Rates are kept even for indexes that have no toggle.
        for (int i = 0; i < xmlStage.UsingBlocks.Length; i++)
        {
            int blockIndex = int.Parse(xmlStage.UsingBlocks[i]);
            int blockRate = int.Parse(xmlStage.UsingBlockRates[i]);
            if (_dicUsingBlocks.ContainsKey(blockIndex))
                _dicUsingBlocks[blockIndex].value = true;

            _dicBlockRates[blockIndex] = blockRate;
        }

        UISlider[] uiSliders = GetComponentsInChildren<UISlider>();
        foreach (UISlider uiSlider in uiSliders)
        {
            int blockIndex = uiSlider.GetComponent<UIData>()._num_data;
            // Maps rate r to slider value (r - 1) / (steps - 1), so with 5 steps rate 3 becomes
            // 0.5. OnSliderValueChange then re-derives the rate and sets its label.
            uiSlider.value = (float)(_dicBlockRates[blockIndex] - 1) / (float)(uiSlider.numberOfSteps - 1);
            OnSliderValueChange(uiSlider.gameObject);
        }
    }

    public override void OnClose()
    {
        InstanceAvatar.Get<MapTool_Info>().ShowBody();
        base.OnClose();
    }
	
	public void Save()
	{
		UpdateInfo();
	}
	
	public void UpdateInfo()
	{
        StageXmlData stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

        if (stage == null)
            return;
        
        int messageIndex = 16301;

        int _currUsingBlockCount = 0;
        foreach (UIToggle uiToggle in _uiUsingBlocks)
        {
            if (uiToggle.value)
                _currUsingBlockCount++;
        }

        // Below the minimum nothing is saved and the stage's current blocks are checked again, but
        // the message is shown either way.
        if (_currUsingBlockCount >= _minUsingBlockCount)
        {
            List<string> usingBlockIndex = new List<string>();
            List<string> usingBlockRates = new List<string>();

            foreach (UIToggle uiToggle in _uiUsingBlocks)
            {
                int blockIndex = uiToggle.gameObject.GetComponent<UIData>()._num_data;
                if (uiToggle.value)
                {
                    usingBlockIndex.Add(blockIndex.ToString());
                    usingBlockRates.Add(_dicBlockRates[blockIndex].ToString());
                }
            }
            
            stage.UsingBlocks = usingBlockIndex.ToArray();
            stage.UsingBlockRates = usingBlockRates.ToArray();
        }
        else
        {
            foreach (string blockIndexString in stage.UsingBlocks)
            {
                int blockIndex = int.Parse(blockIndexString);
                if (_dicUsingBlocks.ContainsKey(blockIndex))
                    _dicUsingBlocks[blockIndex].value = true;
            }
        }

        Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(messageIndex), string.Empty, string.Empty, "Alram");
	}

    public void OnSliderValueChange(GameObject go)
    {
        UISlider uiSlider = go.GetComponent<UISlider>();
        int blockIndex = go.GetComponent<UIData>()._num_data;
        // Inverse of the mapping in OnWindow, truncated: 0.5 on 5 steps gives 4 * 0.5 + 1 = 3, so
        // rates run from 1 to numberOfSteps.
        _dicBlockRates[blockIndex] = (int)((uiSlider.numberOfSteps - 1) * uiSlider.value) + 1;
        go.GetComponentInChildren<UILabel>().text = _dicBlockRates[blockIndex].ToString();
    }
}
