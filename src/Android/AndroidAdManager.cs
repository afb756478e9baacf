/*
 * Shows a bottom banner ad through the Google Mobile Ads BannerView and keeps the object alive
 * across scene loads. Start builds the banner and an empty request, subscribes to its events,
 * requests a first load and hides the banner at once. Show and the leaving-application event both
 * ask LoadAd for a fresh ad. LoadAd is throttled by a countdown that Update lowers every frame, so
 * at most one load request goes out per 60 seconds.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Assets.Scripts.Android
{
    public class AndroidAdManager : MonoBehaviour
    {
        private const string adUnitID = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        public static AndroidAdManager Instance { get; private set; }


        private void Start()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            // Keeps this component's object through scene changes, so the banner and its event
            // handlers are created only once.
            DontDestroyOnLoad(this);

            Init();
        }

        private void Init()
        {
            bannerView = new BannerView(adUnitID, AdSize.Banner, AdPosition.Bottom);

            // Create an empty ad request.
            adRequest = new AdRequest.Builder().Build();

            bannerView.OnAdLoaded += BannerView_OnAdLoaded;
            bannerView.OnAdFailedToLoad += BannerView_OnAdFailedToLoad;
            bannerView.OnAdLeavingApplication += BannerView_OnAdLeavingApplication;

            LoadAd();

            // Loading and then hiding keeps the ad ready but out of sight until Show is called.
            Hide();
        }

        void BannerView_OnAdLeavingApplication(object sender, EventArgs e)
        {
            LoadAd();
        }

        public void Show()
        {
            LoadAd();

            // The banner is shown even when LoadAd skipped the request, in which case it displays
            // the ad loaded earlier.
            bannerView.Show();
        }

        void BannerView_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            count = true;
        }

        void BannerView_OnAdLoaded(object sender, EventArgs e)
        {
            count = true;
        }

        private float reloadAd = 0;
        // Load ad from each 60s
        public void LoadAd()
        {
            // reloadAd starts at 0, so the first call loads. It is then set to 60 and Update
            // subtracts each frame's time. A Show 30 seconds later finds 30 left and skips, and a
            // call after 60 seconds loads again.
            if (reloadAd > 0)
                return;
            reloadAd = 60;
            bannerView.LoadAd(adRequest);
        }

        void Update()
        {
            reloadAd -= Time.deltaTime;
        }
        private BannerView bannerView;

        private AdRequest adRequest;

        private bool count = false;

        public void Hide()
        {
            bannerView.Hide();
        }
    }
}
