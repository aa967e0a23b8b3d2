using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's ores and their research (one Ore per OreResearch row), the scientists (each on one
/// ore or free), the ore inventory (one slot per ore item kind the player holds; counts are the
/// player's items) and the combine recipes found. Recipes come from the OreCombine table
/// (MainOre + SubOre = Result). ToJson / FromJson give the state the player's save keeps.
/// </summary>
public class OreManager : Singleton<OreManager>
{
	[System.Serializable]
	public class SaveData
	{
		public List<Ore> ores = new List<Ore>();
		public List<eOreName> scientists = new List<eOreName>();
		// Found recipes as main, sub, result triples.
		public List<int> markedCombines = new List<int>();
	}

	protected Dictionary<eOreName, Ore> _oreLIST = new Dictionary<eOreName, Ore>();
	protected List<int> _oreIDs = new List<int>();
	protected List<eOreName> _completeOres = new List<eOreName>();
	// Each scientist's ore; NONE = free.
	protected List<eOreName> _scientists = new List<eOreName>();
	protected List<OreItem> _oreItems = new List<OreItem>();
	protected Dictionary<long, int> _combineLIST = new Dictionary<long, int>();
	protected Dictionary<long, int> _markedCombineLIST = new Dictionary<long, int>();

	public OreManager()
	{
		foreach (int id in Singleton<XmlManager>.Instance.GetXml("OreResearch", string.Empty).GetIDInt())
		{
			if (id != (int)eOreName.NONE)
			{
				_oreIDs.Add(id);
			}
		}

		XmlBaseDoc combineXml = Singleton<XmlManager>.Instance.GetXml("OreCombine", string.Empty);
		foreach (int id in combineXml.GetIDInt())
		{
			int main = combineXml.GetInt(id, "MainOre");
			int sub = combineXml.GetInt(id, "SubOre");
			_combineLIST[CombineKey(main, sub)] = combineXml.GetInt(id, "Result");
		}

		_scientists.Add(eOreName.NONE);
	}

	protected static long CombineKey(int main, int sub)
	{
		return ((long)main << 32) | (uint)sub;
	}

	#region Research
	/// <summary>null for an index that is no ore.</summary>
	public Ore GetOre(eOreName name)
	{
		if (!_oreIDs.Contains((int)name)) return null;

		Ore ore;
		if (!_oreLIST.TryGetValue(name, out ore))
		{
			ore = new Ore();
			ore._oreName = name;
			_oreLIST.Add(name, ore);
		}
		return ore;
	}

	/// <summary>Ores whose research is complete and waits for its result.</summary>
	public eOreName OreComplete
	{
		set
		{
			if (!_completeOres.Contains(value)) _completeOres.Add(value);
		}
	}

	public eOreName RemoveOreComplete
	{
		set { _completeOres.Remove(value); }
	}

	public int ScientistCount { get { return _scientists.Count; } }

	public int ResearchingCount
	{
		get
		{
			int count = 0;
			foreach (eOreName ore in _scientists)
			{
				if (ore != eOreName.NONE) ++count;
			}
			return count;
		}
	}

	public void AddScientist()
	{
		_scientists.Add(eOreName.NONE);
	}

	/// <summary>Moves the first scientist on `from` to `to` (NONE to an ore = start, ore to NONE = free).</summary>
	public void SetResearchScientist(eOreName from, eOreName to)
	{
		int index = _scientists.IndexOf(from);
		if (0 <= index)
		{
			_scientists[index] = to;
		}
	}
	#endregion

	#region Inventory
	/// <summary>Rebuilds the slots from the player's items of GameItemType Combine.</summary>
	public void Reset()
	{
		XmlBaseDoc itemXml = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty);
		User user = Singleton<UserInfoManager>.Instance.MyUser;

