// Stands in for the maker's AzureAdMobAds (Google Mobile Ads wrapper): shows no ads, keeps whether a banner would show.
using UnityEngine;

public class AzureAdMobAds : MonoBehaviour
{
    public bool BannerShown { get; private set; }

    public void ShowBanner() { BannerShown = true; }

    public void HideBanner() { BannerShown = false; }

    public void ShowInterstitial() { Debug.Log("AdMob: interstitial (no ads)"); }

    // No ads are loaded, so there is nothing to refresh.
    public void RefreshAds() { }
}
