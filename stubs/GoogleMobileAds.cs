// Stand-in for the ad network SDK (GoogleMobileAds.Api and its AppLovin mediation), written from the
// callers in src/. No network and nothing drawn: a request loads at once, or fails when a test sets
// AdNetwork.FailLoading; events are raised synchronously; each load, failure, hide, destroy and show prints a line.
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace GoogleMobileAds.Api
{
	/// <summary>The stand-in network's state, for the host's reset and for tests to observe.</summary>
	public static class AdNetwork
	{
		public static bool FailLoading;
		public static BannerView LastBanner { get; internal set; }
		public static AdRequest LastRequest { get; internal set; }
		public static int BannerLoads { get; internal set; }

		internal static void Reset()
		{
			FailLoading = false;
			LastBanner = null;
			LastRequest = null;
			BannerLoads = 0;
			RewardBasedVideoAd.s_Instance = null;
		}
	}

	public class AdRequest
	{
		public IReadOnlyDictionary<string, string> Extras { get; }

		private AdRequest(Dictionary<string, string> extras) { Extras = extras; }

		public class Builder
		{
			private readonly Dictionary<string, string> m_Extras = new Dictionary<string, string>();

			// Every ad here is a test ad, so the device id changes nothing.
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddExtra(string key, string value) { m_Extras[key] = value; return this; }
			public AdRequest Build() { return new AdRequest(new Dictionary<string, string>(m_Extras)); }
		}
	}

	public sealed class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
		private AdSize() {}
	}

	public enum AdPosition { Top }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public bool IsLoaded { get; private set; }
		public bool IsHidden { get; private set; }
		private readonly string m_UnitId;

		public BannerView(string unitId, AdSize size, AdPosition position)
		{
			m_UnitId = unitId;
			AdNetwork.LastBanner = this;
		}

		public void LoadAd(AdRequest request)
		{
			AdNetwork.LastRequest = request;
			AdNetwork.BannerLoads++;
			if (AdNetwork.FailLoading)
			{
				Debug.Log("[ads] banner " + m_UnitId + " failed to load");
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			IsLoaded = true;
			Debug.Log("[ads] banner " + m_UnitId + " loaded");
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Hide()
		{
			IsHidden = true;
			Debug.Log("[ads] banner " + m_UnitId + " hidden");
		}

		public void Destroy()
		{
			Debug.Log("[ads] banner " + m_UnitId + " destroyed");
		}
	}

	public class RewardBasedVideoAd
	{
		internal static RewardBasedVideoAd s_Instance;
		public static RewardBasedVideoAd Instance { get { return s_Instance ??= new RewardBasedVideoAd(); } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private bool m_Loaded;

		private RewardBasedVideoAd() {}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			AdNetwork.LastRequest = request;
			if (AdNetwork.FailLoading)
			{
				Debug.Log("[ads] rewarded ad " + adUnitId + " failed to load");
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			m_Loaded = true;
			Debug.Log("[ads] rewarded ad " + adUnitId + " loaded");
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return m_Loaded; }

		// A shown ad is used up; the caller loads the next one.
		public void Show()
		{
			if (!m_Loaded)
			{
				Debug.Log("[ads] rewarded ad not loaded, nothing shown");
				return;
			}
			m_Loaded = false;
			Debug.Log("[ads] rewarded ad shown");
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
	public static class AppLovin
	{
		// There is no mediated network here, so there is nothing to set up.
		public static void Initialize() { Debug.Log("[ads] AppLovin mediation initialized"); }
	}
}
