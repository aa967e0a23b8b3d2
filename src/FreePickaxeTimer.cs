/*
 * Keeps a persistent, lazily created timer for a free pickaxe. Its remaining time is shown as
 * "hh:mm" while at least a minute remains, as "NNs" in the last minute, and as "00:00" once
 * nothing is left.
 */
using UnityEngine;
using System;

public class FreePickaxeTimer : SetTimer
{
    public static FreePickaxeTimer Instance
    {
        get
        {
            FreePickaxeTimer instance =
                InstanceAvatar.Get<FreePickaxeTimer>();

            if (null == instance)
            {
                GameObject newObject = new GameObject(typeof(FreePickaxeTimer).ToString());
                instance = newObject.AddComponent<FreePickaxeTimer>();
                InstanceAvatar.Add(instance);
            }

            return instance;
        }
    }

    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // Unlike AdventurerShopTimer, Awake sets no key name, starts with targetDT at
        // DateTime.MinValue and does not call base.Awake.
        targetDT = System.DateTime.MinValue;
    }

    public override string GetRemainTimeStringA()
    {
        string result = "00:00";

        int restSeconds = GetRemainTime();
        // Zero or negative remaining time keeps the "00:00" default.
        if (0 < restSeconds)
        {
            int hour = restSeconds / 3600;
            int min = (restSeconds - (hour * 3600)) / 60;
            restSeconds = restSeconds % 60;
            // Example: 3725 s prints "01:02" and drops the seconds; 45 s prints "45s".
            if (0 < hour + min)
            {
                result = string.Format("{0:00}:{1:00}", hour, min);
            }
			else
			{
				result = string.Format("{0:00}s",  restSeconds);
			}
        }
        return result;
    }
}
