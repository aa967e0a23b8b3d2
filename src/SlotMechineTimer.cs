using System;
using UnityEngine;

/// <summary>
/// Refills one slot machine play every RestoreSeconds (StringData "RestoreSlotMechineSeconds") while the player has fewer
/// than BaseMaxSlotMechine, as PickAxeTimer does for pickaxes. Created and registered on first access, and
/// kept across scene loads.
/// </summary>
public class SlotMechineTimer : SetTimer
{
	public static SlotMechineTimer Instance
	{
		get
		{
			SlotMechineTimer ret = InstanceAvatar.Get<SlotMechineTimer>();
			if (ret == null)
			{
				GameObject obj = new GameObject(typeof(SlotMechineTimer).ToString());
				ret = obj.AddComponent<SlotMechineTimer>();
				InstanceAvatar.Add(ret);
			}
			return ret;
		}
	}

	protected int Curr
	{
		get { return Singleton<UserInfoManager>.Instance.SlotMechine; }
	}

	public int RestoreSeconds { get; set; }

	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
		_keyName = "SlotMechineNextTime";
		RestoreSeconds = Singleton<StringData>.Instance.GetInt("RestoreSlotMechineSeconds");
		StartTime(RestoreSeconds);
		base.Awake();
	}

	void OnDestroy()
	{
		InstanceAvatar.Remove<SlotMechineTimer>();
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
		int max = Singleton<UserInfoManager>.Instance.BaseMaxSlotMechine;
		if (max > Curr && GetRemainTime() <= 0 && 0 < RestoreSeconds)
		{
			int add = GetElapsedCount(TargetDT.Ticks, RestoreSeconds);
			int elapsedAfter = GetElapsedAfter(TargetDT.Ticks, RestoreSeconds);
			targetDT = DateTime.UtcNow.AddSeconds(elapsedAfter);
			add = Curr + add;
			Singleton<UserInfoManager>.Instance.SlotMechine = (max < add ? max : add);
		}
	}

	public override string GetRemainTimeStringA()
	{
		string ret = base.GetRemainTimeStringA();
		// Full reads "00:00".
		return Singleton<UserInfoManager>.Instance.BaseMaxSlotMechine > Curr ? ret : "00:00";
	}
}
