// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): a banner that shows nothing
// and reports what it is asked.
namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) => Host.Report("[ads] banner created " + adUnitId + " at " + position);
        public void LoadAd(AdRequest request) => Host.Report("[ads] banner loaded");
        public void Show() => Host.Report("[ads] banner shown");
        public void Hide() => Host.Report("[ads] banner hidden");
    }
}
