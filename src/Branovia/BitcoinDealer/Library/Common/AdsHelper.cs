/*
 * Wraps the Appodeal SDK for one Unity component. Start configures and initializes interstitial,
 * banner and non-skippable video ads, and registers this component to receive the video and banner
 * events. PlayVideo stores a caller's callback and asks the SDK to show a video. When the SDK
 * reports the video closed, the callback is handed to ThreadHelper.Enqueue and runs only if the
 * video finished. Loading any scene clears the stored callback, so a callback stored before a
 * scene change is not invoked afterwards.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

using UnityEngine;
using UnityEngine.SceneManagement;


namespace Branovia.BitcoinDealer.Library.Common
{
    public class AdsHelper : MonoBehaviour, INonSkippableVideoAdListener, IBannerAdListener
    {

        #region Fields

        [SerializeField] private string _iosAppodealId;
        [SerializeField] private string _androidAppodealId;

        private VideoShownHandler _onVideoShown;
        /// <summary>
        /// Fetched lazily from the same GameObject in PlayVideo. onNonSkippableVideoClosed
        /// dereferences it, so close events are handled only after PlayVideo has run at least once.
        /// </summary>
        private volatile ThreadHelper _threadHelper;
        /// <summary>
        /// Set only at the end of Start. Until then SetBannerVisible records the state without
        /// calling the SDK.
        /// </summary>
        private bool _initialized;
        private bool _bannerVisible;

        #endregion


        #region Public Methods

        void Start()
        {
            Debug.Log("[AdsHelper] Start : ");


            // All configuration calls come before Appodeal.initialize in this method. The two
            // callback registrations make this component the listener for video and banner events.
            Appodeal.disableLocationPermissionCheck();
            Appodeal.disableWriteExternalStoragePermissionCheck();
            Appodeal.setNonSkippableVideoCallbacks(this);
            Appodeal.setBannerCallbacks(this);
            Appodeal.disableNetwork("startapp");
            Appodeal.setTabletBanners(false);
            // The ad types are bit flags combined with OR, so one call initializes all three.
            Appodeal.initialize(_androidAppodealId, Appodeal.INTERSTITIAL | Appodeal.BANNER_VIEW | Appodeal.NON_SKIPPABLE_VIDEO);

            _initialized = true;

            // Reapplies the stored banner state now that _initialized is true.
            SetBannerVisible(_bannerVisible);
        }


        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so a disabled helper is not called on later
            // scene loads.
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }


        private void OnApplicationFocus(bool hasFocus) {
            // Only regaining focus triggers onResume; losing focus does nothing.
            if(hasFocus) {
                Appodeal.onResume();
            }
        }


        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }


        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            // Drops any pending callback, so a video that closes after the scene change invokes
            // nothing.
            _onVideoShown = null;
        }


        public void SetBannerVisible(bool bannerVisible)
        {
            bannerVisible = false;
            Debug.Log("[AdsHelper] SetBannerVisible : " + bannerVisible);
            if(_initialized)
            {
                if (bannerVisible)
                {
                    Appodeal.showBannerView(Screen.currentResolution.height, Appodeal.BANNER_HORIZONTAL_SMART, string.Empty);
                }
                else
                {
                    Appodeal.hideBannerView();
                }
            }
            _bannerVisible = bannerVisible;
        }


        public void ShowInterstitial()
        {
            // Shows only when an interstitial is already loaded; otherwise the call does nothing.
            if(Appodeal.isLoaded(Appodeal.INTERSTITIAL)) {
                Appodeal.show(Appodeal.INTERSTITIAL);
            }
        }


        public void PlayVideo(VideoShownHandler callback)
        {
            if(_threadHelper == null) {
                _threadHelper = GetComponent<ThreadHelper>();
            }
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
            // A second PlayVideo before the close event replaces the stored callback, so only the
            // latest caller is notified.
            _onVideoShown = callback;
        }


        #endregion


        #region  INonSkippableVideoAdListener

        public void onNonSkippableVideoLoaded()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoLoaded : ");
        }


        public void onNonSkippableVideoFailedToLoad()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoFailedToLoad : ");
        }


        public void onNonSkippableVideoShown()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoShown : ");
        }


        public void onNonSkippableVideoFinished()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoFinished : ");
        }


        public void onNonSkippableVideoClosed(bool finished)
        {
            Debug.Log("[Appodeal] onNonSkippableVideoClosed : " + finished);

            // The work is queued rather than run inside the listener. It reads _onVideoShown when
            // it executes, so a scene load in between cancels the callback.
            _threadHelper.Enqueue(() => {
                // A video closed early, with finished false, clears the callback without invoking
                // it.
                if (_onVideoShown != null && finished) {
                    _onVideoShown();
                }
                _onVideoShown = null;
            });
        }

        #endregion


        #region  IBannerAdListener

        public void onBannerLoaded(bool isPrecache) {
            Debug.Log("[Appodeal] onBannerLoaded : " + isPrecache);
        }


        public void onBannerFailedToLoad()
        {
            Debug.Log("[Appodeal] onBannerFailedToLoad : ");
        }


        public void onBannerShown()
        {
            Debug.Log("[Appodeal] onBannerShown : ");
        }


        public void onBannerClicked()
        {
            Debug.Log("[Appodeal] onBannerClicked : ");
        }

        #endregion


        #region Callbacks

        public delegate void VideoShownHandler();

        #endregion

    }
}
