/*
 * Ore research popup. It shows an ore's level, costs and attribute bonuses, and sends research
 * requests. OnWindow looks up the Ore for SelectOre and fills name, sprite and cost. UpdateOre
 * then runs from OnWindow and every frame, but it redraws only when the ore's state differs from
 * _state. Three request methods each pair with a receive handler. StartResearch starts a coin-paid
 * research. ResearchInstanceComplete finishes it early with diamonds. GetResearchResult claims the
 * finished level. Each handler applies the server result to the shared Ore object and saves
 * locally when IsGameSave is set. The result handler opens a second UIOreSelect from a prefab to
 * show the completed study.
 */
using System;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;

public class UIOreSelect : BasePopup
{
    protected Ore _ore;

    public UISprite _uiSpriteOre;

    public UILabel _uiLabelOreName;
    public UILabel _uiLabelResearchCost;
    public UILabel _uiLabelInstanceCompleteCost;

    public GameObject[] _goBtnResearchs = new GameObject[0];
    public UILabel[] _uiLabelCurrAttributes = new UILabel[0];

    public UILabel[] _uiLabelUpgradedAttributes = new UILabel[0];

    /// <summary>
    /// _state mirrors the ore's last drawn state. EXCEPTION forces a redraw, and OnClose restores
    /// it so that reopening redraws.
    /// </summary>
    protected eOreResearchState _state = eOreResearchState.EXCEPTION;
    protected int _cubeLevel = -1;

    /// <summary>
    /// Last computed instant-complete cost in diamonds. ResearchInstanceComplete checks the balance
    /// against it and sends it to the server.
    /// </summary>
    protected int _instanceResearchQuitDia = -1;

    public eOreName SelectOre { get; set; }
    
    public override void OnWindow()
    {
        base.OnWindow();

        _ore = OreManager.Instance.GetOre(SelectOre);

        if (_uiLabelOreName != null)
        {
            _uiLabelOreName.text = SlXmlMgr.Instance.GetUIText(Singleton<XmlManager>.Instance.GetXml("OreResearch").GetInt(((int)SelectOre).ToString(), "StringID"));
            // Setting the level cache to -1 makes UpdateOre put the level prefix back on the plain
            // name written here.
            _cubeLevel = -1;
        }

        if (_uiSpriteOre != null)
        {
            _uiSpriteOre.spriteName = Singleton<XmlManager>.Instance.GetXml("OreResearch").GetString(((int)SelectOre).ToString(), "SpriteName");
        }

        ShowCost();
        UpdateOre();

        // A finished research is claimed automatically as soon as the popup opens.
        if (_ore.State == eOreResearchState.COMPLETE)
        {
            GetResearchResult();
        }
    }

    protected override void Update()
    {
        UpdateOre();
    }

    public override void OnClose()
    {
        _state = eOreResearchState.EXCEPTION;
        base.OnClose();
    }

