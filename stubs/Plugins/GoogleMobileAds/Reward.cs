// Stand-in for GoogleMobileAds.Api.Reward (Google Mobile Ads SDK): what a watched rewarded video gives.
using System;

namespace GoogleMobileAds.Api
{
	public class Reward : EventArgs
	{
	}
}
