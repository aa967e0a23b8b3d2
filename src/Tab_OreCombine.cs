/*
 * Ore combining tab: it lists the player's ores as slots, lets the player pick a main and a sub
 * ore, previews the result, and asks the server to combine them. An instance id of 0 means an
 * empty slot, and each change of selection refreshes the preview. StartCombine checks coins,
 * selection, recipe and owned counts before sending. RecvCombine applies the reply, records the
 * recipe as discovered, delivers or mails the result and rebuilds the slots. The capacity label is
 * polled every frame but rewritten only when counts change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/*###### ScriptGenerator Write TopCode Start ######*/
/*###### ScriptGenerator Write TopCode End ######*/

public class Tab_OreCombine : TabWindow
{
    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    /// <summary>
    /// 메인 광물
    /// </summary>
    protected long _mainOreInstanceID = 0;
    /// <summary>
    /// 보조 광물
    /// </summary>
    protected long _subOreInstaceID = 0;
    
    public UISprite _uiSpriteMainOre = null;

    public UISprite _uiSpriteSubOre = null;

    public UISprite _uiSpriteResult = null;

    public UILabel _uiLabelCombineCost = null;

    public UILabel _uiLabelSlotCount = null;

    public UILabel _uiLabelGetedCount = null;

    public GameObject _goOreSlot = null;

    public UIPanel _uiPanel = null;

    public UIGrid _uiGrid = null;

    /// <summary>
    /// Purchase window for more inventory slots, opened by BuyInventorySlot while capacity is below
    /// the maximum.
    /// </summary>
    public UIBuyOreInventorySlot _popBuyOreInventorySlot = null;

    /*###### ScriptGenerator Write VariableForEditor End ######*/

    // 광물 조합 슬롯이 없을경우
    public string _noneMarkedCombine = "ore_beaker3";

    // 광물을 선택을 않한 상태거나, 광물 조합이 불가능한 상태
    public string _disableCombine = "ore_beaker4";

    // 광물 슬롯 갯수 표시 서식
    public string _strFormatSlotCount = "{0:00} / {1:00}";

    /// <summary>
    /// Capacity last written to the slot label; -1 means nothing has been written yet.
    /// </summary>
    protected int OreInventorySlotCount
    {
        get;
        set;
    }

    /// <summary>
    /// Used-slot count last written to the label, compared the same way.
    /// </summary>
    protected int OreInventorySlotUseCount
    {
        set;
        get;
    }

    private void Awake()
    {
        // Both start at -1 so the first UpdateOreInventorySlotCount writes the label, unless the
        // managers themselves report -1.
        OreInventorySlotCount = -1;
        OreInventorySlotUseCount = -1;
    }

    // Use this for initialization
    void Start ()
    {
        // The cost label is filled once here; a later change to OreCombineCost shows only after
        // the next Start.
        _uiLabelCombineCost.text = Help.NumLabel(Singleton<StringData>.Instance.GetInt("OreCombineCost"));

    }

    public override void OnWindow()
    {
        base.OnWindow();
        // The manager is reset before the slots are built. The two Remove calls then clear any old
        // selection and show the empty preview.
        OreManager.Instance.Reset();

        CreateOreSlot();
        RemoveMainOre();
        RemoveSubOre();

        UpdateOreInventorySlotCount();
    }

    public override void OnClose()
    {
        // Closing a tab that is already inactive does nothing.
        if (!gameObject.activeSelf) return;

        _mainOreInstanceID = 0;
        _subOreInstaceID = 0;

        // Resetting the cached capacity makes the next refresh rewrite the label.
        OreInventorySlotCount = -1;

        Clear();
        base.OnClose();
    }
    
    protected override void Update()
    {
        UpdateOreInventorySlotCount();
    }

    /// <summary>
    /// 유저가 획득한 광물 슬롯을 생성.
    /// </summary>
    protected void CreateOreSlot()
    {
        // Old slots are removed first so repeated calls do not stack duplicates.
        Clear();

        // 최대한 겹치지 않기 위해 지금시간 hashid로
        long hashid = Help.HashID;
        OreItem[] oreArray = OreManager.Instance.GetOreItems();

        foreach( OreItem item in oreArray)
        {
            GameObject newOreSlot = (GameObject)Instantiate(_goOreSlot);
            // 오브젝트 id 설정.
            newOreSlot.name = (hashid + _uiGrid.transform.childCount).ToString();
            Help.SetParent(newOreSlot.transform, _uiGrid.transform, Help.eSetAttachType.INIT);

            UIOreInventorySlot uiOreInventorySlot = newOreSlot.GetComponent<UIOreInventorySlot>();
            // Each slot is bound to its ore item's id.
            uiOreInventorySlot.Set(item.id);
        }

        // Lays out all new children in one pass after they are added.
        _uiGrid.Reposition();

    }

