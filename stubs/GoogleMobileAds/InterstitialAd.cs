// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the interstitial loads at once and, shown, plays and closes (nothing in the game listens to its showing).
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private readonly string m_adUnitId;
		private bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			m_loaded = true;
			UnityEngine.Debug.Log("[Ads] interstitial loaded for " + m_adUnitId);
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (!m_loaded)
			{
				UnityEngine.Debug.Log("[Ads] interstitial not shown: none loaded");
				return;
			}
			m_loaded = false;
			UnityEngine.Debug.Log("[Ads] interstitial shown and closed");
		}
	}
}
