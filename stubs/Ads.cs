// Stand-in for the ad SDKs (AdMob, Chartboost, Unity Ads): banners, interstitials and a rewarded video that print what they show.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("banner");
		public static readonly AdSize SmartBanner = new AdSize("smart banner");
		readonly string name;

		AdSize(string name) => this.name = name;
		public override string ToString() => name;
	}

	public class AdRequest
	{
		public readonly List<string> TestDevices = new List<string>();

		public class Builder
		{
			readonly AdRequest request = new AdRequest();

			public Builder AddTestDevice(string deviceId)
			{
				request.TestDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() => request;
		}
	}

	public class BannerView
	{
		readonly string adUnitId;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Console.WriteLine("[ads] banner " + adUnitId + ": " + size + " at " + position);
		}

		public void LoadAd(AdRequest request) => Console.WriteLine("[ads] banner " + adUnitId + " loaded");
		public void Show() => Console.WriteLine("[ads] banner " + adUnitId + " shown");
		public void Hide() => Console.WriteLine("[ads] banner " + adUnitId + " hidden");
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> AdLoaded;

		public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

		/// <summary>
		/// Loading succeeds at once and raises AdLoaded synchronously in this stub; the real Google
		/// Mobile Ads SDK loads over the network and can fail.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Console.WriteLine("[ads] interstitial " + adUnitId + " loaded");
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			Console.WriteLine("[ads] interstitial " + adUnitId + (loaded ? " shown" : " not loaded"));
			loaded = false;
		}
	}
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;

		CBLocation(string name) => this.name = name;
		public override string ToString() => name;
	}

	/// <summary>The network caches its ads by itself, so each is ready from the start and again after it is shown.</summary>
	public static class Chartboost
	{
		public static void cacheInterstitial(CBLocation location) => Cache("interstitial", location);
		/// <summary>
		/// Always true in this stub, whereas the real Chartboost reports whether an interstitial
		/// has actually been cached.
		/// </summary>
		public static bool hasInterstitial(CBLocation location) => true;
		public static void showInterstitial(CBLocation location) => Show("interstitial", location);
		public static void cacheMoreApps(CBLocation location) => Cache("more apps", location);
		public static bool hasMoreApps(CBLocation location) => true;
		public static void showMoreApps(CBLocation location) => Show("more apps", location);

		static void Cache(string kind, CBLocation location) => Console.WriteLine("[ads] chartboost " + kind + " cached at " + location);
		static void Show(string kind, CBLocation location) => Console.WriteLine("[ads] chartboost " + kind + " shown at " + location);
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	/// <summary>Every video is ready and plays to its end.</summary>
	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode = false) =>
			Console.WriteLine("[ads] video ads started: " + appId + (testMode ? " (test mode)" : ""));

		public static bool isReady(string zoneId = null) => true;

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Console.WriteLine("[ads] video " + (zoneId ?? "default") + " played to its end");
			// Always reports Finished here; real Unity Ads passes the actual result, which can be
			// Skipped or Failed.
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
