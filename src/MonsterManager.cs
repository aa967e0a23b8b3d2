/*
 * Holds the board's monster blocks and runs each one's OnUpdate once per OnUpdate call, in random
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterManager : MonoBehaviour
{
	protected List<Block> Monsters = new List<Block>();

	public bool hasMonsters
	{
		get
		{
			return 0 < Monsters.Count;
		}
	}

	public Block Add
	{
		set
		{
			if (Monsters.Contains(value))
				return;
			Monsters.Add(value);
		}
	}

	public Block Remove
	{
		set
		{
			if (Monsters.Contains(value))
			{
				Monsters.Remove(value);
			}
		}
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<MonsterManager>();
	}

	public void Clear()
	{
		Monsters.Clear();
	}

	public void OnUpdate()
	{
		// The snapshot lets monsters be added or removed while others update. Monsters added
		// during the pass are not updated until the next call.
		List<Block> clone = new List<Block>();
		for (int i = 0; i < Monsters.Count; ++i)
		{
			clone.Add(Monsters[i]);
		}
		while (0 < clone.Count)
		{
			// The int overload of Random.Range excludes its maximum, so the index is always within
			// the list.
			int rand = UnityEngine.Random.Range(0, clone.Count);
			Block monster = clone[rand];
			clone.RemoveAt(rand);

			// Skips monsters removed earlier in this same pass.
			if (false == Monsters.Contains(monster))
				continue;

			monster.OnUpdate();
		}
	}
}
