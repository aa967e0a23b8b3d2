/*
 * Plays a wagon flower clip forward, picked at random from wagon_flower1 up to the clip count,
 * since the integer Random.Range excludes its upper bound. Reverse replays the last clip backwards
 * from its end, or a random clip if none has played.
 */
using UnityEngine;

public class Production_Wagon_Flower : MonoBehaviour
{
	public Animation _ani;
	protected string _lastAniName = string.Empty;

	public void RandomAni(bool reverse)
	{
		string an = string.Empty;
		if(reverse && !string.IsNullOrEmpty(_lastAniName))
		{
			an = _lastAniName;
		}
		else
		{
			an = "wagon_flower";
			an += Random.Range(1, _ani.GetClipCount() + 1).ToString();
		}
		
		SetAni(an, reverse);
	}

	public void SetAni(string aniName, bool reverse)
	{
		if(reverse)
		{
			_ani[aniName].normalizedTime = 1.0f;
			_ani[aniName].speed = -1.0f;
		}
		else
		{
			_ani[aniName].normalizedTime = 0.0f;
			_ani[aniName].speed = 1.0f;
		}

		_lastAniName = aniName;
		_ani.Play(aniName);
	}
}
