// Stand-in for the Appodeal ad service on Android (no ads are fetched or shown): ads count as
// loaded once initialized; a non-skippable video reports shown, finished and closed(true) to its
// listener at once; an interstitial or a banner prints that it shows or hides.
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Android {
    public class AndroidAppodealClient : IAppodealAdsClient {
        readonly List<string> disabledNetworks = new List<string>();
        INonSkippableVideoAdListener videoListener;
        IBannerAdListener bannerListener;
        int initializedTypes;
        bool locationCheck = true;
        bool storageCheck = true;
        bool tabletBanners = true;
        bool resumed;

        public void initialize(string appKey, int adTypes) {
            initializedTypes = adTypes;
            Debug.Log("[Ads stand-in] initialized for app '" + appKey + "'");
        }

        public bool isLoaded(int adTypes) {
            return (initializedTypes & adTypes) == adTypes;
        }

        public void show(int adTypes) {
            if (!isLoaded(adTypes)) {
                return;
            }
            if (adTypes == Appodeal.NON_SKIPPABLE_VIDEO) {
                Debug.Log("[Ads stand-in] rewarded video shown to the end");
                videoListener?.onNonSkippableVideoShown();
                videoListener?.onNonSkippableVideoFinished();
                videoListener?.onNonSkippableVideoClosed(true);
            } else {
                Debug.Log("[Ads stand-in] interstitial shown");
            }
        }

        /// <summary>
        /// Ignores its position and placement arguments and, unlike show, skips the isLoaded check.
        /// </summary>
        public void showBannerView(int yAxis, int xGravity, string placement) {
            Debug.Log("[Ads stand-in] banner shown");
            bannerListener?.onBannerShown();
        }

        public void hideBannerView() {
            Debug.Log("[Ads stand-in] banner hidden");
        }

        public void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) {
            videoListener = listener;
        }

        public void setBannerCallbacks(IBannerAdListener listener) {
            bannerListener = listener;
        }

        public void disableNetwork(string network) {
            disabledNetworks.Add(network);
        }

        public void disableLocationPermissionCheck() {
            locationCheck = false;
        }

        public void disableWriteExternalStoragePermissionCheck() {
            storageCheck = false;
        }

        public void setTabletBanners(bool value) {
            tabletBanners = value;
        }

        public void onResume() {
            resumed = true;
        }
    }
}
