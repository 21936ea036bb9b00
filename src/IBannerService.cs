/// <summary>
/// Two calls, with no arguments or results, to show or hide a banner.
/// </summary>
public interface IBannerService
{
    void ShowBanner();
    void HideBanner();
}
