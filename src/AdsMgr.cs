using Ads;
using UnityEngine;

/// <summary>
/// The game's ads wrapper: a banner, interstitial (popup) ads and rewarded videos. Each shown ad is
/// loaded again for the next time.
/// </summary>
public class AdsMgr
{
	protected static AdsMgr _inst;
	public static AdsMgr Inst
	{
		get
		{
			if(_inst == null)
			{
				_inst = new AdsMgr();
				AdNetwork.Init();
			}
			return _inst;
		}
	}

	protected eAdPos _bannerPos = eAdPos.Top;

	public void InitBanners(eAdPos pos)
	{
		_bannerPos = pos;
		AdNetwork.Load(AdFormat.Banner);
	}

	public void InitVedioAds()
	{
		AdNetwork.Load(AdFormat.RewardedVideo);
		AdNetwork.Load(AdFormat.Interstitial);
	}

	public bool IsReadyVedioAds()
	{
		return AdNetwork.IsReady(AdFormat.RewardedVideo);
	}

	public bool IsReadyPopupAds()
	{
		return AdNetwork.IsReady(AdFormat.Interstitial);
	}

	// callback(true) only when a video was watched to the end.
	public void ShowVideo(System.Action<bool> callback)
	{
		AdNetwork.Show(AdFormat.RewardedVideo, (complete) =>
		{
			AdNetwork.Load(AdFormat.RewardedVideo);
			if(callback != null)
				callback(complete);
		});
	}

	public void ShowpopAds()
	{
		AdNetwork.Show(AdFormat.Interstitial, (complete) => AdNetwork.Load(AdFormat.Interstitial));
	}

	public void ShowBannerAds()
	{
		AdNetwork.ShowBanner(_bannerPos.ToString());
	}

	public void HideBannerAds()
	{
		AdNetwork.HideBanner();
	}
}
