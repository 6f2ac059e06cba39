// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the banner loads and shows at once; showing and hiding are logged.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private readonly string m_adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			m_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			UnityEngine.Debug.Log("[Ads] banner loaded and shown for " + m_adUnitId);
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			UnityEngine.Debug.Log("[Ads] banner shown");
		}

		public void Hide()
		{
			UnityEngine.Debug.Log("[Ads] banner hidden");
		}
	}
}
