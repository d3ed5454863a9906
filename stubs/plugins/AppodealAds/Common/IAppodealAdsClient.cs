// Stand-in for the Appodeal ads plug-in's common interfaces: the client that a platform gives and
// the listeners that its ads report to.
namespace AppodealAds.Unity.Common {
    /// <summary>
    /// Holds only the calls that the game makes; the plug-in's real client interface also has
    /// caching, other ad callbacks and more settings.
    /// </summary>
    public interface IAppodealAdsClient {
        void initialize(string appKey, int adTypes);
        bool isLoaded(int adTypes);
        void show(int adTypes);
        void showBannerView(int yAxis, int xGravity, string placement);
        void hideBannerView();
        void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener);
        void setBannerCallbacks(IBannerAdListener listener);
        void disableNetwork(string network);
        void disableLocationPermissionCheck();
        void disableWriteExternalStoragePermissionCheck();
        void setTabletBanners(bool value);
        void onResume();
    }

    public interface INonSkippableVideoAdListener {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool finished);
    }

    public interface IBannerAdListener {
        void onBannerLoaded(bool isPrecache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }
}
