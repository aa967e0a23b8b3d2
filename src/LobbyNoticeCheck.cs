using UnityEngine;

/// <summary>
/// The lobby's notice check: the notices IntroNotice fetched (online) open in Popup_Notice once the map has
/// placed the camera, before the daily reward, which waits until the notice popup closes. Closing it empties
/// the list, so the notices show once a start.
/// </summary>
public class LobbyNoticeCheck : MonoBehaviour
{
	protected DailyRewardCheck _daily;

	void Awake()
	{
		if (!Popup_Notice.hasNotice())
		{
			enabled = false;
			return;
		}

		_daily = FindObjectOfType<DailyRewardCheck>();
		if (_daily != null)
			_daily.enabled = false;
		MonoSingleton<NoticeManager>.Instance._callBack = OnNoticeClosed;
	}

	void Update()
	{
		MapSectorManager map = MapSectorManager.Instance;
		if (map == null || map.AllShowMap)
			return;

		UIMgr.Instance.OnNotice();
		enabled = false;
	}

	protected void OnNoticeClosed()
	{
		MonoSingleton<NoticeManager>.Instance.Notice = null;
		if (_daily != null)
			_daily.enabled = true;
	}
}
