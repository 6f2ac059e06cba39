// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): an ad request and its builder.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public List<string> TestDevices { get; }

		private AdRequest(List<string> testDevices)
		{
			TestDevices = testDevices;
		}

		public class Builder
		{
			private readonly List<string> m_testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				m_testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(new List<string>(m_testDevices));
			}
		}
	}
}