    protected void UpdateOre()
    {
        // Most of the work is skipped until the ore's state changes. The costs and attribute
        // labels below are therefore refreshed only on state transitions.
        if (_state == _ore.State)
        {
            return;
        }

        _state = _ore.State;
        
        if(0 < _goBtnResearchs.Length)
        {
            // The row count of OreStudyLevel serves as the level cap. At or past it, every
            // research button is hidden. Otherwise only the button whose index equals the state's
            // integer value is shown.
            if (_ore._level >= Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetIDString().Length)
            {
                for (int i = 0; i < _goBtnResearchs.Length; i++)
                {
                    _goBtnResearchs[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < _goBtnResearchs.Length; i++)
                {
                    _goBtnResearchs[i].SetActive(i == (int)_state);
                }
            }
        }

        ShowCost();
        ShowInstanceCost();

        ShowCurrState();
        ShowUpgradeState(true);

        if (_uiLabelOreName != null && _cubeLevel != _ore._level)
        {
            _cubeLevel = _ore._level;

            string levelWord = (_cubeLevel < Ore.MaxLevel) ? "LV." + _cubeLevel.ToString() + " " : "Max. ";
            _uiLabelOreName.text = levelWord + SlXmlMgr.Instance.GetUIText(_ore.StringID);
        }
    }

    protected void ShowCost()
    {
        if (_uiLabelResearchCost != null)
        {
            _uiLabelResearchCost.text = Help.NumLabel(Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetInt(_ore._level.ToString(), "Price"));
        }
    }

    protected void ShowInstanceCost()
    {
        if (_uiLabelInstanceCompleteCost != null)
        {
            // Integer division by 60 and then by 10. A remaining value of 1500 gives 2, and
            // anything below 600 gives 0.
            int Min = SetTimer.GetRemainTime(_ore._researchCompleteTime) / 60 / 10;
            // With 2 blocks the cost is twice OreResearchInstanceMinuteCost. With 0 blocks it
            // falls back to the flat OreResearchInstanceMinCost.
            int cost = (Min >= 1) ? (Singleton<StringData>.Instance.GetInt("OreResearchInstanceMinuteCost") * Min) : Singleton<StringData>.Instance.GetInt("OreResearchInstanceMinCost");
            

            if (cost != _instanceResearchQuitDia)
            {
                _instanceResearchQuitDia = cost;
                _uiLabelInstanceCompleteCost.text = cost.ToString();
            }
        }
    }

    protected void ShowCurrState()
    {
        // Any non-empty array must hold at least four labels, because indexes 0 to 3 are written:
        // Score, Util3, Util4 and Strong for the current level.
        if(0 < _uiLabelCurrAttributes.Length)
        {
            XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("OreStudyLevel");
            _uiLabelCurrAttributes[0].text = string.Format("+ {0}", Help.NumLabel(xml.GetInt(_ore._level.ToString(), "Score")));
            _uiLabelCurrAttributes[1].text = string.Format("+ {0}%", xml.GetFloat(_ore._level.ToString(), "Util3"));
            _uiLabelCurrAttributes[2].text = string.Format("+ {0}%", xml.GetFloat(_ore._level.ToString(), "Util4"));
            _uiLabelCurrAttributes[3].text = string.Format("+ {0}%", xml.GetFloat(_ore._level.ToString(), "Strong"));
        }
    }

    protected void ShowUpgradeState(bool show)
    {
        if (0 < _uiLabelUpgradedAttributes.Length)
        {
            if (show)
            {
                XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("OreStudyLevel");
             
                int nextLevel = _ore._level + 1;

                // With 10 rows, level 9 shows the level-10 bonuses. At level 10, next level 11
                // exceeds the row count, so the labels are hidden instead.
                if (Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetIDString().Length >= nextLevel)
                {
                    _uiLabelUpgradedAttributes[0].text = string.Format("▲+ {0}", Help.NumLabel(xml.GetInt(nextLevel.ToString(), "Score")));
                    _uiLabelUpgradedAttributes[1].text = string.Format("▲+ {0}%", xml.GetFloat(nextLevel.ToString(), "Util3"));
                    _uiLabelUpgradedAttributes[2].text = string.Format("▲+ {0}%", xml.GetFloat(nextLevel.ToString(), "Util4"));
                    _uiLabelUpgradedAttributes[3].text = string.Format("▲+ {0}%", xml.GetFloat(nextLevel.ToString(), "Strong"));
                }
                else
                {
                    show = false;
                }
            }

            // One enabled flag covers every label, so the upgrade labels show or hide as a group.
            for (int i = 0; i < _uiLabelUpgradedAttributes.Length; i++)
            {
                _uiLabelUpgradedAttributes[i].enabled = show;
            }
        }
    }

    public void StartResearch()
    {
        // Research needs a free scientist: the scientist count must be above the number of ores
        // being researched.
        if (OreManager.Instance.ScientistCount <= OreManager.Instance.ResearchingCount)
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12030), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        // If coin is below this level's Price, the coin shop popup opens instead. Its callback
        // closes all windows.
        if (Singleton<UserInfoManager>.Instance.Coin < Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetInt(_ore._level.ToString(), "Price"))
        {
            Popup_GoShop shop = UIMgr.Instance._minipop_dirt_less.GetComponent<Popup_GoShop>();
            shop.SelectGoods = eShopGoods.Coin;
            shop.callBack = MonoSingleton<WindowManager>.Instance.AllClose;
            shop.OnWindow();

            return;
        }

        // The coin cost is sent as 0 here; the amount actually deducted comes back in the reply as
        // dirtCoin.
        MCSendPacket.Instance.SendOreResearch(_ore._oreName, 0, eOreResearchState.RESEARCH,RecvOreResearch);
        
    }

