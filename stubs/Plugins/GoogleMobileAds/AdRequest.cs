// Stand-in for GoogleMobileAds.Api.AdRequest (Google Mobile Ads SDK): the targeting of an ad load,
// made with AdRequest.Builder. The stand-in keeps it and shows nothing.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		/// <summary>The test-device id that stands for the emulator.</summary>
		public const string TestDeviceSimulator = "SIMULATOR";

		private readonly List<string> testDevices;
		private readonly List<string> keywords;

		private AdRequest(Builder pBuilder)
		{
			testDevices = new List<string>(pBuilder.testDevices);
			keywords = new List<string>(pBuilder.keywords);
		}

		public class Builder
		{
			internal readonly List<string> testDevices = new List<string>();
			internal readonly List<string> keywords = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public Builder AddKeyword(string keyword)
			{
				keywords.Add(keyword);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(this);
			}
		}
	}
}
