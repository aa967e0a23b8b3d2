/*
 * Shows one adventurer as a shop entry, either as owned (guide text shown, price panels hidden) or
 * as buyable with a coin or diamond price read from the AdventurerList XML. Buy compares that
 * price with the user's balance and opens a go-to-shop popup when the user is short. Otherwise it
 * sends a buy request whose response reaches RecvBuyAdventurer, which hands the work to
 * ResultBuyAdventurer once the adventurer UI is available. ResultBuyAdventurer deducts the
 * server-reported cost, registers the new adventurer and shows the "get" popup. It then reloads
 * this entry, which now finds the adventurer and switches to the owned state.
 */
using UnityEngine;

public class UIBuyAdventurer : UIAdventurerBase
{
	public enum eState{ BUY_WAIT, BUY_COMPLETE, HAVE, } //모험가 상태
	
	public GameObject _goBuyCoinObject; //재화창(코인)
	public GameObject _goBuyDiaObject;  //재화창(보석)
	public GameObject _goBuyState; //하단 가이드창
    
    protected eState _state = eState.HAVE; //현재 상태
	public int _buyWaitMsgID = 15044;     // 구매전 msg
	public int _buyCompleteMsgID = 11026; // 구매후 msg
	public int _haveMsgID = 11025;        // 가지고 있는 경우 msg
    
	//모험가 정보를 로드합니다.
	public override void LoadAdventurer (int index)
	{
		// The lookups below read _id after the base load, keyed by the adventurer in
		// AdventurerManager.
		base.LoadAdventurer(index);
		Adventurer advent = AdventurerManager.Instance.GetAdventurer(_id);
		if(advent != null)
		{
			_goBuyCoinObject.SetActive(false);
			_goBuyDiaObject.SetActive(false);
			SetState(eState.HAVE); //소지중
		}
		else //모험가를 가지고 있지 않을 경우
		{
			SetState(eState.BUY_WAIT); //준비

			//모험가 구매시 필요한 재화를 표시합니다.
			int SellPriceCoin = Singleton<XmlManager>.Instance.GetXml("AdventurerList","").GetInt(_id.ToString(),"BuyCoin");
			// A nonzero BuyCoin makes this a coin purchase; otherwise the diamond price is shown.
			// Example: BuyCoin 0 and BuyCash 50 shows only the diamond panel with 50.
			if(SellPriceCoin != 0)
			{
				_goBuyCoinObject.SetActive(true);
				_goBuyDiaObject.SetActive(false);
				_goBuyCoinObject.GetComponentInChildren<UILabel>().text = Help.NumLabel(SellPriceCoin); //구매시 필요한 코인
			}
			else
			{
				int SellPriceCash = Singleton<XmlManager>.Instance.GetXml("AdventurerList","").GetInt(_id.ToString(),"BuyCash");
				_goBuyCoinObject.SetActive(false);
				_goBuyDiaObject.SetActive(true);
				_goBuyDiaObject.GetComponentInChildren<UILabel>().text = Help.NumLabel(SellPriceCash); //구매시 필요한 보석
			}
		}
        _uiSpriteAdventurer.color = Color.white;
	}

    //구매버튼
	public void Buy()
	{
		XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("AdventurerList","");
		// An ID of 0 means the AdventurerList has no usable row for this adventurer, so nothing is
		// checked or sent.
		if(xml.GetInt(_id.ToString(),"ID") == 0)
		{
			return;
		}

		int buyCoin = xml.GetInt(_id.ToString(),"BuyCoin");
		// Only one currency is checked, in the same order as LoadAdventurer. If both prices are 0,
		// the request is sent with no balance check.
		if(buyCoin != 0)
		{
			if(Singleton<UserInfoManager>.Instance.Coin < buyCoin)
			{
				Popup_GoShop minipop = UIMgr.Instance._minipop_dirt_less. GetComponent<Popup_GoShop>();
				minipop.SelectGoods = eShopGoods.Coin;
				// When the shop popup finishes, its callback closes every open window.
				minipop.callBack = new Static.function(MonoSingleton<WindowManager>.Instance.AllClose);
				minipop.OnWindow();
				return;
			}
		}
		else
		{
			int buyCash = xml.GetInt(_id.ToString(),"BuyCash");
			if(buyCash != 0 && Singleton<UserInfoManager>.Instance.Cash < buyCash)
			{
				Popup_GoShop minipop = UIMgr.Instance._minipop_diamond_less. GetComponent<Popup_GoShop>();
				minipop.SelectGoods = eShopGoods.Dia;
				minipop.callBack = new Static.function(MonoSingleton<WindowManager>.Instance.AllClose);
				minipop.OnWindow();
				return;
			}
        }

		// The server's answer arrives in RecvBuyAdventurer; no local state changes before then.
		MCSendPacket.Instance.SendBuyAdventurer(_id, RecvBuyAdventurer);
	}

