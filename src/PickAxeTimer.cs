/*
 * Restores pick axes over time. A single instance is created on first access to Instance and kept
 * across scene loads. Each frame it checks whether the user is below the maximum and the countdown
 * has run out. If so, it adds the elapsed restore count, capped at the maximum, and restarts the
 * countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickAxeTimer : SetTimer {
	public static PickAxeTimer Instance{
		get{
			PickAxeTimer ret = InstanceAvatar.Get<PickAxeTimer>();
			if( ret == null ){
				GameObject obj = new GameObject(typeof(PickAxeTimer).ToString());
				ret = obj.AddComponent<PickAxeTimer>();
				InstanceAvatar.Add(ret);
			}
			return ret;
		}
	}
	
	protected int CurrPick{
		get{ return Singleton<UserInfoManager>.Instance.PickAxe; }
	}

	public int RestoreSeconds{
		get;set;
	}
	
	public int CurRemainSecond{
		get;set;
	}
	protected override void Awake () {
		DontDestroyOnLoad(gameObject);
		_keyName = "PickAxeNextTime";
		// int.Parse throws when the RestorePickAxeSeconds entry is not an integer.
		RestoreSeconds = int.Parse(Singleton<StringData>.Instance.GetData("RestorePickAxeSeconds"));
		StartTime( RestoreSeconds );
		CurRemainSecond = 0;
		base.Awake ();
	}
	void OnDestroy(){
		InstanceAvatar.Remove<PickAxeTimer>();
	}
	void Update () {
		TimeUpdate();
	}
	
	public void TimeUpdate()
	{
		int MaxPick = Singleton<UserInfoManager>.Instance.BaseMaxPickAxe;
		if( MaxPick > CurrPick && this.GetRemainTime() <= 0 )
		{
			int addPick = GetElapsedCount( TargetDT.Ticks , RestoreSeconds );
			int elapsedAfter = GetElapsedAfter(TargetDT.Ticks , RestoreSeconds);
			targetDT = DateTime.UtcNow.AddSeconds(elapsedAfter);
			addPick = CurrPick + addPick;
			// The new total is clamped so restoring never pushes the count above BaseMaxPickAxe.
			Singleton<UserInfoManager>.Instance.PickAxe = (MaxPick<addPick?MaxPick:addPick);
		}
	}
	
	public override string GetRemainTimeStringA(){
		string ret = base.GetRemainTimeStringA();
		// At or above the maximum, the countdown text is fixed at "00:00".
		return Singleton<UserInfoManager>.Instance.BaseMaxPickAxe>CurrPick?ret:"00:00";
	}
}