    protected void RecvOreResearch(object o)
    {
        Recv_OreResearch result = o as Recv_OreResearch;

        // A reply for a different ore is ignored.
        if (_ore._oreName == result.ore)
        {
            if (Singleton<AchievementManager>.Instance.AchievementCount(33001, 1, 0))
            {
                Singleton<AchievementManager>.Instance.AchieveUpload();
            }

            _ore.State = result.state;
            int finishTime = Singleton<XmlManager>.Instance.GetXml("OreStudyLevel").GetInt(_ore._level.ToString(), "Time");

            // The completion time is UTC now plus this level's "Time" in seconds, stored as ticks.
            // UIOreCube counts down against it.
            _ore._researchCompleteTime = DateTime.UtcNow.AddSeconds(finishTime).Ticks;
            // Records that this ore now occupies a scientist, which is counted against
            // ScientistCount in StartResearch.
            OreManager.Instance.SetResearchScientist(eOreName.NONE, _ore._oreName);

            //sound
            InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIItemBuy");

            Singleton<UserInfoManager>.Instance.Coin -= result.dirtCoin;

            //save to local
            if (Singleton<GameInfo>.Instance.IsGameSave != true)
            {
                // Local save happens only when GameInfo.IsGameSave is true.
                return;
            }

            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();


        }
    }

    public void ResearchInstanceComplete()
    {
        if (Singleton<UserInfoManager>.Instance.Cash < _instanceResearchQuitDia)
        {
            Popup_GoShop shop = UIMgr.Instance._minipop_diamond_less.GetComponent<Popup_GoShop>();
            shop.SelectGoods = eShopGoods.Dia;
            shop.callBack = MonoSingleton<WindowManager>.Instance.AllClose;
            shop.OnWindow();

            return;
        }

        // The cost computed by ShowInstanceCost is sent, and the diamonds actually deducted come
        // back as diaCoin.
        MCSendPacket.Instance.SendOreResearch(_ore._oreName, _instanceResearchQuitDia, eOreResearchState.COMPLETE,RecvInstanceComplete);
    }

    protected void RecvInstanceComplete(object o)
    {
        Recv_OreResearch result = o as Recv_OreResearch;

        if (_ore._oreName == result.ore)
        {
            //time warp start
            var TimeWarp = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/04. Time Warp direction");

            Help.SetParent(TimeWarp.transform, gameObject.transform, Help.eSetAttachType.INIT);

            UITimeWarp timeWarp = TimeWarp.GetComponent<UITimeWarp>();
            timeWarp.OnWindow();


            _ore.State = result.state;

            Singleton<UserInfoManager>.Instance.Cash -= result.diaCoin;

            //save to local
            if (Singleton<GameInfo>.Instance.IsGameSave != true)
            {
                return;
            }

            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();

        }
    }

    public void GetResearchResult()
    {
        // Requests the RESULT step. The reply sets the ore's new level.
        MCSendPacket.Instance.SendOreResearch(_ore._oreName, 0, eOreResearchState.RESULT,RecvResearchResult);
    }

    protected void RecvResearchResult(object o)
    {
        Recv_OreResearch result = o as Recv_OreResearch;

        // This handler does not compare result.ore with _ore, unlike the other two handlers.
        _ore.State = eOreResearchState.NONE;
        _ore._level = result.level;
        // Releases the scientist held by this ore, the reverse of the call in RecvOreResearch.
        OreManager.Instance.SetResearchScientist(_ore._oreName, eOreName.NONE);

        ShowUpgradeState(true);

        GameObject asset = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/13. OreStudy/07. Ore study complete");

        //Show Result
        Help.SetParent(asset.transform, UIMgr.Instance._popParent, Help.eSetAttachType.INIT);
        
        // The completion prefab carries its own UIOreSelect. It is given this ore and opened, so
        // it reads the level just updated above.
        UIOreSelect oreSelect = asset.GetComponent<UIOreSelect>();
        oreSelect.SelectOre = _ore._oreName;
        oreSelect.OnWindow();

        //save local
        if (Singleton<GameInfo>.Instance.IsGameSave != true)
        {
            return;
        }

        Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
    }
}