    //한번 클릭시 모험가 정보를 표시합니다.
    public void ShowAdventurerInfo()
    {
        // This method is passed as the callback, and the adventurer is loaded only when the select
        // UI comes back now.
        UIAdventurerSelect ui = UIMgr.Instance.OnShowSelectAdventurer(ShowAdventurerInfo);
		if(ui != null)
		{
	        ui.LoadAdventurer(_id);
			// Clears any equip callback left on the shared select UI.
			ui.callBackEquip = null;
		}
    }

    //서버에서 구매 성공
	protected void RecvBuyAdventurer(object o)
	{
		// The as-cast yields null if the response object is of another type.
		Recv_BuyAdventurer recv = o as Recv_BuyAdventurer;
		// The delegate calls ResultBuyAdventurer for the callback path; when a UI is returned at
		// once, the result is processed directly.
		AdventurerUI ui = UIMgr.Instance.GetAdventurerUI(
			delegate()
			{
				ResultBuyAdventurer(recv);
			}
        );
		if(ui != null)
		{
			ResultBuyAdventurer(recv);
		}
	}

    //서버에서 구매 성공후 처리
	protected void ResultBuyAdventurer(Recv_BuyAdventurer recv)
	{
		// A null callback is passed because this runs only after the adventurer UI was obtained,
		// and the code below dereferences ui.
		AdventurerUI ui = UIMgr.Instance.GetAdventurerUI(null);
		//비용이 드는 구매
		if(recv.coin != 0)
		{
			// The buy sound plays only when coin was spent, so a diamond-only purchase is silent.
			InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIItemBuy",1.0f);
		}
		//유저의 돈을 구매한 만큼 뺀다.
		Singleton<UserInfoManager>.Instance.Coin -= recv.coin;
		Singleton<UserInfoManager>.Instance.Cash -= recv.dia;

		// The local copy holds only the ID the server returned.
		Adventurer get = new Adventurer();
		get.ID = recv.idAdventurer;
		AdventurerManager.Instance.AddAdventurer(get);
		SetState(eState.BUY_COMPLETE);
		ui._adventurerMain.SetExploreAdventurer();
		ui._adventurerMain.SetCollectionUpdate();
		// The popup prefab carries both a UIAdventurerBase and a UIAdventurerGet component. It is
		// attached under the popup parent before it is loaded and opened.
		GameObject obj = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/02. Get Adventure direction",true);
        Help.SetParent(obj.transform, UIMgr.Instance._popParent, Help.eSetAttachType.INIT);
		UIAdventurerBase adventurer = obj.GetComponent<UIAdventurerBase>();
		adventurer.LoadAdventurer(get.ID);
		UIAdventurerGet popup = obj.GetComponent<UIAdventurerGet>();
		popup.OnWindow();
		// After AddAdventurer, the reload finds the adventurer, so the entry switches to the owned
		// layout.
		LoadAdventurer(_id);

		if (Singleton<GameInfo>.Instance.IsGameSave)
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal(string.Empty);
    }

    //현재의 상태를 표시합니다.
	protected void SetState(eState state)
	{
        // The true argument also finds the label while _goBuyState is inactive, which is the case
        // after BUY_WAIT.
        UILabel buyString = _goBuyState.GetComponentInChildren<UILabel>(true);
		int msgID = 0;

		switch(state)
		{
		case eState.BUY_WAIT:
			// BUY_WAIT hides the guide and returns before the label text is set.
			_goBuyState.SetActive(false);
			return;
		case eState.BUY_COMPLETE:
			_goBuyState.SetActive(true);
			msgID = _haveMsgID;
			_goBuyCoinObject.SetActive(false);
			_goBuyDiaObject.SetActive(false);
			break;
		case eState.HAVE:
			_goBuyState.SetActive(true);
			msgID = _haveMsgID;
			_goBuyCoinObject.SetActive(false);
			_goBuyDiaObject.SetActive(false);
			break;
		}
		// Both BUY_COMPLETE and HAVE reach here with _haveMsgID.
		buyString.text = SlXmlMgr.Instance.GetUIText(msgID);
	}
}
