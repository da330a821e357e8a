// Stand-in for Google Mobile Ads (not the SDK): no ad service is reached; a banner only says
// what it would show.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize { Banner }
    public enum AdPosition { Top }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly string unit;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { unit = adUnitId; }
        public void LoadAd(AdRequest request) => Debug.Log("[ad] banner " + unit);
        public void Hide() => Debug.Log("[ad] banner hidden");
    }

    public class InterstitialAd { }
}
