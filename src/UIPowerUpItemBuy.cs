/*
 * Stage-start panel for choosing power-up items. Init locks every item the stage does not allow
 * and clears all earlier selections. Clicking an item either toggles it into GameInfo's power-up
 * list or, when the player owns none outside MY stages, opens a buy popup. The buy popup calls
 * back into BuyPowerUpItem. That method checks the coin or diamond balance, sends the purchase,
 * and its reply updates the inventory, balances and the count label.
 */
using UnityEngine;

public class UIPowerUpItemBuy : MonoBehaviour {

	#region Var

	protected long _stageID;

    public GameObject _needBuyDia;
    public GameObject _needBuyCoin;

    /// <summary>
    /// Each entry is matched by _itemIndex, and the lookup methods below return the first match.
    /// </summary>
    public PowerUpItemObject[] _objPowerUpItemObjects = new PowerUpItemObject[0];
    #endregion

    [System.Serializable]
    public class PowerUpItemObject
    {
        public int _itemIndex;
        public UIToggle _uiToggle;
        public GameObject _goLock;
        public GameObject _goUnLock;
        public GameObject _goPrice;
        public GameObject _goCount;

        public UILabel _uiPrice;
        public UILabel _uiItemCount;

        public UISprite _uiCheck;
    }


	#region 초기화

    /// <summary>
    /// 스테이지 시작시엔 초기화 상태로 돌아옵니다.
    /// </summary>
    public void Init(long stageID, StageXmlData stageXmlData)
    {
        _stageID = stageID;

        // Every toggle and check is cleared. Items missing from the stage's UseOutGameItem list
        // are locked, and counts are refreshed. After this loop, UsePowerUp(0) is repeated until
        // it returns 0, to clear the stage's selected items.
        foreach (PowerUpItemObject item in _objPowerUpItemObjects)
        {
            item._uiCheck.enabled = false;
            item._uiToggle.value = false;
            ItemLock(item._itemIndex, (stageXmlData.UseOutGameItem.Contains(item._itemIndex) == false));
            SetItemState(item);
        }

        while( 0 != Singleton<GameInfo>.Instance.UsePowerUp(0 ));   // Stage 의 모든 아이템 리셋
    }


	#endregion

	#region ItemLock



	/// <summary>
	/// 해당 아이템의 이미지를 해제 하거나, Lock 상태로 만들어줍니다.
	/// </summary>
	public void ItemLock(int index, bool bLock)
    {
        foreach (PowerUpItemObject item in _objPowerUpItemObjects)
        {
            if (item._itemIndex == index)
            {
                if (bLock == true)
                {//잠금 이미지
                    item._goLock.SetActive(true);
                    item._goUnLock.SetActive(false);
                }
                else
                {//잠금 풀린 이미지
                    item._goLock.SetActive(false);
                    item._goUnLock.SetActive(true);
                    // Only unlocking refreshes the count label. A locked item keeps its last
                    // count.
                    SetItemState(item);
                }
            }
        }


    }

	#endregion

	#region == Event ==
	/// <summary>
	/// PowerUpItemObjects 클릭 이벤트.
	/// </summary>
	/// <param name="go"></param>
    public void SelectItem(GameObject go)
    {
        UIData data = go.GetComponent<UIData>();
        PowerUpItemObject item = GetItem(data._num_data);

        // A locked item cannot be selected, so its toggle is turned back off.
        if (item._goLock.activeSelf == true)
        {
            item._uiToggle.value = false;
            return;
        }
        int count = Singleton<UserInfoManager>.Instance.MyUser.GetItem(data._num_data);

        // In stages of type MY, an item with zero count can still be selected. Elsewhere, a count
        // of zero or less turns the toggle off and opens the buy popup.
        if (Singleton<GameInfo>.Instance.StageType != eStageType.MY && 0 >= count)
        {
            go.GetComponent<UIToggle>().value = false;
            Popup_BuyItem buy = (Popup_BuyItem)UIMgr.Instance._main_powerup_item_buy_pop;
            // After a purchase, the popup calls BuyPowerUpItem with the chosen item and count.
            buy.buyCallBack = BuyPowerUpItem;
            buy.Item = data._num_data;

            UIMgr.Instance.OnPowerUpItemBuy();
            return;
        }

        SetSelectItem(data._num_data);

    }
	#endregion


