using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The obstacles on the board that act once per turn (StepObstacleAction), in their _sortOrder.
/// </summary>
public class ObstacleManager : MonoBehaviour
{
	protected List<Block> _obstacles = new List<Block>();

	public bool hasObstacle
	{
		get { return 0 < _obstacles.Count; }
	}

	public Block Add
	{
		set
		{
			if (_obstacles.Contains(value))
				return;
			_obstacles.Add(value);
		}
	}

	public Block Remove
	{
		set { _obstacles.Remove(value); }
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<ObstacleManager>();
	}

	public void Clear()
	{
		_obstacles.Clear();
	}

	/// <summary>
	/// Acts on a sorted snapshot, lowest _sortOrder first (equal orders keep their adding order);
	/// an obstacle removed by an earlier one in the same turn is skipped.
	/// </summary>
	public void OnUpdate()
	{
		List<Block> clone = new List<Block>(_obstacles);
		List<Block> sorted = new List<Block>();
		foreach (Block block in clone)
		{
			int i = sorted.Count;
			while (0 < i && SortOrder(sorted[i - 1]) > SortOrder(block))
			{
				--i;
			}
			sorted.Insert(i, block);
		}

		foreach (Block block in sorted)
		{
			if (null == block || false == _obstacles.Contains(block))
				continue;
			block.OnUpdate();
		}
	}

	protected static int SortOrder(Block block)
	{
		BlockComponent_BlockObstacle obstacle = (null != block) ? block.GetBlockComponent(Block.eAttribute.Obstacle) as BlockComponent_BlockObstacle : null;
		return (null != obstacle) ? obstacle._sortOrder : 0;
	}
}
