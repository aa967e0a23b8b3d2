/*
 * Countdown timer around a target time in targetDT, always compared with DateTime.UtcNow. Instance
 * methods set the target, read the remaining seconds, format mm:ss and count elapsed intervals.
 * Static helpers do the same for a target given as DateTime ticks, which must therefore be UTC
 * ticks.
 */
using System;
using UnityEngine;

public class SetTimer : MonoBehaviour
{
	public string _keyName = "NextTime";

	protected System.DateTime targetDT;

	public System.DateTime TargetDT
	{
		get
		{
			return targetDT;
		}

		set
		{
			targetDT = value;
		}
	}

	// Use this for initialization
	protected virtual void Awake()
	{
	}

	// TargetTime을 갱신
	public void TargetTime(long targetTime)
	{
		// Ticks that are already past give a length of 0, so the target becomes now.
		DateTime now = new DateTime(targetTime);
		
		int timeLength = 0;
		
		if(now > System.DateTime.UtcNow)
		{
			timeLength = (int)(now - System.DateTime.UtcNow).TotalSeconds;
		}
		
		StartTime(timeLength);
	}

	// UtcNow + seconds
	public void StartTime(int seconds)
	{
		targetDT = System.DateTime.UtcNow.AddSeconds(seconds);
	}

	public int GetRemainTime()
	{
		if(targetDT >= System.DateTime.UtcNow)
		{
			// Adding 1 rounds the truncated seconds up: 4.3 s left reports 5, and exactly at the
			// target it reports 1.
			int leftSeconds = (int)(targetDT - System.DateTime.UtcNow).TotalSeconds + 1;
			return leftSeconds;
		}

		return 0;
	}

	public virtual string GetRemainTimeStringA()
	{
		string str = "00:00";

		int second = GetRemainTime();
		
		if(0 < second)
		{
			// Example: 125 s gives "02:05"; 0 or less keeps "00:00".
			int minute = second / 60;			
			second = second % 60;
			
			str = string.Format("{0:00}:{1:00}", minute, second);
		}	
		
		return str;
	}

	public int GetElapsedCount(int seconds)
	{
		int count = 0;
		
		if(System.DateTime.UtcNow >= targetDT)
		{
			int elapsedSeconds = (int)(System.DateTime.UtcNow - targetDT).TotalSeconds;

			// Counts the interval ending at targetDT plus each full interval since: 125 s past
			// with seconds = 60 gives 125/60 + 1 = 3. A seconds value of 0 throws
			// DivideByZeroException.
			count = elapsedSeconds / seconds + 1;
	
			if(0 > count)
			{
				count = 0;
			}
		}
		
		return count;
	}

	// SaveTime을 targetTime으로 갱신
	public void SetNextTime(int seconds)
	{
		// Advances from the previous target rather than from now, so repeated periods do not
		// drift.
		targetDT = targetDT.AddSeconds(seconds);
	}

	public void SaveTime()
	{
	}

	public DateTime GetSaveTime()
	{
		DateTime value;

		if(PlayerPrefs.HasKey(_keyName))
		{
			// The stored string is parsed as ticks, and a non-numeric value throws.
			long nextTime = long.Parse(PlayerPrefs.GetString(_keyName));
			value = new DateTime(nextTime);
		}
		else
		{
			value = targetDT;
		}

		return value;
	}

	////////////////////////////////////////////////////////////// 아래는 시간 계산 static 함수들

	// GetElapsedCount
	public static int GetElapsedCount(long targetTime, int timeLength)
	{
		int count = 0;
		long now = System.DateTime.UtcNow.Ticks;

		if(now >= targetTime)
		{
			int elapsedSeconds = (int)(System.DateTime.UtcNow - new DateTime(targetTime)).TotalSeconds;

			count = elapsedSeconds / timeLength + 1;

			if(0 > count)
			{
				count = 0;
			}
		}

		return count;
	}

	// GetElapsedAfter
	public static int GetElapsedAfter(long targetTime, int timeLength)
	{
		int after = 0;

		int rest = (int)(System.DateTime.UtcNow - new DateTime(targetTime)).TotalSeconds;

		if(0 < rest)
		{
			// Seconds until the next interval boundary: 125 s past with timeLength 60 gives 60 - 5
			// = 55.
			after = timeLength - (rest % timeLength);
		}

		return after;
	}

	// GetRemainTime
	public static int GetRemainTime(long targetTime)
	{
		int remainSecond = 0;
		long now = System.DateTime.UtcNow.Ticks;

		if(targetTime > now)
		{
			DateTime targetDT = new DateTime(targetTime);
			DateTime nowDT = System.DateTime.UtcNow;
			if(targetDT > nowDT)
			{
				remainSecond = (int)(targetDT - nowDT).TotalSeconds;
			}
		}

		return remainSecond;
	}

	// GetRemainTimeString
	public static string GetRemainTimeString(long targetTime)
	{
		return GetRemainTimeString(System.DateTime.UtcNow, targetTime);
	}

	public static string GetRemainTimeString(DateTime now, long targetTime)
	{
		int remainSecond = 0;
		DateTime target = new DateTime(targetTime);

		if(target > now)
		{
			remainSecond = (int)(target - now).TotalSeconds;
		}

		string str = "00:00";
		
		if(0 < remainSecond)
		{
			// Example: 3725 s gives "01:02" (hh:mm, seconds dropped), 125 gives "02:05" (mm:ss)
			// and 42 gives "42s".
			int hour = remainSecond / 3600;
			int minute = (remainSecond - (hour * 3600)) / 60;
			remainSecond %= 60;

			if(0 < hour)
			{
				str = string.Format("{0:00}:{1:00}", hour, minute);
			}
			else if(0 < minute)
			{
				str = string.Format("{0:00}:{1:00}", minute, remainSecond);
			}
			else
			{
				str = string.Format("{0}s", remainSecond);
			}
		}

		return str;
	}
}
