using UnityEngine;

/// <summary>
/// The lobby's daily reward check: once the map has placed the camera (as MainSceneMsgCheck waits for
/// MapSectorManager.AllShowMap to go off), Popup_DailyReward.Open shows the day's reward when the day has
/// changed since the last one was taken; then this stops, so a lobby entered again the same day shows none.
/// </summary>
public class DailyRewardCheck : MonoBehaviour
{
	void Update()
	{
		MapSectorManager map = MapSectorManager.Instance;
		if (map == null || map.AllShowMap)
			return;

		Popup_DailyReward.Open();
		enabled = false;
	}
}
