using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adventurer collections from the AdventurerCollection table (column Adventurers: the member IDs
/// as a ';' list), the adventurers the player has ever got, and the collection rewards received.
/// Saved within AdventurerManager's ToJson.
/// </summary>
public class AdventurerCollectionManager : Singleton<AdventurerCollectionManager>
{
	[System.Serializable]
	public class SaveData
	{
		public List<int> getAdventurers = new List<int>();
		public List<int> receivedRewards = new List<int>();
	}

	protected Dictionary<int, List<int>> _collectionLIST = new Dictionary<int, List<int>>();
	protected List<int> _getAdventurers = new List<int>();
	protected List<int> _receivedRewards = new List<int>();

	public AdventurerCollectionManager()
	{
		XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("AdventurerCollection", string.Empty);
		foreach (int id in xml.GetIDInt())
		{
			List<int> members = new List<int>();
			foreach (string member in xml.GetString(id.ToString(), "Adventurers").Split(';'))
			{
				int memberID;
				if (int.TryParse(member, out memberID))
				{
					members.Add(memberID);
				}
			}
			_collectionLIST[id] = members;
		}
	}

	/// <summary>Collection ID to its member adventurer IDs.</summary>
	public Dictionary<int, List<int>> CollectionLIST { get { return _collectionLIST; } }

	public List<int> GetAdventurerCollectList(int collectID)
	{
		List<int> members;
		return _collectionLIST.TryGetValue(collectID, out members) ? members : new List<int>();
	}

	/// <summary>Whether the player has ever got this adventurer (combining it away does not undo it).</summary>
	public bool IsGetAdventurer(int adventurerID)
	{
		return _getAdventurers.Contains(adventurerID) || AdventurerManager.Instance.GetAdventurer(adventurerID) != null;
	}

	public void AddGetAdventurer(int adventurerID)
	{
		if (!_getAdventurers.Contains(adventurerID))
		{
			_getAdventurers.Add(adventurerID);
		}
	}

	public bool isCompleteCollection(int collectID)
	{
		List<int> members = GetAdventurerCollectList(collectID);
		if (members.Count == 0) return false;

		foreach (int adventurerID in members)
		{
			if (!IsGetAdventurer(adventurerID)) return false;
		}
		return true;
	}

	public bool IsReceivedReward(int collectID)
	{
		return _receivedRewards.Contains(collectID);
	}

	public void SetCollectionReward(int collectID, bool received)
	{
		_receivedRewards.Remove(collectID);
		if (received)
		{
			_receivedRewards.Add(collectID);
		}
	}

	public SaveData GetSaveData()
	{
		SaveData data = new SaveData();
		data.getAdventurers.AddRange(_getAdventurers);
		data.receivedRewards.AddRange(_receivedRewards);
		return data;
	}

	/// <summary>Replaces the state with a saved one (kept inside AdventurerManager's); null clears it.</summary>
	public void SetSaveData(SaveData data)
	{
		_getAdventurers.Clear();
		_receivedRewards.Clear();
		if (data == null) return;

		_getAdventurers.AddRange(data.getAdventurers);
		_receivedRewards.AddRange(data.receivedRewards);
	}
}
