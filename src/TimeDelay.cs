using UnityEngine;

/// <summary>
/// Waits _duration seconds after it starts, then runs OnFinished once (the production prefabs' timers).
/// </summary>
public class TimeDelay : MonoBehaviour
{
	public float _duration = 1f;
	public EventDelegate OnFinished;

	protected float _elapsed;

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed < _duration)
			return;

		enabled = false;
		if (OnFinished != null)
			OnFinished.Execute();
	}
}