		_oreItems.Clear();
		foreach (int itemID in itemXml.GetIDInt())
		{
			if (eGameItemType.Combine != BaseItem.GetItemType(itemXml.GetString(itemID, "GameItemType"))) continue;

			int count = user.GetItem(itemID);
			if (0 < count)
			{
				OreItem item = new OreItem();
				item.id = itemID;
				item.oreID = itemID;
				item.count = count;
				_oreItems.Add(item);
			}
		}
	}

	public OreItem[] GetOreItems()
	{
		return _oreItems.ToArray();
	}

	/// <summary>null when no slot has that id.</summary>
	public OreItem GetOreItem(long id)
	{
		foreach (OreItem item in _oreItems)
		{
			if (item.id == id) return item;
		}
		return null;
	}

	/// <summary>Slots in use.</summary>
	public int OreInventorySlotCount { get { return _oreItems.Count; } }

	/// <summary>Whether the ore fits: its kind already has a slot, or a free slot is left.</summary>
	public bool hasEnableSlot(int itemID, int count)
	{
		if (0 < Singleton<UserInfoManager>.Instance.MyUser.GetItem(itemID)) return true;

		Reset();
		return OreInventorySlotCount < Singleton<UserInfoManager>.Instance.OreInventorySlotCount;
	}

	public void AddOreItem(int itemID, int count)
	{
		User user = Singleton<UserInfoManager>.Instance.MyUser;
		user.SetItem(itemID, user.GetItem(itemID) + count);
		Reset();
	}

	/// <summary>Sets the slot's ore count; 0 empties the slot.</summary>
	public void SetCountOreItem(long id, int count)
	{
		OreItem item = GetOreItem(id);
		if (item == null) return;

		Singleton<UserInfoManager>.Instance.MyUser.SetItem(item.oreID, count);
		item.count = count;
		if (0 >= count)
		{
			_oreItems.Remove(item);
		}
	}
	#endregion

	#region Combine
	/// <summary>The result item of main + sub in this order, 0 when they do not combine.</summary>
	public int GetEnableCombine(int mainOre, int subOre)
	{
		int result;
		return _combineLIST.TryGetValue(CombineKey(mainOre, subOre), out result) ? result : 0;
	}

	/// <summary>The result of a recipe the player has found, 0 when not found yet.</summary>
	public int GetMarkedCombine(int mainOre, int subOre)
	{
		int result;
		return _markedCombineLIST.TryGetValue(CombineKey(mainOre, subOre), out result) ? result : 0;
	}

	public void AddMarkedCombine(int mainOre, int subOre, int result)
	{
		_markedCombineLIST[CombineKey(mainOre, subOre)] = result;
	}
	#endregion

	public string ToJson()
	{
		SaveData data = new SaveData();
		data.ores.AddRange(_oreLIST.Values);
		data.scientists.AddRange(_scientists);
		foreach (KeyValuePair<long, int> pair in _markedCombineLIST)
		{
			data.markedCombines.Add((int)(pair.Key >> 32));
			data.markedCombines.Add((int)(uint)pair.Key);
			data.markedCombines.Add(pair.Value);
		}
		return JsonUtility.ToJson(data);
	}

	/// <summary>Replaces the state with a saved one; empty text gives the starting state.</summary>
	public void FromJson(string json)
	{
		_oreLIST.Clear();
		_completeOres.Clear();
		_scientists.Clear();
		_markedCombineLIST.Clear();
		if (string.IsNullOrEmpty(json))
		{
			_scientists.Add(eOreName.NONE);
			return;
		}

		SaveData data = JsonUtility.FromJson<SaveData>(json);
		foreach (Ore ore in data.ores)
		{
			_oreLIST[ore._oreName] = ore;
			if (ore._state == eOreResearchState.COMPLETE)
			{
				OreComplete = ore._oreName;
			}
		}
		_scientists.AddRange(data.scientists);
		for (int i = 0; i + 2 < data.markedCombines.Count; i += 3)
		{
			AddMarkedCombine(data.markedCombines[i], data.markedCombines[i + 1], data.markedCombines[i + 2]);
		}
	}
}
