/*
 * Offers to buy one more user stage slot for dia: it shows the current slot count and the cost,
 * and refuses locally when the count already reaches MaxUserStageSlot. Otherwise it sends a
 * purchase request. On success, the reply handler stores the new slot count, deducts the
 * server-reported cost, runs the optional callBack, closes and saves when saving is enabled.
 */
using UnityEngine;

public class Popup_BuyStage : BasePopup
{
	public UILabel _uiLabelHaveStageSlotCount = null;
	public UILabel _uiLabelDiaCount = null;

	
	/// <summary>
	/// Optional hook run after a successful purchase, before the popup closes; null skips it.
	/// </summary>
	public Static.function callBack;

	public override void OnWindow()
	{
		base.OnWindow();

		this._uiLabelHaveStageSlotCount.text = Singleton<UserStageManager>.Instance.MaxUserStageCount.ToString();

		this._uiLabelDiaCount.text = Help.NumLabel(Singleton<StringData>.Instance.GetInt("BuyUserStageSlotCost"));
	}

	public void BuyMyStageCountExtend()
	{
		int maxUserStageSlot = Singleton<StringData>.Instance.GetInt("MaxUserStageSlot");
		// With a limit of 5 and 5 slots owned, the purchase is refused and the popup closes
		// without a request.
		if(maxUserStageSlot <= Singleton<UserStageManager>.Instance.MaxUserStageCount)
		{
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10575), "UIErrorSnd").ShowOKBtn(false);
			OnClose();
			return;
		}

		MCSendPacket.Instance.SendBuyUserStageSlot(this.RecvBuyMyStageCount);
	}

	protected void RecvBuyMyStageCount(object o)
	{
		Recv_BuyUserStageSlot recv = o as Recv_BuyUserStageSlot;
		if(recv.error != (int)eError.NONE)
		{
			eError errorCode = (eError)recv.error;

			switch(errorCode)
			{
				case eError.NeedMoreDia:
                    {
                        // A dia shortage opens the dia shop popup, whose callback closes all
                        // windows.
                        Popup_GoShop.Create(InstanceAvatar.Get<PopupPosition>().transform, eShopGoods.Dia, MonoSingleton<WindowManager>.Instance.AllClose);
                    }
					break;
				case eError.MaxUserStageSlot:
					{
						Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16235));
					}
					break;
				default:
					{
						// Unhandled error codes show their raw numeric value.
						Popup_MessageBox.Create("ERROR - " + recv.error.ToString(), "UIErrorSnd");
					}
					break;
			}
			return;
		}

		// local data save
		Singleton<UserStageManager>.Instance.MaxUserStageCount = recv.slotCount;
		
		Singleton<UserInfoManager>.Instance.Cash -= recv.cost;

		if(callBack != null)
			callBack();

		this.OnClose();

		// save data
		if(Singleton<GameInfo>.Instance.IsGameSave)
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();

	}
	

	
}
