using System.Collections.Generic;

/// <summary>
/// One board cell of the path grid BlockManager.GetPath builds. State: 0 free, 1 a block that is
/// not a normal block, 2 no pad. Distance is the step count from the start of the last search.
/// </summary>
public class PathSquare
{
	public int X;
	public int Y;
	public int State;
	public int Distance;
	public List<PathSquare> neighbors = new List<PathSquare>();

	public bool IsPathEnable
	{
		get { return 0 == State; }
	}

	/// <summary>
	/// Clears the block state and the search result; a cell without a pad stays closed.
	/// </summary>
	public void Init()
	{
		if (2 != State)
		{
			State = 0;
		}
		Distance = 0;
	}
}
