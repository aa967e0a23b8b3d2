/*
 * A popup that buys one more ore inventory slot with diamonds. The cost comes from the StringData
 * key BuyInventorySlotCost. When diamonds are short, a go-to-shop popup opens instead of sending a
 * request. The response sets the slot count, deducts diamonds, refreshes the labels, closes the
 * popup and saves locally when saving is on.
 */
using UnityEngine;

public class UIBuyOreInventorySlot : BasePopup
{
    public UILabel _uiLabelCount;
    public UILabel _uiLabelCost;

    public override void OnWindow()
    {
        base.OnWindow();
        UpdateLabel();
    }

    //광물 인벤토리 구매 버튼
    public void BuyOreInventorySlot()
    {
        // The same key feeds the cost label in UpdateLabel, so the price checked matches the price
        // shown.
        int cashCount = Singleton<StringData>.Instance.GetInt("BuyInventorySlotCost");

        //다이아 부족시 상점 창 팝업
        if(Singleton<UserInfoManager>.Instance.Cash < cashCount)
        {
            Popup_GoShop minipop = UIMgr.Instance._minipop_diamond_less. GetComponent<Popup_GoShop>();
            minipop.SelectGoods = eShopGoods.Dia;
            minipop.callBack = new Static.function(MonoSingleton<WindowManager>.Instance.AllClose);
            minipop.OnWindow();
            return;
        }
        Packet_BuyOreInventorySlot sendPacket = new Packet_BuyOreInventorySlot();
        MCSendPacket.Instance.SendOreInventorySlot(RecvBuyOreInventorySlot);
    }

    //슬롯 구매 (서버에서 응답후)
    protected void RecvBuyOreInventorySlot(object o)
    {
        Recv_BuyOreInventorySlot recvPacket = o as Recv_BuyOreInventorySlot;
        // The slot count is taken as the server sends it, not incremented locally.
        Singleton<UserInfoManager>.Instance.OreInventorySlotCount = recvPacket.slotCount;
        // The deduction uses the diamond amount the server reports.
        Singleton<UserInfoManager>.Instance.Cash -= recvPacket.diaCount;
        UpdateLabel();
        this.OnClose();
		
		if (Singleton<GameInfo>.Instance.IsGameSave)
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal(string.Empty);
    }

    //슬롯 수 갱신
    protected void UpdateLabel()
    {
        _uiLabelCount.text = Help.NumLabel(Singleton<UserInfoManager>.Instance.OreInventorySlotCount);
        // The cost is shown as the raw StringData text, not through NumLabel.
        _uiLabelCost.text = Singleton<StringData>.Instance.GetData("BuyInventorySlotCost");
    }
}
