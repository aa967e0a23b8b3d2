using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Four-way path search over the board for the monsters (the mole walks toward the last row).
/// </summary>
public class BlockPathFinder : MonoBehaviour
{
	protected PathSquare[,] _path;

	/// <summary>
	/// The grid indexed [x, y]; built from the board on first use.
	/// </summary>
	public PathSquare[,] Path
	{
		get
		{
			if (null == _path)
			{
				PathInit();
			}
			return _path;
		}
		set { _path = value; }
	}

	void Awake()
	{
		InstanceAvatar.Add(this);
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<BlockPathFinder>();
	}

	/// <summary>
	/// Reads the board again: cells with a non-normal block close (1), cells without a pad stay
	/// closed (2). Called once per monster turn.
	/// </summary>
	public void PathInit()
	{
		_path = InstanceAvatar.Get<BlockManager>().GetPath(true);
	}

	/// <summary>
	/// Clears only the search results, so several searches in one turn start alike.
	/// </summary>
	public void PathInitSimple()
	{
		foreach (PathSquare square in Path)
		{
			square.Distance = 0;
		}
	}

	/// <summary>
	/// Breadth-first search from (sx, sy) to (ex, ey) through open cells. Returns the cells after
	/// the start up to the end, each with its Distance from the start; empty when unreachable.
	/// </summary>
	public List<PathSquare> FindPathSimple(int sx, int sy, int ex, int ey)
	{
		List<PathSquare> result = new List<PathSquare>();
		PathSquare[,] path = Path;
		if (false == IsIn(path, sx, sy) || false == IsIn(path, ex, ey))
		{
			return result;
		}

		PathSquare start = path[sx, sy];
		PathSquare end = path[ex, ey];
		if (start == end || false == end.IsPathEnable)
		{
			return result;
		}

		Dictionary<PathSquare, PathSquare> from = new Dictionary<PathSquare, PathSquare>();
		Queue<PathSquare> open = new Queue<PathSquare>();
		start.Distance = 0;
		from.Add(start, null);
		open.Enqueue(start);

		while (0 < open.Count)
		{
			PathSquare curr = open.Dequeue();
			if (curr == end)
			{
				break;
			}

			foreach (PathSquare next in curr.neighbors)
			{
				if (from.ContainsKey(next) || false == next.IsPathEnable)
				{
					continue;
				}
				next.Distance = curr.Distance + 1;
				from.Add(next, curr);
				open.Enqueue(next);
			}
		}

		if (false == from.ContainsKey(end))
		{
			return result;
		}

		for (PathSquare step = end; step != start; step = from[step])
		{
			result.Insert(0, step);
		}
		return result;
	}

	public bool IsNeighbor(Point a, Point b)
	{
		return 1 == Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
	}

	protected static bool IsIn(PathSquare[,] path, int x, int y)
	{
		return 0 <= x && x < path.GetLength(0) && 0 <= y && y < path.GetLength(1);
	}
}
