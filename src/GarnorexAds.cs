using UnityEngine;
using EasyMobile;

/// <summary>
/// The game's ads, reached through instance from any screen.
/// </summary>
public class GarnorexAds : MonoBehaviour
{
    public static GarnorexAds instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowInterstitial()
    {
        Advertising.ShowInterstitialAd();
    }
}
