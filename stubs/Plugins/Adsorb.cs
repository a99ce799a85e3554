// Stand-in for the Adsorb ad SDK (ad service): no ads are fetched; showing an interstitial writes one log line.
using System;
using UnityEngine;

public static class AdsorbAds
{
    public static void EnterGameScreen(string screen, bool flag)
    {
        Debug.Log("[ads] game screen " + screen);
    }

    public static void ShowInterstitialAd()
    {
        Debug.Log("[ads] interstitial shown");
    }
}

public static class AdsorbEvents
{
    public static event Action adsorbOnInterstitialAdDismissed;
    public static event Action adsorbOnInterstitialAdsAvailable;
    public static event Action adsorbOnInterstitialAdFailed;
}
