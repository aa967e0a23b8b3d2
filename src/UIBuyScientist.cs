/// <summary>
/// A popup that buys the next scientist for diamonds. The price key is built from the next count:
/// with 2 scientists, the price is read from "BuyScientist3". BuyScientist refuses once
/// MaxScientistCount is reached and opens the shop popup when diamonds are short; otherwise it
/// sends a request. The response adds scientists until the local count matches the server's,
/// deducts diamonds, closes, saves if enabled, and shows the get-scientist popup.
/// </summary>
public class UIBuyScientist : BasePopup
{
    public UILabel _uiLabelScientistCount;
    public UILabel _uiLabelNeedDiaCount;

    public override void OnWindow()
    {
        base.OnWindow();
        _uiLabelScientistCount.text = OreManager.Instance.ScientistCount.ToString();
        _uiLabelNeedDiaCount.text = Help.NumLabel(Singleton<StringData>.Instance.GetInt("BuyScientist" +(OreManager.Instance.ScientistCount + 1).ToString()));
    }

    //구매 버튼
    public void BuyScientist()
    {
        //보유한 과학자 수가 최대 이상 일 경우 경고창
        if (Singleton<StringData>.Instance.GetInt("MaxScientistCount") <= OreManager.Instance.ScientistCount)
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12027), "UIErrorSnd", string.Empty, "Alram");
            return;
        }
        // This is the same key as the label in OnWindow, so the check uses the price shown.
        int cashCount = Singleton<StringData>.Instance.GetInt("BuyScientist" + (OreManager.Instance.ScientistCount + 1).ToString());
        //보석이 모자랄 경우 상점창 팝업 표시
        if(cashCount > Singleton<UserInfoManager>.Instance.Cash)
        {
            Popup_GoShop minipop = UIMgr.Instance._minipop_diamond_less.GetComponent<Popup_GoShop>();
            minipop.SelectGoods = eShopGoods.Dia;
            minipop.callBack = new Static.function(MonoSingleton<WindowManager>.Instance.AllClose);
            minipop.OnWindow();
            return;
        }
        MCSendPacket.Instance.SendBuyScientist(RecvBuyScientist);
    }

    //과학자 구매 (서버에서 응답 후)
    protected void RecvBuyScientist(object o)
    {
        Recv_BuyScientist recvPacket = o as Recv_BuyScientist;
        // Adds scientists one at a time until the local count reaches the server count. Example:
        // local 2 and server 3 adds one; if the server count is not higher, none is added.
        for(int i = OreManager.Instance.ScientistCount; i < recvPacket.scientistCount; i++)
        {
            OreManager.Instance.AddScientist();
        }
        _uiLabelScientistCount.text = OreManager.Instance.ScientistCount.ToString();
        // The deduction uses the server's reported diamond amount.
        Singleton<UserInfoManager>.Instance.Cash -= recvPacket.diaCoin;
        this.OnClose();

		if (Singleton<GameInfo>.Instance.IsGameSave)
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal(string.Empty);
		
		// The get-scientist popup is loaded and attached under the popup parent after this popup
		// closes.
		UnityEngine.GameObject obj = Singleton<ResourceLoader>.Instance.GetAsset<UnityEngine.GameObject>("05. Prefabs/13. OreStudy/05. Ore study Get Scientist",true);
        Help.SetParent(obj.transform, UIMgr.Instance._popParent, Help.eSetAttachType.INIT);
        obj.GetComponent<BasePopup>().OnWindow();
    }
}
