// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the SDK start, the ad sizes and positions, and the event arguments.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
			UnityEngine.Debug.Log("[Ads] Mobile Ads initialized for app " + appId);
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition
	{
		Top,
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}
}
