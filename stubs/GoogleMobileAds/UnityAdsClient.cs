// Stand-in for the Google Mobile Ads Unity Ads mediation plug-in (not the plug-in): the client type alone,
// as nothing calls a member of it.
namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    public interface IUnityAdsClient { }
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
    using GoogleMobileAds.Common.Mediation.UnityAds;

    public class UnityAdsClient : IUnityAdsClient
    {
        public static readonly UnityAdsClient Instance = new UnityAdsClient();

        UnityAdsClient() { }
    }
}
