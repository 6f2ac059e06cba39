// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the banner loads at once and keeps whether it is shown.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private readonly string m_adUnitId;

		public AdSize Size { get; }
		public AdPosition Position { get; }
		public bool IsShown { get; private set; }

		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			m_adUnitId = adUnitId;
			Size = size;
			Position = position;
		}

		public void LoadAd(AdRequest request)
		{
			IsShown = true;
			UnityEngine.Debug.Log("[Ads] banner loaded and shown for " + m_adUnitId + " at " + Position);
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			IsShown = true;
			UnityEngine.Debug.Log("[Ads] banner shown");
		}

		public void Hide()
		{
			IsShown = false;
			UnityEngine.Debug.Log("[Ads] banner hidden");
		}
	}
}
