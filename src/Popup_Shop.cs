/*
 * Three-tab shop for pickaxes, diamonds and coins. A tab is chosen by setting _nextGoods; Update
 * applies it when it differs from the current tab. OnWindow reads the tab reserved in GameInfo and
 * then resets the reservation to Pickaxe, so a reservation is used once. Video ads grant small
 * amounts of currency, and purchases go through ItemBuyManager, whose callback shows the
 * configured message and saves.
 */
using UnityEngine;

public class Popup_Shop : BasePopup
{
	/// <summary>
	/// Starts as None so the first Update after OnWindow always calls ShowGoods.
	/// </summary>
	protected eShopGoods _currGoods = eShopGoods.None;
	protected eShopGoods _nextGoods;

	protected int _buyItemIndex;

    
	/// <summary>
	/// Both arrays are indexed by the eShopGoods value; ShowGoods walks the first three objects.
	/// </summary>
	public GameObject[] _goShopGoods = new GameObject[0];
	public UIToggle[] _uiToggleGoods = new UIToggle[0];


	public void ShowGoodsPickaxe()
	{
		ShowGoods(eShopGoods.Pickaxe);
	}
	public void ShowGoodsCash()
	{
		ShowGoods(eShopGoods.Dia);
	}
	public void ShowGoodsCoin()
	{
		ShowGoods(eShopGoods.Coin);
	}

	protected override void Update()
	{
		if(_currGoods != _nextGoods)
		{
			ShowGoods(_nextGoods);
		}
	}

	public override void OnWindow()
	{
		base.OnWindow();
		InstanceAvatar.Get<RenviliaDof>().OnDof();
		MonoSingleton<WindowManager>.Instance.OnBanner();
		_nextGoods = Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex;

		// 화면구현 초기화 이유로 임시로 바꿔줌.
		Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Pickaxe;
	}

	public override void OnClose()
	{
		MonoSingleton<WindowManager>.Instance.OffBanner();

		InstanceAvatar.Get<RenviliaDof>().OffDof();
		base.OnClose ();
	}

	public void ShowAdsForPickaxe()
	{
		AdsMgr.Inst.ShowVideo(OnAdsForPickaxesComplete);
	}
	protected void OnAdsForPickaxesComplete(bool isComplete)
	{
		// Only a fully watched video grants the reward.
		if (isComplete)
		{
			Singleton<UserInfoManager>.Instance.PickAxe += 1;
		}
	}

	public void ShowAdsForCoin()
	{
		AdsMgr.Inst.ShowVideo(OnAdsForCoinComplete);
	}
	protected void OnAdsForCoinComplete(bool isComplete)
	{
		if (isComplete)
		{
			Singleton<UserInfoManager>.Instance.Coin += 500;
		}
	}

	public void ShowAdsForCash()
	{
		AdsMgr.Inst.ShowVideo(OnAdsForForCashComplete);
	}
	protected void OnAdsForForCashComplete(bool isComplete)
	{
		if (isComplete)
		{
			Singleton<UserInfoManager>.Instance.Cash+=1;
		}
	}
	public void BuyGoods(int index)
	{
		ItemBuyManager.Instance.BuyItem(index, RecvBuyShopGoods);
	}

	protected void RecvBuyShopGoods(object o)
	{
		XmlBaseDoc data = Singleton<XmlManager>.Instance.GetXml("ShopGoods");

		// The callback value is the ShopGoods XML row that was bought.
		int buyIndex = (int)o;
		int itemIndex = data.GetInt(buyIndex,"ItemID");
		int itemCount = data.GetInt(buyIndex,"Count");

		int msgID = Singleton<XmlManager>.Instance.GetXml("ShopGoods").GetInt(buyIndex,"MsgID");
		// MsgID 0 means no message. A positive Count fills {0} with Help.NumLabel of the count,
		// for example Help.NumLabel(1500).
		if(0 != msgID)
		{
			string text = SlXmlMgr.Instance.GetUIText(msgID);
			if(0 < itemCount)
			{
				text = string.Format(text , Help.NumLabel(itemCount));
			}

			Popup_MessageBox.Create(text);
		}

		if(Singleton<GameInfo>.Instance.IsGameSave)
		{
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
		}
	}

	#region Shop Goods UI

	protected void ShowGoods(eShopGoods goods)
	{
		_currGoods = _nextGoods = goods;
		// Enum value picks both the toggle and the visible object, so exactly one of the first
		// three objects stays active.
		_uiToggleGoods[(int)goods].value = true;
		
		for(int i = 0; i < 3; i++)
		{
			_goShopGoods[i].SetActive(i == (int)goods );
		}

		// 화면구현 초기화 이유로 임시로 바꿔줌.
		Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Pickaxe;
	}
	#endregion

}
