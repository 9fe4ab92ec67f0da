/*
 * Returns the Android Unity Ads mediation client singleton.
 */
using GoogleMobileAds.Common.Mediation.UnityAds;

namespace GoogleMobileAds.Mediation {

	public class UnityAdsClientFactory {

		public static IUnityAdsClient UnityAdsInstance() {
			return GoogleMobileAds.Android.Mediation.UnityAds.UnityAdsClient.Instance;
		}
	}
}
