/*
 * Collects the BaseItem components under this object, keyed by Index, and tracks one armed item.
 * OnReadyItem arms an item, Use consumes it and DeactiveItem disarms it. Counts added through
 * AddItem are copied into the user's data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	protected BaseItem ActiveItem { get; set; }

	public Dictionary<int, BaseItem> ItemLIST { get; set; }

	void Awake()
	{
		InstanceAvatar.Add(this);

		UserInfoManager newUser = UserInfoManager.Create();
		ItemLIST = new Dictionary<int, BaseItem>();

		// Dictionary.Add throws if two children share the same Index.
		BaseItem[] TempItem = GetComponentsInChildren<BaseItem>();
		foreach (BaseItem TempTempData in TempItem)
		{
			TempTempData.Init();
			ItemLIST.Add(TempTempData.Index, TempTempData);
		}
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<ItemManager>();
	}

	public int GetItemCount(int index)
	{
		if (ItemLIST.ContainsKey(index))
		{
			return ItemLIST[index].Count;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// The index argument is not read; only the armed item is used. It stays armed if its Use
	/// returns false.
	/// </summary>
	public bool Use(int index)
	{
		if (ActiveItem == null)
		{
			return false;
		}
		else
		{
			var item = ActiveItem;
			if (item.Use())
			{
				ActiveItem = null;
				return true;
			}
			return false;
		}
	}

	public bool UseStartPowerUp(int itemID)
	{
		if (ItemLIST.ContainsKey(itemID))
		{
			// Start power-ups bypass the armed item and are used straight from the table.
			return ItemLIST[itemID].Use();
		}
		else
		{
			RenviliaLog.LogE("Invalid StartPowerUp : " + itemID);
			return false;
		}
	}

	public void Production(int index)
	{

	}

	public void OnReadyItem(int index)
	{
		// Cleared first, so an unknown index leaves nothing armed.
		ActiveItem = null;
		if (!ItemLIST.ContainsKey(index))
		{
			return;
		}

		ActiveItem = ItemLIST[index];
		ActiveItem.OnEnter();
	}

	public void AddItem(int index, int count)
	{
		// The indexer throws KeyNotFoundException for an unknown index, unlike the other lookups
		// here, which check ContainsKey.
		BaseItem tmpItem = ItemLIST[index];
		tmpItem.Count += count;
		Singleton<UserInfoManager>.Instance.MyUser.SetItem(index, tmpItem.Count);
	}

	public void DeactiveItem(int index)
	{
		if (ItemLIST.ContainsKey(index))
		{
			ItemLIST[index].OnLeave();
			if (ItemLIST[index] == ActiveItem)
				ActiveItem = null;
		}
	}
}
