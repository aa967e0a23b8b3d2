using UnityEngine;

/// <summary>
/// The stage's turn or time counter (StageManager._timeUI): Time holds the seconds left in a time
/// stage, Turn the turns left in a turn stage; the game's UIShowGameTime shows the one in use.
/// </summary>
public class StageTimeUI : MonoBehaviour
{
	public UIShowGameTime _showGameTime;

	protected eGameTimeType _timeType = eGameTimeType.TURN;
	protected int _shown = int.MinValue;

	public float Time { get; set; }
	public int Turn { get; set; }

	public eGameTimeType TimeType
	{
		get { return _timeType; }
		set
		{
			_timeType = value;
			_shown = int.MinValue;
			if (null != _showGameTime)
				_showGameTime.TimeType = value;
			Refresh();
		}
	}

	void Update()
	{
		Refresh();
	}

	/// <summary>
	/// Seconds are shown rounded up, so 0 appears only when the time is over.
	/// </summary>
	protected void Refresh()
	{
		int value = (eGameTimeType.TIME == _timeType) ? Mathf.CeilToInt(Time) : Turn;
		if (value == _shown)
			return;
		_shown = value;
		if (null != _showGameTime)
			_showGameTime.Time = value;
	}
}
