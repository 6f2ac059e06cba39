// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): an ad request and its builder.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public Builder AddTestDevice(string deviceId)
			{
				UnityEngine.Debug.Log("[Ads] test ads requested for device " + deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
