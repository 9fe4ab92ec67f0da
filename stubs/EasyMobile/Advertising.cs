// Stand-in for the EasyMobile ad plug-in (not EasyMobile): ads are not rebuilt here, a request is only logged.
using UnityEngine;

namespace EasyMobile
{
    public static class Advertising
    {
        public static void ShowInterstitialAd() => Debug.Log("EasyMobile stand-in: interstitial ad requested");
    }
}
