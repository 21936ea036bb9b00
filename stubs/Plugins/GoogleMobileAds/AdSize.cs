// Stand-in for GoogleMobileAds.Api.AdSize (Google Mobile Ads SDK): a banner size in dp.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }

		public int Height { get; private set; }
	}
}
