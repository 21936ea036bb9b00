// Stand-in for AdColonyAds (the AdColony ad network's wrapper): the scripts only create one and
// never call it, so it has nothing and shows nothing.
public class AdColonyAds
{
}
