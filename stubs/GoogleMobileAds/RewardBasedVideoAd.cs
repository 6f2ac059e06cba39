// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the rewarded video loads at once and, shown, plays to its end and rewards.
using System;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		/// <summary>What the ad unit rewards for a video watched to its end.</summary>
		public const string RewardType = "Reward";
		public const double RewardAmount = 1;

		private static RewardBasedVideoAd s_instance;

		private bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new RewardBasedVideoAd();
				return s_instance;
			}
		}

		private RewardBasedVideoAd()
		{
		}

		public bool IsLoaded()
		{
			return m_loaded;
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_loaded = true;
			UnityEngine.Debug.Log("[Ads] rewarded video loaded for " + adUnitId);
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (!m_loaded)
			{
				UnityEngine.Debug.Log("[Ads] rewarded video not shown: none loaded");
				return;
			}
			m_loaded = false;
			UnityEngine.Debug.Log("[Ads] rewarded video shown to its end");
			OnAdRewarded?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
