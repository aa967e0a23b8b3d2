using System;
using UnityEngine;

/// <summary>
/// Refills one shovel every RestoreSeconds (StringData "RestoreShovelSeconds") while the player has fewer
/// than BaseMaxShovel, as PickAxeTimer does for pickaxes. Created and registered on first access, and
/// kept across scene loads.
/// </summary>
public class ShovelTimer : SetTimer
{
	public static ShovelTimer Instance
	{
		get
		{
			ShovelTimer ret = InstanceAvatar.Get<ShovelTimer>();
			if (ret == null)
			{
				GameObject obj = new GameObject(typeof(ShovelTimer).ToString());
				ret = obj.AddComponent<ShovelTimer>();
				InstanceAvatar.Add(ret);
			}
			return ret;
		}
	}

	protected int Curr
	{
		get { return Singleton<UserInfoManager>.Instance.Shovel; }
	}

	public int RestoreSeconds { get; set; }

	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
		_keyName = "ShovelNextTime";
		RestoreSeconds = Singleton<StringData>.Instance.GetInt("RestoreShovelSeconds");
		StartTime(RestoreSeconds);
		base.Awake();
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<ShovelTimer>();
	}

	void Update()
	{
		TimeUpdate();
	}

	/// <summary>
	/// Once the timer has run out below the maximum, adds one for each interval passed (capped)
	/// and carries the part of an interval already passed into the next wait.
	/// </summary>
	public void TimeUpdate()
	{
		int max = Singleton<UserInfoManager>.Instance.BaseMaxShovel;
		if (max > Curr && GetRemainTime() <= 0 && 0 < RestoreSeconds)
		{
			int add = GetElapsedCount(TargetDT.Ticks, RestoreSeconds);
			int elapsedAfter = GetElapsedAfter(TargetDT.Ticks, RestoreSeconds);
			targetDT = DateTime.UtcNow.AddSeconds(elapsedAfter);
			add = Curr + add;
			Singleton<UserInfoManager>.Instance.Shovel = (max < add ? max : add);
		}
	}

	public override string GetRemainTimeStringA()
	{
		string ret = base.GetRemainTimeStringA();
		// Full reads "00:00".
		return Singleton<UserInfoManager>.Instance.BaseMaxShovel > Curr ? ret : "00:00";
	}
}
