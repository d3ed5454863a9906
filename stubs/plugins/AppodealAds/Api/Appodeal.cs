// Stand-in for the Appodeal ads plug-in's static API: each call is handed on to the client that
// AppodealAdsClientFactory.GetAppodealAdsClient() gives (AndroidAppodealClient, the ad service
// stand-in).
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api {
    public class Appodeal {
        public const int INTERSTITIAL = 3;
        public const int BANNER_VIEW = 64;
        public const int NON_SKIPPABLE_VIDEO = 256;
        public const int BANNER_HORIZONTAL_SMART = -1;

        static IAppodealAdsClient client;

        static IAppodealAdsClient Client {
            get { return client ?? (client = AppodealAdsClientFactory.GetAppodealAdsClient()); }
        }

        public static void initialize(string appKey, int adTypes) { Client.initialize(appKey, adTypes); }
        public static bool isLoaded(int adTypes) { return Client.isLoaded(adTypes); }
        public static void show(int adTypes) { Client.show(adTypes); }
        public static void showBannerView(int yAxis, int xGravity, string placement) { Client.showBannerView(yAxis, xGravity, placement); }
        public static void hideBannerView() { Client.hideBannerView(); }
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { Client.setNonSkippableVideoCallbacks(listener); }
        public static void setBannerCallbacks(IBannerAdListener listener) { Client.setBannerCallbacks(listener); }
        public static void disableNetwork(string network) { Client.disableNetwork(network); }
        public static void disableLocationPermissionCheck() { Client.disableLocationPermissionCheck(); }
        public static void disableWriteExternalStoragePermissionCheck() { Client.disableWriteExternalStoragePermissionCheck(); }
        public static void setTabletBanners(bool value) { Client.setTabletBanners(value); }
        public static void onResume() { Client.onResume(); }
    }
}
