using UnityEngine;

/// <summary>
/// Counts a number from one value to another over a duration, calling back every frame with the current
/// value and last with the exact target. Made by Count on its own object, which it destroys when done
/// unless _selfDestroy is cleared (then SetCount can run it again).
/// </summary>
public class ElapseNumberCount : MonoBehaviour
{
	public delegate void OnCount(double value);

	public bool _selfDestroy = true;

	protected float _duration;
	protected float _elapsed;
	protected double _from;
	protected double _to;
	protected OnCount _callback;

	public static ElapseNumberCount Count(float duration, double from, double to, OnCount callback)
	{
		GameObject go = new GameObject("ElapseNumberCount");
		ElapseNumberCount count = go.AddComponent<ElapseNumberCount>();
		count.SetCount(duration, from, to, callback);
		return count;
	}

	public void SetCount(float duration, double from, double to, OnCount callback)
	{
		_duration = duration;
		_elapsed = 0f;
		_from = from;
		_to = to;
		_callback = callback;
		enabled = true;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		bool end = _duration <= _elapsed;
		double value = end ? _to : _from + (_to - _from) * (_elapsed / _duration);
		if (_callback != null)
			_callback(value);

		if (end)
		{
			if (_selfDestroy)
				Destroy(gameObject);
			else
				enabled = false;
		}
	}
}
