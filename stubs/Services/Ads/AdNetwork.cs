// Stand-in for the ad network SDK: loads nothing, so no ad is ever ready; only a test may mark
// an ad ready (SetTestReady). Showing a ready ad consumes it and reports it watched.
using System;
using System.Collections.Generic;

namespace Ads
{
	public enum AdFormat { Banner, Interstitial, RewardedVideo }

	public static class AdNetwork
	{
		static readonly HashSet<AdFormat> _ready = new HashSet<AdFormat>();
		static readonly HashSet<AdFormat> _requested = new HashSet<AdFormat>();

		public static bool IsInitialized { get; private set; }
		public static bool BannerVisible { get; private set; }
		public static string BannerPosition { get; private set; }
		public static int Shown { get; private set; }

		public static void Init() { IsInitialized = true; }

		// Requests an ad; the stand-in has none to fill it with.
		public static void Load(AdFormat format) { _requested.Add(format); }
		public static bool IsRequested(AdFormat format) { return _requested.Contains(format); }

		public static bool IsReady(AdFormat format) { return IsInitialized && _ready.Contains(format); }

		// done(true) when the ad was shown to the end; false when none was ready.
		public static void Show(AdFormat format, Action<bool> done)
		{
			bool ok = IsReady(format);
			if (ok) { _ready.Remove(format); Shown++; }
			if (done != null) done(ok);
		}

		public static void ShowBanner(string position)
		{
			BannerPosition = position;
			BannerVisible = IsReady(AdFormat.Banner);
		}

		public static void HideBanner() { BannerVisible = false; }

		// Test hook: marks one ad of a format ready (or not).
		public static void SetTestReady(AdFormat format, bool ready)
		{
			if (ready) _ready.Add(format); else _ready.Remove(format);
		}
	}
}