    public void SetSelectItem(int itemIndex)
    {

        foreach (PowerUpItemObject item in _objPowerUpItemObjects)
        {
            if (item._itemIndex == itemIndex)
            {
                // The check sprite follows the toggle that was just clicked. A checked item is
                // added to GameInfo's power-up list and an unchecked one is removed.
                item._uiCheck.enabled = item._uiToggle.value;

                if (item._uiCheck.enabled == true)
                {
                    Singleton<GameInfo>.Instance.AddUsePowerUp(item._itemIndex);
                }
                else
                {
                    Singleton<GameInfo>.Instance.UsePowerUp(item._itemIndex);
                }
                break;
            }

        }
    }



    /// <summary>
    /// 스테이지 아이템의 정보를 얻는 함수.
    /// </summary>
    public PowerUpItemObject GetItem(int itemIndex)
    {

        foreach (PowerUpItemObject item in _objPowerUpItemObjects)
        {
            if (item._itemIndex == itemIndex)
            {
                return item;
            }

        }


        // Returns null for an index not in the array. SetItemState accepts that null.
        return null;


    }

    /// <summary>
    /// 아이템의 라벨 텍스트를 설정하는 함수.
    /// </summary>
    /// <param name="item"></param>
    public void SetItemState(PowerUpItemObject item)
    {
        if (item == null)
        {
            return;
        }

        int count = Singleton<UserInfoManager>.Instance.MyUser.GetItem(item._itemIndex);

        item._uiItemCount.text = Help.NumLabel(count);
    }


    public void BuyPowerUpItem(int itemIndex, int count)
    {
        XmlBaseDoc itempXml = Singleton<XmlManager>.Instance.GetXml("Item");

        // The price is the item's Cost times the count, so a cost of 300 for 3 items gives 900.
        int totalPrice = itempXml.GetInt(itemIndex,"Cost") * count;
        string priceType = itempXml.GetString(itemIndex, "BuyType").ToLower();

        // A BuyType containing "dirt", in any letter case, is paid in Coin. Every other type is
        // paid in Cash.
        bool buyDirt = priceType.Contains("dirt");
        if (buyDirt)
        {
            if (Singleton<UserInfoManager>.Instance.Coin < totalPrice)
            {
                Popup_GoShop shop = _needBuyCoin.GetComponent<Popup_GoShop>();
                shop.SelectGoods = eShopGoods.Coin;
                // Failing either balance check opens the matching shop popup. PowerClose then runs
                // as its callback.
                shop.callBack = PowerClose;
                shop.OnWindow();

                return;
            }
        }
        else
        {
            if (Singleton<UserInfoManager>.Instance.Cash < totalPrice)
            {
                Popup_GoShop shop = _needBuyDia.GetComponent<Popup_GoShop>();
                shop.SelectGoods = eShopGoods.Dia;
                shop.callBack = PowerClose;
                shop.OnWindow();

                return;
            }
        }
        MCSendPacket.Instance.SendBuyStageItem(itemIndex, count, RecvBuyPowerUpItem);
    }

    protected void RecvBuyPowerUpItem(object o)
    {
        Recv_BuyStageItem result = o as Recv_BuyStageItem;
        // The purchased count is added to the stored inventory count.
        Singleton<UserInfoManager>.Instance.MyUser.SetItem(result.itemIndex, Singleton<UserInfoManager>.Instance.MyUser.GetItem(result.itemIndex) + result.count);
        Singleton<UserInfoManager>.Instance.Cash -= result.cash;

        //사운드 
        if (Singleton<UserInfoManager>.Instance.Coin != Singleton<UserInfoManager>.Instance.Coin - result.coin)
        {
            InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIItemBuy");
        }

        Singleton<UserInfoManager>.Instance.Coin -= result.coin;

        //save to local
        if (Singleton<GameInfo>.Instance.IsGameSave == true)
        {
            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
        }

        // Refreshes the label of the item that was bought, if it is in this panel.
        SetItemState(GetItem(result.itemIndex));
    }

    protected void PowerClose()
    {
        MonoSingleton<WindowManager>.Instance.AllClose();
        // Besides closing every window, this sets the next stage and the message that reopens the
        // stage-start screen in the main scene.
        Singleton<GameInfo>.Instance.NextStageID = _stageID;
        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenStageStart;
    }
}
