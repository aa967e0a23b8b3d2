/*
 * Keeps a persistent, lazily created timer for the adventurer shop reset. Every frame it checks
 * whether the reset moment stored on AdventurerManager, held in DateTime ticks, has passed. When
 * it has, it moves that moment to the next boundary of the UpdateSeconds cycle and raises
 * IsUpdated for other code to read. GetRemainTimeStringA turns the remaining seconds into hours,
 * minutes and seconds for display.
 */
using UnityEngine;
using System;

public class AdventurerShopTimer : SetTimer
{
    public static AdventurerShopTimer Instance
    {
        get
        {
            AdventurerShopTimer instance =
                InstanceAvatar.Get<AdventurerShopTimer>();

            // The component is created on a new GameObject the first time it is asked for and
            // registered with InstanceAvatar; OnDestroy unregisters it, so a later access builds a
            // fresh one.
            if (null == instance)
            {
                GameObject newObject = new GameObject(typeof(AdventurerShopTimer).ToString());
                instance = newObject.AddComponent<AdventurerShopTimer>();
                InstanceAvatar.Add(instance);
            }

            return instance;
        }
    }

    public string _strShopUpdateTimeFormat = "{0:00}:{1:00}:{2:00}";
    public bool IsUpdated { get; set; }
    public int UpdateSeconds { get; set; } // 리셋 주기(초단위)

    protected override void Awake()
    {
        _keyName = "AdventurerShopTimer";

        // The timer survives scene loads, so the reset keeps being checked outside the scene that
        // first asked for it.
        DontDestroyOnLoad(gameObject);
        UpdateSeconds = Singleton<StringData>.Instance.GetInt("AdventurerShopTime");
        StartTime(UpdateSeconds);
        base.Awake();
    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<AdventurerShopTimer>();
    }

    void Update()
    {
        TimeUpdate();
    }
    
    public void TimeUpdate()
    {
        // Nothing happens until the stored reset moment is reached or already past.
        if(0 >= SetTimer.GetRemainTime(AdventurerManager.Instance.AdventurerShopTime))
        {
            // Example: with UpdateSeconds 3600 and the reset 5000 s overdue, 5000 % 3600 = 1400,
            // so the next reset lands 2200 s from now, keeping resets on the original cycle
            // instead of restarting it from the current time.
            int totalSec = (int) (DateTime.UtcNow - new DateTime(AdventurerManager.Instance.AdventurerShopTime)).TotalSeconds;
            int addTotalSec = UpdateSeconds - (totalSec % UpdateSeconds);
            AdventurerManager.Instance.AdventurerShopTime = DateTime.UtcNow.AddSeconds(addTotalSec).Ticks;
            // IsUpdated is only ever set here, never cleared in this class.
            IsUpdated = true;
        }
    }

    public override string GetRemainTimeStringA()
    {
        // Example: 3725 s gives hour 1, min 2, sec 5 and prints "01:02:05"; hours are not capped,
        // so 100 or more prints three digits.
        int nowSec = SetTimer.GetRemainTime(AdventurerManager.Instance.AdventurerShopTime);
        int hour = nowSec / 3600;
        int min = nowSec % 3600 / 60;
        int sec = nowSec - (hour * 3600) - (min * 60);

        string remainTime = string.Format(_strShopUpdateTimeFormat, hour, min, sec);

        return remainTime;
    }
}
