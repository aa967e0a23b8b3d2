/*
 * Lobby tile for a single ore. Each frame it polls OreManager for the ore's research state and
 * level. It redraws the research visuals on a state change and counts down the remaining time
 * while research runs. When the time runs out it marks the ore COMPLETE itself. Its level label
 * changes only when the level changes.
 */
using UnityEngine;


public class UIOreCube : MonoBehaviour
{
    public eOreName _ore;

    public GameObject _goResearching;
    public GameObject _goResearchComplete;

    public UISprite _uiSpriteScientist;
    public UISprite _uiSpriteResearchIcon;

    public UILabel  _uiLabelRemainTime;
    public UILabel _uiCubeName;

    /// <summary>
    /// Starting at EXCEPTION and -1 makes the first Update redraw state and level, unless the ore
    /// itself reports EXCEPTION or level -1.
    /// </summary>
    protected eOreResearchState _state = eOreResearchState.EXCEPTION;
    protected int _cubeLevel = -1;

    void Update()
    {
        Ore ore = OreManager.Instance.GetOre(_ore);
        eOreResearchState state= ore._state;

        if (_state != state)
        {
            _state = state;
            OnOreState();
        }

        if(_state == eOreResearchState.RESEARCH)
        {
            _uiLabelRemainTime.text = SetTimer.GetRemainTimeString(ore._researchCompleteTime);
            if (0 >= SetTimer.GetRemainTime(ore._researchCompleteTime))
            {
                // The state is changed on the shared Ore object. The next frame sees that it
                // differs from _state and calls OnOreState.
                OreManager.Instance.GetOre(_ore).State = eOreResearchState.COMPLETE;
            }
        }

        if (_uiCubeName != null && _cubeLevel != ore._level)
        {
            _cubeLevel = ore._level;
            
            // Below Ore.MaxLevel the prefix is "LV." plus the level, so level 3 shows "LV.3 ". At
            // MaxLevel or above it shows "Max. ".
            string levelWord = (_cubeLevel < Ore.MaxLevel) ? "LV." + _cubeLevel.ToString() + " " : "Max. ";
            _uiCubeName.text = levelWord + SlXmlMgr.Instance.GetUIText(ore.StringID);
        }
    }

    public void OnOreState()
    {
        Ore ore = OreManager.Instance.GetOre(_ore);

        // States other than NONE, RESEARCH and COMPLETE leave the visuals as they were.
        switch (ore.State)
        {
            case eOreResearchState.NONE:
                _goResearching.SetActive(false);
                _goResearchComplete.SetActive(false);
                _uiSpriteScientist.enabled = false;
                _uiSpriteResearchIcon.gameObject.SetActive(false);
                break;
            case eOreResearchState.RESEARCH:
                _goResearching.SetActive(true);
                _goResearchComplete.SetActive(false);
                _uiSpriteScientist.enabled = true;
                // The scientist sprite always comes from the fixed row "1000000" of the
                // OreResearch XML, whichever ore this tile shows.
                _uiSpriteScientist.spriteName = Singleton<XmlManager>.Instance.GetXml("OreResearch").GetString("1000000", "ResearchingSprite");
                _uiSpriteResearchIcon.gameObject.SetActive(true);

                break;            
            case eOreResearchState.COMPLETE:
                _goResearching.SetActive(false);
                _goResearchComplete.SetActive(true);
                _uiSpriteScientist.enabled = true;
                _uiSpriteScientist.spriteName = Singleton<XmlManager>.Instance.GetXml("OreResearch").GetString("1000000", "ResearchCompleteSprite");
                _uiSpriteResearchIcon.gameObject.SetActive(false);

                break;
        }
        
    }

    public void SelectOre()
    {
        // This tile's own SelectOre method is passed to GetOreUI. If a window is returned, the
        // tile's ore is set on the window's selector before it opens.
        Window_Ore oreWindow = UIMgr.Instance.GetOreUI(SelectOre);

        if (oreWindow != null)
        {
            oreWindow._oreSelect.SelectOre = _ore;
            oreWindow._oreSelect.OnWindow();
        }
    }
}
