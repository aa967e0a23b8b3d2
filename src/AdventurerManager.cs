using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's adventurers: the owned ones by ID, the equipped one, the ones out exploring by
/// field slot, and the adventurer shop's current cards and refresh time. ToJson / FromJson give
/// the state the player's save keeps (with AdventurerCollectionManager's).
/// </summary>
public class AdventurerManager : Singleton<AdventurerManager>
{
	[System.Serializable]
	public class SaveData
	{
		public List<Adventurer> adventurers = new List<Adventurer>();
		public int equipAdventurer;
		public long shopTime;
		public List<int> shopAdventurers = new List<int>();
		public AdventurerCollectionManager.SaveData collection = new AdventurerCollectionManager.SaveData();
	}

	protected Dictionary<int, Adventurer> _adventurerLIST = new Dictionary<int, Adventurer>();
	protected List<Adventurer> _goneAdventurers = new List<Adventurer>();
	protected int _equipAdventurer = 0;
	protected List<int> _shopAdventurers = new List<int>();

	/// <summary>Shop refresh time as UTC ticks; a new player's shop is due at once.</summary>
	public long AdventurerShopTime { get; set; }

	public AdventurerManager()
	{
		AdventurerShopTime = System.DateTime.UtcNow.Ticks;
	}

	public int AdventurerCount { get { return _adventurerLIST.Count; } }

	public List<int> CurrShopAdventurers { get { return _shopAdventurers; } }

	/// <summary>
	/// Adventurers out exploring, indexed by field slot; a free slot holds null. Always
	/// MaxGoExploreCount long.
	/// </summary>
	public List<Adventurer> GoneAdventurers
	{
		get
		{
			int max = Singleton<StringData>.Instance.GetInt("MaxGoExploreCount");
			while (_goneAdventurers.Count < max)
			{
				_goneAdventurers.Add(null);
			}
			return _goneAdventurers;
		}
	}

	/// <summary>
	/// 0 = none. The equipped adventurer is in EQUIP state; the one it replaces goes back to IDLE.
	/// </summary>
	public int EquipAdventurer
	{
		get { return _equipAdventurer; }
		set
		{
			Adventurer old = GetAdventurer(_equipAdventurer);
			if (old != null && old.State == eAdventureState.EQUIP)
			{
				old.State = eAdventureState.IDLE;
			}

			_equipAdventurer = value;

			Adventurer equip = GetAdventurer(value);
			if (equip != null && equip.State == eAdventureState.IDLE)
			{
				equip.State = eAdventureState.EQUIP;
			}
		}
	}

	/// <summary>null when the player does not own it.</summary>
	public Adventurer GetAdventurer(int id)
	{
		Adventurer adventurer;
		return _adventurerLIST.TryGetValue(id, out adventurer) ? adventurer : null;
	}

	public int[] GetAdventurerIDs()
	{
		int[] ids = new int[_adventurerLIST.Count];
		_adventurerLIST.Keys.CopyTo(ids, 0);
		return ids;
	}

	/// <summary>An ID already owned is kept as it is.</summary>
	public void AddAdventurer(Adventurer adventurer)
	{
		if (!_adventurerLIST.ContainsKey(adventurer.ID))
		{
			_adventurerLIST.Add(adventurer.ID, adventurer);
		}
		AdventurerCollectionManager.Instance.AddGetAdventurer(adventurer.ID);
	}

	public void RemoveAdventurer(int id)
	{
		Adventurer adventurer = GetAdventurer(id);
		if (adventurer == null) return;

		EndAdventure(adventurer);
		if (_equipAdventurer == id)
		{
			_equipAdventurer = 0;
		}
		_adventurerLIST.Remove(id);
	}

	public void SetShopAdventurers(List<int> ids)
	{
		_shopAdventurers = new List<int>(ids);
	}

	public int GoneAdventureCount()
	{
		int count = 0;
		foreach (Adventurer adventurer in GoneAdventurers)
		{
			if (adventurer != null) ++count;
		}
		return count;
	}

	/// <summary>
	/// The free field slot an owned, idle adventurer would take; -1 when it cannot go (not owned,
	/// busy or equipped, or every slot taken).
	/// </summary>
	public int IsGoAdventure(Adventurer adventurer)
	{
		if (adventurer == null || GetAdventurer(adventurer.ID) == null) return -1;
		if (adventurer.State != eAdventureState.IDLE) return -1;

		List<Adventurer> gone = GoneAdventurers;
		for (int i = 0; i < gone.Count; ++i)
		{
			if (gone[i] == null) return i;
		}
		return -1;
	}

	public void SetGoAdventurer(Adventurer adventurer, int pos)
	{
		List<Adventurer> gone = GoneAdventurers;
		while (gone.Count <= pos)
		{
			gone.Add(null);
		}
		gone[pos] = adventurer;
		adventurer.Pos = pos;
	}

	/// <summary>Frees the adventurer's field slot.</summary>
	public void EndAdventure(Adventurer adventurer)
	{
		for (int i = 0; i < _goneAdventurers.Count; ++i)
		{
			if (_goneAdventurers[i] != null && _goneAdventurers[i].ID == adventurer.ID)
			{
				_goneAdventurers[i] = null;
			}
		}
		adventurer.Pos = -1;
		adventurer._adventureTime = 0;
	}

	public string ToJson()
	{
		SaveData data = new SaveData();
		data.adventurers.AddRange(_adventurerLIST.Values);
		data.equipAdventurer = _equipAdventurer;
		data.shopTime = AdventurerShopTime;
		data.shopAdventurers.AddRange(_shopAdventurers);
		data.collection = AdventurerCollectionManager.Instance.GetSaveData();
		return JsonUtility.ToJson(data);
	}

	/// <summary>Replaces the state with a saved one; empty text clears it.</summary>
	public void FromJson(string json)
	{
		_adventurerLIST.Clear();
		_goneAdventurers.Clear();
		_equipAdventurer = 0;
		_shopAdventurers.Clear();
		AdventurerShopTime = System.DateTime.UtcNow.Ticks;
		AdventurerCollectionManager.Instance.SetSaveData(null);
		if (string.IsNullOrEmpty(json)) return;

		SaveData data = JsonUtility.FromJson<SaveData>(json);
		AdventurerCollectionManager.Instance.SetSaveData(data.collection);
		foreach (Adventurer adventurer in data.adventurers)
		{
			_adventurerLIST[adventurer.ID] = adventurer;
			if (0 <= adventurer.Pos)
			{
				SetGoAdventurer(adventurer, adventurer.Pos);
			}
		}
		_equipAdventurer = data.equipAdventurer;
		if (0 != data.shopTime)
		{
			AdventurerShopTime = data.shopTime;
		}
		_shopAdventurers.AddRange(data.shopAdventurers);
	}
}