    protected void Clear()
    {
        Help.RemoveAllChild( _uiGrid.transform );
        Help.ResetPanel( _uiPanel, null);
    }

    public void BuyInventorySlot()
    {
        // Once the user's capacity reaches MaxInventorySlotCount, text 12516 is shown instead of
        // the purchase window.
        if (Singleton<UserInfoManager>.Instance.OreInventorySlotCount >= Singleton<StringData>.Instance.GetInt("MaxInventorySlotCount"))
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12516), "UIErrorSnd", string.Empty,"Alram");
            return;
        }
       
        _popBuyOreInventorySlot.OnWindow();
    }

    public void StartCombine()
    {
        // 조합에 필요한 코인보다 현재 소유 코인이 적을 경우 radial-down반응으로 경고 팝업없이 바로 상점 창 띄움.
        int CombineCost = Singleton<StringData>.Instance.GetInt("OreCombineCost");
        // Checked first, so a player short of coins gets the shop prompt even with no ores
        // selected.
        if (Singleton<UserInfoManager>.Instance.Coin < CombineCost)
        {
            // 재화 부족 팝업 출력
            Popup_GoShop popup = UIMgr.Instance._minipop_dirt_less.GetComponent<Popup_GoShop>();
            popup.SelectGoods = eShopGoods.Coin;
            // Popup_GoShop runs this callback once, only when the player chooses to go to the
            // shop, so all windows close before the shop opens.
            popup.callBack = MonoSingleton<WindowManager>.Instance.AllClose;
            popup.OnWindow();
            return;
        }

        OreItem mainOre = OreManager.Instance.GetOreItem(_mainOreInstanceID);
        OreItem subOre = OreManager.Instance.GetOreItem(_subOreInstaceID);
        // If either lookup comes back null, the combine stops with text 12509.
        if (mainOre == null || subOre == null)
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12509), "UIErrorSnd",string.Empty,"Alram"); // 조합할 모루을 둘다 선택 해주세요
            return;
        }

        // The recipe table is checked in both orders, so main and sub can be picked either way
        // round; the non-zero value found is sent to the server.
        int enableCombine = OreManager.Instance.GetEnableCombine(mainOre.oreID, subOre.oreID);
        if (enableCombine == 0)
        {
            enableCombine = OreManager.Instance.GetEnableCombine(subOre.oreID, mainOre.oreID);
            if (enableCombine == 0)
            {
                Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12510), "UIErrorSnd",string.Empty, "Alram"); // "조합 불가능한 광물입니다. 조심해 주세요
                return;
            }
        }

        // 광물의 실 아이템 개수 체크
        if (hasOreCount(new int[]{mainOre.oreID, subOre.oreID}))
        {
            //  결과 광물, 획득 광물개수, 소모 재화 정보를 메인서버에서 반환.
            MCSendPacket.Instance.SendOreCombine(_mainOreInstanceID, _subOreInstaceID, enableCombine,
                new MCFakeServer.ResponseHandlerCallback(RecvCombine));
        }
        else
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12524), string.Empty, string.Empty, "Alram");
        }
    }

    // 광물이 중복되어서 선택되었을경우를 판단 해서 체크
    protected bool hasOreCount( int[] oreIndexes )
    {
        Dictionary<int, int> useOreDic = new Dictionary<int, int>();
        foreach (int index in oreIndexes)
        {
            if( !useOreDic.ContainsKey( index ) )
            {
                useOreDic.Add(index, 0);
            }
            useOreDic[index]++;
        }

        foreach( int key in useOreDic.Keys )
        {
            // 소유 광물 개수보다 사용하는 광물의 개수가 큰경우 가능하지 않아요!
            if( useOreDic[key] > Singleton<UserInfoManager>.Instance.MyUser.GetItem( key ))
            {
                return false;
            }
        }
        return true;

    }

    /// <summary>
    /// Server reply handler; it expects a Recv_OreCombine and applies the whole result locally.
    /// </summary>
    protected void RecvCombine( object o )
    {
        Recv_OreCombine recv = o as Recv_OreCombine;
        // The purchase sound plays only when coins were actually charged.
        if( recv.dirtCoin != 0 )
        {
            InstanceAvatar.Get<SoundManager>().PlayEffectSound( "UIItemBuy" );
        }
        // 코인 차감
        Singleton<UserInfoManager>.Instance.Coin -= recv.dirtCoin;

        // 탐험가 신청 완성 체크
        if (Singleton<AchievementManager>.Instance.AchievementCount(34001))
            Singleton<AchievementManager>.Instance.AchieveUpload();


        // 조합 된 광물
        OreItem mainItem = OreManager.Instance.GetOreItem( recv.mainOre );
        OreItem subItem = OreManager.Instance.GetOreItem( recv.subOre );
        // The recipe is recorded in whichever order the recipe table accepts, so PreviewResult can
        // find it later; if neither order matches, nothing is recorded.
        int isReverseCombine = OreManager.Instance.GetEnableCombine( mainItem.oreID, subItem.oreID );
        if( isReverseCombine == 0 )
        {
            // 거꾸로 선택한 경우.
            isReverseCombine = OreManager.Instance.GetEnableCombine( subItem.oreID, mainItem.oreID );
            if( isReverseCombine != 0 )
            {
                // 새로추가
                OreManager.Instance.AddMarkedCombine(subItem.oreID, mainItem.oreID, recv.result);
            }
        }
        else
        {
            OreManager.Instance.AddMarkedCombine(mainItem.oreID, subItem.oreID, recv.result);
        }

        // 광물 슬롯 정보 변경 ( 주의! 슬롯 카운트 0 -> 광물을 되돌림 )
        OreManager.Instance.SetCountOreItem( recv.mainOre, recv.mainOreCount );
        // Both ore items were read above, before their counts are overwritten here with the
        // server's values.
        OreManager.Instance.SetCountOreItem( recv.subOre, recv.subOreCount );

        // Both selections are emptied after every combine, so the player picks again.
        RemoveMainOre();
        RemoveSubOre();

        // 획득 광물
        if (ItemReceive.IsItemReceiveEnable(recv.result, recv.resultCount) == 0)
        {
            // 아이템 받기처리.
            ItemReceive.Receive(eLog.Item_Combine, recv.result, recv.resultCount);
        }
        else
        {
            // 보상 받기 가능한 최대치 이상 넘어서 우편함으로 보냄.
            User user = Singleton<UserInfoManager>.Instance.MyUser;
            // The mail is addressed from and to the player's own id and carries a fresh hash id
            // string and UI text 10114.
            Mail mail = Mail.CreateMail(user.UserID, user.NickName, user.UserID, eMailType.ITEM, Help.HashID.ToString(), recv.result, recv.resultCount, SlXmlMgr.Instance.GetUIText(10114), Mail.ExpiredTime(), Static._createMailIdenty);
            MCSendPacket.Instance.SendCreateMail(mail, null);
        }


        // 광물 다시 로드.
        OreManager.Instance.Reset();
        // Rebuilding reloads the slot list with the new counts.
        CreateOreSlot();

        // 결과물 미리보기 아니고 실제 결과물
        SetResultSprite(true, "action_orecombine_result", Singleton<XmlManager>.Instance.GetXml("Item", string.Empty).GetString(recv.result, "SpriteName"));

        // 출력 갯수
        _uiLabelGetedCount.text = Help.NumLabel(recv.resultCount);

        // Saves locally only when saving is turned on in GameInfo.
        if (Singleton<GameInfo>.Instance.IsGameSave)
            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();

    }

    /// <summary>
    /// Fills the main slot while it is empty, otherwise replaces the sub slot. Picking the instance
    /// already in the other slot is ignored when fewer than two of that ore are owned; with sub set
    /// to 42 and one owned, clicking 42 does nothing.
    /// </summary>
    public void SelectOre(GameObject go)
    {
        // The clicked slot carries its instance id as text in UIData; text that is not a number
        // throws here.
        long ore_id = Int64.Parse(go.GetComponent<UIData>()._str_data);
        if (_mainOreInstanceID == 0)
        {
            if (_subOreInstaceID != 0 && _subOreInstaceID == ore_id)
            {
                OreItem item = OreManager.Instance.GetOreItem(_subOreInstaceID);
                // 하나만 남았을 경우.
                if (2 > Singleton<UserInfoManager>.Instance.MyUser.GetItem(item.oreID))
                {
                    return;
                }
            }

            _mainOreInstanceID = ore_id;
            SetOre(_uiSpriteMainOre, _mainOreInstanceID);
        }
        else
        {
            if (_mainOreInstanceID != 0 && _mainOreInstanceID == ore_id)
            {
                OreItem item = OreManager.Instance.GetOreItem(_mainOreInstanceID);
                int ownOreCount = Singleton<UserInfoManager>.Instance.MyUser.GetItem(item.oreID);
                if (2 > ownOreCount )
                {
                    return;
                }
            }

            _subOreInstaceID = ore_id;
            SetOre(_uiSpriteSubOre, _subOreInstaceID);
        }

        PreviewResult();
    }

    protected void SetOre(UISprite uiSprite, long oreID)
    {
        // Zero means empty and hides the sprite; otherwise the icon comes from the Item table row
        // for the ore's type.
        if (oreID != 0)
        {
            OreItem item = OreManager.Instance.GetOreItem(oreID);
            uiSprite.enabled = true;
            // 이미지 교체.
            uiSprite.spriteName = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty).GetString(item.oreID, "SpriteName");
        }
        else
        {
            uiSprite.enabled = false;
        }

    }

    /// <summary>
    /// Clears the main selection and refreshes the preview; also called from OnWindow and after a
    /// combine.
    /// </summary>
    public void RemoveMainOre()
    {
        _mainOreInstanceID = 0;
        SetOre(_uiSpriteMainOre, _mainOreInstanceID);

        PreviewResult();
    }

    public void RemoveSubOre()
    {
        _subOreInstaceID = 0;
        SetOre(_uiSpriteSubOre, _subOreInstaceID);

        PreviewResult();
    }


    protected void UpdateOreInventorySlotCount()
    {
        int userOreslot = Singleton<UserInfoManager>.Instance.OreInventorySlotCount;
        int useOreslot = OreManager.Instance.OreInventorySlotCount;
        // Skips the label write when neither count has changed since the last frame.
        if (OreInventorySlotCount == userOreslot && OreInventorySlotUseCount == useOreslot)
        {
            return;
        }

        OreInventorySlotCount = userOreslot;
        OreInventorySlotUseCount = useOreslot;
        // Padded to two digits, e.g. 3 used of 12 gives "03 / 12".
        _uiLabelSlotCount.text = string.Format(_strFormatSlotCount, OreInventorySlotUseCount, OreInventorySlotCount);
    }

    // 결과물 미리 보여주기.
    protected void PreviewResult()
    {
        // The preview has four states: a slot is empty; no recipe exists in either order; the
        // recipe is not yet discovered; or it is discovered and shows its result icon.
        OreItem mainItem = OreManager.Instance.GetOreItem( _mainOreInstanceID );
        if( mainItem == null )
        {
            // 메인 광물 미 선택.
            SetResultSprite(true, "none_orecombine_result", string.Empty );
            return;
        }
        OreItem subItem = OreManager.Instance.GetOreItem( _subOreInstaceID );
        if( subItem == null )
        {
            // 보조 광물 미 선택.
            SetResultSprite(true, "none_orecombine_result", string.Empty);
            return;
        }

        int enableCombine = OreManager.Instance.GetEnableCombine( mainItem.oreID, subItem.oreID );
        if( enableCombine == 0 )
        {
            // 거꾸로 선택한 경우.
            enableCombine = OreManager.Instance.GetEnableCombine( subItem.oreID, mainItem.oreID );
            if (enableCombine == 0)
            {
                SetResultSprite(true, "idle_orecombine_result", _disableCombine );
                return;
            }
        }

        // The discovered-recipe lookup replaces the recipe value, and its non-zero result is used
        // as the Item row for the icon.
        enableCombine = OreManager.Instance.GetMarkedCombine( mainItem.oreID, subItem.oreID );
        if( enableCombine == 0 )
        {
            enableCombine = OreManager.Instance.GetMarkedCombine(subItem.oreID, mainItem.oreID);
            if (enableCombine == 0)
            {
                // 아직 조합되지 않음.
                SetResultSprite(true, "idle_orecombine_result", _noneMarkedCombine);
                return;

            }
        }

        SetResultSprite(true, "idle_orecombine_result", Singleton<XmlManager>.Instance.GetXml("Item", string.Empty).GetString(enableCombine, "SpriteName"));

    }

    protected void SetResultSprite( bool enable, string aniName, string spriteName )
    {
        // Every caller in this tab passes true, so the sprite stays visible.
        _uiSpriteResult.enabled = enable;
        // 베어재생에서 새로 재생.
        _uiSpriteResult.GetComponent<Animation>().Play( aniName );
        if (enable)
        {
            // The sprite name is set after the animation starts, and only when enabled.
            _uiSpriteResult.spriteName = spriteName;
        }
    }

    /*###### ScriptGenerator Write Source Start ######*/
    /*###### ScriptGenerator Write Source End ######*/
}
