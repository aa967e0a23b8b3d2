/*
 * Applies a received item grant to the player's stores and logs the change, and separately tests
 * whether such a grant would exceed its cap. Receive resolves the item's category from the Item
 * XML and routes the count to the matching store: item counts, coin, cash, pickaxe, shovel, ore
 * slots or the free-pickaxe timer. It then logs before and after values, and any exception is
 * caught and logged instead of propagating. IsItemReceiveEnable returns 0 when the grant fits, or
 * a nonzero message code for the first cap that would be exceeded.
 */
using UnityEngine;

public class ItemReceive
{
	static public void Receive (eLog action, int itemID, int itemCount)
	{
		try
		{
			XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml ("Item");
			eGameItemType itemType = BaseItem.GetItemType (xml.GetString (itemID, "GameItemType"));
			
			int beforeCount = Singleton<UserInfoManager>.Instance.MyUser.GetItem (itemID);
			int afterCount = beforeCount + itemCount;
			
			// exception carries extra log text; isCompare false switches to the plain Log call
			// that includes it.
			string exception = "";
			bool isCompare = true;
			switch (itemType)
			{
			case eGameItemType.StageStartingItem :
			case eGameItemType.StageInUseItem :
				Singleton<UserInfoManager>.Instance.MyUser.SetItem(itemID, afterCount);
				break;
			case eGameItemType.DirtCoin :
				Singleton<UserInfoManager>.Instance.Coin += itemCount;
				break;
			case eGameItemType.DiaCoin :
				Singleton<UserInfoManager>.Instance.Cash += itemCount;
				break;
			case eGameItemType.PickAxe :
				switch ((eItemName)itemID)
				{
				case eItemName.ITEM_INFINITE_PICKAXE :
				case eItemName.ITEM_INFINITE_HALF_PICKAXE :
					// Timed pickaxe items extend the free-pickaxe timer by EffectValue on top of
					// the remaining time and persist the new target ticks. They log time values
					// rather than item counts.
					int rTime = FreePickaxeTimer.Instance.GetRemainTime();
					int pTime = rTime + (int)(Singleton<XmlManager>.Instance.GetXml ("Item").GetInt(itemID, "EffectValue"));
					FreePickaxeTimer.Instance.StartTime(pTime);
					Singleton<UserInfoManager>.Instance.MyUser.PrivateData.freePickaxeTime = FreePickaxeTimer.Instance.TargetDT.Ticks;
					
					beforeCount = rTime;
					afterCount = beforeCount + pTime;
					exception = ((eItemName)itemID).ToString ();
					isCompare = false;
					break;
				default :
					Singleton<UserInfoManager>.Instance.PickAxe += itemCount;
					break;
				}
				break;
			case eGameItemType.Shovel :
				Singleton<UserInfoManager>.Instance.Shovel += itemCount;
				break;
			case eGameItemType.Combine :
				OreManager.Instance.AddOreItem (itemID, itemCount);
				break;
			case eGameItemType.Adventurer :
				// Adventurer grants change no store here; only the item name is logged.
				exception = ((eItemName)itemID).ToString();
				break;
			default :
				Singleton<UserInfoManager>.Instance.MyUser.SetItem(itemID, afterCount);
				break;
			}
			
			if (true == isCompare)
			{
				MonoSingleton<RenviliaLog>.Instance.LogCompare (action.ToString(), 
				                                           itemID.ToString(), 
				                                           beforeCount.ToString(), 
				                                           afterCount.ToString());
			}
			else
			{
				MonoSingleton<RenviliaLog>.Instance.Log (action.ToString(), 
				                                    itemID.ToString(),
				                                    beforeCount.ToString(),
				                                    afterCount.ToString(),
				                                    exception);
			}
		}
		catch (System.Exception e)
		{
			RenviliaLog.LogE (e);
		}
	}
	static public int IsItemReceiveEnable (int itemID, int itemCount)
	{
		int afterValue = 0;
		int maxValue = int.MaxValue;
		int result = 0;
		switch ((eItemName)itemID)
		{
		case eItemName.ITEM_INFINITE_PICKAXE :
		case eItemName.ITEM_INFINITE_HALF_PICKAXE :
			maxValue = Singleton<XmlManager>.Instance.GetXml("Item").GetInt (itemID, "Max");
			int effectValue = (int)Singleton<XmlManager>.Instance.GetXml ("Item").GetInt(itemID, "EffectValue");
			int remainTIme = FreePickaxeTimer.Instance.GetRemainTime();
			// Counts the remaining time as whole EffectValue units rounded up, plus one for this
			// grant; e.g. 250 remaining with EffectValue 100 gives 2 + 1 + 1 = 4, which is refused
			// when Max is 3.
			int afterCount = remainTIme / effectValue + (remainTIme % effectValue > 0 ? 1 : 0) + 1;
			if (maxValue < afterCount)
			{
				result = 10575;
			}
			break;
		default :
			break;
		}

		// The category caps are checked only if the timer check passed; Etc and unrecognised
		// categories have no cap.
		if (0 == result)
		{
			switch (BaseItem.GetItemType (Singleton<XmlManager>.Instance.GetXml ("Item").GetString (itemID, "GameItemType")))
			{
			case eGameItemType.StageStartingItem :
			case eGameItemType.StageInUseItem :
				afterValue = Singleton<UserInfoManager>.Instance.MyUser.GetItem(itemID) + itemCount;
				maxValue = Singleton<StringData>.Instance.GetInt ("MaxGameItemCount");
				if(maxValue < afterValue)
				{
					result = 9001101;
				}
				break;
			case eGameItemType.DirtCoin :
				afterValue = Singleton<UserInfoManager>.Instance.Coin + itemCount;
				maxValue = Singleton<StringData>.Instance.GetInt ("MaxDirtCoin");
				if(maxValue < afterValue)
				{
					result = 9001102;
				}
				break;
			case eGameItemType.DiaCoin :
				afterValue = Singleton<UserInfoManager>.Instance.Cash + itemCount;
				maxValue = Singleton<StringData>.Instance.GetInt ("MaxDiaCoin");
				if(maxValue < afterValue)
				{
					result = 9001103;
				}
				break;
			case eGameItemType.PickAxe :
				afterValue = Singleton<UserInfoManager>.Instance.PickAxe + itemCount;
				// Pickaxe uses a cap computed by UserInfoManager rather than a StringData value.
				maxValue = Singleton<UserInfoManager>.Instance.OverPickAxe;
				if(maxValue < afterValue)
				{
					result = 9001104;
				}
				break;
			case eGameItemType.Shovel :
				afterValue = Singleton<UserInfoManager>.Instance.Shovel + itemCount;
				maxValue = Singleton<StringData>.Instance.GetInt ("BaseMaxShovel");
				if(maxValue < afterValue)
				{
					result = 9001105;
				}
				break;
			case eGameItemType.Combine :
				// Ore items pass only if OreManager reports free slots for this count.
				if(false == OreManager.Instance.hasEnableSlot (itemID, itemCount))
				{
					result = 9001106;
				}
				break;	
			case eGameItemType.Etc :
				break;
			default :
				break;
			}
		}

		return result;
	}
}
