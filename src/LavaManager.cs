/*
 * Holds the board's lava blocks and runs their OnUpdate in random order on each OnUpdate call. It
 * stops as soon as a block sets CreatedLava, and FaintCount skips whole updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class LavaManager : MonoBehaviour
{
	protected List<Block> _lavaLIST = new List<Block>();

	/// <summary>
	/// If none is registered, a new GameObject is created beside the BlockManager, and the
	/// component's Awake registers it.
	/// </summary>
	public static LavaManager Instance
	{
		get
		{
			LavaManager _instance = InstanceAvatar.Get<LavaManager>();
			if (_instance == null)
			{
				GameObject go = new GameObject(typeof(LavaManager).ToString());
				BlockManager bm = InstanceAvatar.Get<BlockManager>();
				if (bm != null)
				{
					Help.SetParent(go.transform, bm.transform.parent, Help.eSetAttachType.INIT);
				}

				_instance = go.AddComponent<LavaManager>();
			}

			return _instance;
		}
	}

	public int FaintCount { get; set; }
	public bool CreatedLava { get; set; }

	/// <summary>
	/// Add and Remove are write-only properties used as operations; Add ignores a block already in
	/// the list.
	/// </summary>
	public Block Add
	{
		set
		{
			if (_lavaLIST.Contains(value) == false)
			{
				_lavaLIST.Add(value);
			}
		}
	}

	public Block Remove
	{
		set
		{
			_lavaLIST.Remove(value);
		}
	}

	public int Count
	{
		get
		{
			return _lavaLIST.Count;
		}
	}

	public bool hasLava
	{
		get
		{
			return 0 < _lavaLIST.Count;
		}
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
		FaintCount = 0;
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<LavaManager>();
	}

	public void Clear()
	{
		_lavaLIST.Clear();
	}

	public void OnUpdate()
	{
		// Example: with FaintCount 2, the next two calls only count down and the third runs the
		// lava.
		if (0 < FaintCount)
		{
			--FaintCount;
			return;
		}

		// Reset before the loop so that only a block updated in this call can end it.
		CreatedLava = false;

		List<int> randomIndex = Help.CreateRandomIndex(0, _lavaLIST.Count);
		int indx = Help.GetRandomIndex(randomIndex);
		// The loop runs until GetRandomIndex gives a negative value or an updated block sets
		// CreatedLava.
		while (0 <= indx)
		{
			Block lava = _lavaLIST[indx];
			Help.SetMethodData("OnUpdate", lava);
			if (CreatedLava)
			{
				break;
			}
			indx = Help.GetRandomIndex(randomIndex);
		}
	}
}
