/*
 * In-stage item bar. UseItem, when the current step allows items, opens the item-use window if the
 * item is owned and otherwise opens a buy popup. That popup is created once under PopupPosition
 * and then reused. Buying compares the user's coin or cash with the XML cost and sends a request;
 * the reply credits the item, subtracts the currency, may save locally, and closes and destroys
 * the popup.
 */
using UnityEngine;

public class UseItemInStageUI : MonoBehaviour
{
    [System.Serializable]
    public class ItemSlot
    {
        public GameObject _open;
        public UILabel _uiGetCount;
        public GameObject _lock;
        public UILabel _uiCoinCount;
    }

    protected enum eStageItemType
    {
        DiamondPick,
        InstanceLineBomb,
        BlackHole,
        ReDeploy,
        RandomBox,

        Max,
    }

    protected BasePopup _opendBuyItemPopup = null;

    /// <summary>
    /// The number passed to UseItem is a position in this array, not an item id; for example 2
    /// selects 1008.
    /// </summary>
    public int[] _itemIndexes = new int[] { 1006, 1007, 1008, 1009, 1010 };
    public GameObject _itemUse = null;
    public string _nextStepName = "NONE_BLOCK_CONTROLL";

    public void UseItem(UIData data)
    {
        // When the current step does not allow items, the tap is ignored.
        if (InstanceAvatar.Get<StageManager>().GetCurrStep._isItemUse == false)
            return;

        LoadUseItem(data._num_data);
    }

    protected void BuyItem(object fieldData)
    {

    }

    protected void LoadUseItem(int index)
    {
        int itemCount = InstanceAvatar.Get<ItemManager>().GetItemCount(_itemIndexes[index]);

        if (0 < itemCount)
        {
            _itemUse.SetActive(true);
            // Item and OnWindow are called by name on the use window through Help.SetMethodData,
            // so the item index is set before the window reads it; the bar then hides itself.
            Help.SetMethodData("set_Item", _itemUse.GetComponent<BaseWindow>(), new object[] { _itemIndexes[index] });
            Help.SetMethodData("OnWindow", _itemUse.GetComponent<BaseWindow>(), null);
            gameObject.SetActive(false);
        }
        else
        {
            LoadBuyPopup(index);
        }
    }

    protected void LoadBuyPopup(int index)
    {
        int item = _itemIndexes[index];

        // The popup is created and wired to BuyPowerUpItem only when no popup is stored; later
        // calls just change its item and open it again.
        if (null == _opendBuyItemPopup)
        {
            GameObject puGameObject = Singleton<ResourceLoader>.Instance.GetPrefab("05. Prefabs/08. Ingame/06. Buy Start Item");

            Help.SetParent(puGameObject.transform, InstanceAvatar.Get<PopupPosition>().transform, Help.eSetAttachType.RESTORE);

            Popup_BuyItem buyItem = puGameObject.GetComponent<Popup_BuyItem>();

            buyItem.buyCallBack = new Popup_BuyItem.BuyCallBack(BuyPowerUpItem);

            _opendBuyItemPopup = buyItem;

        }

        (_opendBuyItemPopup as Popup_BuyItem).Item = item;

        _opendBuyItemPopup.OnWindow();
    }

    public void BuyPowerUpItem(int itemIndex, int count)
    {
        XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty);
        // The cost is the unit cost times the count: for example 50 × 3 = 150, compared with Coin
        // when BuyType contains "dirt" and with Cash otherwise.
        int costCount = xml.GetInt(itemIndex, "Cost") * count;
        string buyType = xml.GetString(itemIndex, "BuyType").ToLower();
        bool isCoinBuy = buyType.Contains("dirt");

        if(isCoinBuy == true)
        {
            // If the user has too little, a message box is shown and the popup closed, and no
            // request is sent.
            if (Singleton<UserInfoManager>.Instance.Coin < costCount)
            {
                Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10540), "UIErrorSnd", string.Empty, "Alram");
                _opendBuyItemPopup.OnClose();
				return;
            }
        }
        else
        {
            if (Singleton<UserInfoManager>.Instance.Cash < costCount)
            {
                Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10530), "UIErrorSnd", string.Empty, "Alram");
                _opendBuyItemPopup.OnClose();
				return;
            }
        }

        // The reply is handled in RecvBuyPowerUpItem.
        MCSendPacket.Instance.SendBuyStageItem(itemIndex, count, new MCFakeServer.ResponseHandlerCallback(RecvBuyPowerUpItem));

    }

    protected void RecvBuyPowerUpItem(object o)
    {
        Recv_BuyStageItem recvData = o as Recv_BuyStageItem;

        UserInfoManager userInfoManager = Singleton<UserInfoManager>.Instance;

        eLog logItemBuyUsed = eLog.Item_Buy;

        ItemReceive.Receive(logItemBuyUsed, recvData.itemIndex, recvData.count);

        // The charged amounts are applied as negative Item_Use receipts, and the purchase sound
        // plays only when coin was spent.
        if (0 != recvData.cash)
        {
            ItemReceive.Receive(eLog.Item_Use, 1000002, -recvData.cash);
        }

        if (0 != recvData.coin)
        {
            ItemReceive.Receive(eLog.Item_Use, 1000001, -recvData.coin);
            InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIItemBuy", 1f);
        }

        // The user is saved locally only when GameInfo has saving turned on.
        if (true == Singleton<GameInfo>.Instance.IsGameSave)
        {
            userInfoManager.MyUser.SaveToLocal(string.Empty);
        }

        _opendBuyItemPopup.OnClose();

        Destroy(_opendBuyItemPopup.gameObject);
    }
}
