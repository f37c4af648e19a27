/*
 * Drives Google Mobile Ads banners and decides when interstitial and rewarded-video ads are due.
 * Scene loads set the state: build index 1 hides the banner and resets all counters, while any
 * higher index creates a fresh bottom banner and starts timing. Update adds up play time only
 * while a level is running. Callers then ask showInterstitial or showRewardedVideo whether enough
 * time has passed; the two share the interstitial counter, so a granted video also delays the next
 * interstitial. Ad open and close events are forwarded to AnalyticsManager.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Static, so this one switch gates every method here across scenes; when false, scene loads,
    /// timing and both show checks do nothing or return false.
    /// </summary>
    public static bool adsEnabled = true;
    /// <summary>
    /// Seconds of running gameplay since the last load of build index 1, compared against multiples
    /// of the configured intervals.
    /// </summary>
    private float secondsCounter;
    /// <summary>
    /// Multiplier for the interstitial interval; it starts at 0, so the first check passes as soon
    /// as the timer is at or above zero.
    /// </summary>
    private float interstitialShowCount;
    /// <summary>
    /// Starts at 1, so the first video needs one full video interval.
    /// </summary>
    private float videoShowCount = 1;
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private bool levelScene;

    void OnEnable()
    {
        Debug.Log("OnEnable called");
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        Debug.Log("OnDisable");
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        int sceneIndex = scene.buildIndex;
        if (adsEnabled)
        {
            // Index 1 is treated as the non-level scene: timing stops and the counters reset, so
            // the next level session starts fresh.
            if (sceneIndex == 1)
            {
                if (bannerView != null)
                {
                    bannerView.Hide();
                }

                secondsCounter = 0f;
                interstitialShowCount = 0f;
                videoShowCount = 1f;
                levelScene = false;
            }
            else if (sceneIndex > 1)
            {
                // adsEnabled was already checked above, so requestAndShowBanner always assigns
                // bannerView before Show is called.
                requestAndShowBanner();
                bannerView.Show();
                levelScene = true;
            }

            Debug.Log("AdsManager OnSceneLoaded");
        }
    }

    void Update()
    {
        if (levelScene && adsEnabled && LevelControl.gameRunning)
        {
            secondsCounter += Time.deltaTime;
        }
    }

    public bool showInterstitial()
    {
        if (adsEnabled)
        {
            Debug.Log("Show Interstitial");
            Debug.Log("Seconds Counter: " + secondsCounter);
            Debug.Log("Seconds Threshold: " +
                      (ProjectInitialiser.Instance.secondsToShowInterstitial * interstitialShowCount));
            // Example: with a 60 second interval and a count of 2, this needs 120 seconds; on
            // success the count rises, so the next threshold is 180.
            if (secondsCounter >= (ProjectInitialiser.Instance.secondsToShowInterstitial * interstitialShowCount))
            {
                Debug.Log("Show Interstitial True");
                interstitialShowCount = interstitialShowCount + 1;
                return true;
            }
        }

        return false;
    }

    public bool showRewardedVideo()
    {
        if (adsEnabled)
        {
            Debug.Log("Show Video");
            Debug.Log("Seconds Counter: " + secondsCounter);
            Debug.Log("Seconds Threshold: " + (ProjectInitialiser.Instance.secondsToShowVideo * videoShowCount));
            if (secondsCounter >= (ProjectInitialiser.Instance.secondsToShowVideo * videoShowCount))
            {
                Debug.Log("Show Video True");
                videoShowCount = videoShowCount + 1;
                // A granted video pushes the next interstitial back by two intervals, e.g. a count
                // of 1 becomes 3.
                interstitialShowCount = interstitialShowCount + 2f;
                return true;
            }
        }

        return false;
    }

    void requestAndShowBanner()
    {
        if (adsEnabled)
        {
            string adUnitId = ProjectInitialiser.Instance.banner_ADUnit_Android;
            AdRequest request = new AdRequest.Builder().Build();
            if (bannerView != null)
            {
                // Destroying the previous banner before replacing it keeps only one banner
                // instance alive across level loads.
                bannerView.Destroy();
            }
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            bannerView.OnAdOpening += bannerHandleOnAdOpen;
            bannerView.OnAdClosed += bannerHandleOnAdClosed;
            bannerView.OnAdLeavingApplication += bannerHandleOnAdLeavingApp;
            bannerView.LoadAd(request);
        }
    }

    void requestInterstitial()
    {
        if (adsEnabled)
        {
            string adUnitId = ProjectInitialiser.Instance.interstitial_ADUnit_Android;
            AdRequest request = new AdRequest.Builder().Build();
            interstitial = new InterstitialAd(adUnitId);
            interstitial.OnAdLoaded += interstitialHandleOnAdLoaded;
            interstitial.OnAdOpening += interstitialHandleOnAdOpen;
            interstitial.OnAdClosed += interstitialHandleOnAdClosed;
            interstitial.OnAdLeavingApplication += interstitialHandleOnAdLeavingApp;
            interstitial.LoadAd(request);
        }
    }

    void bannerHandleOnAdOpen(object sender, System.EventArgs e)
    {
        AnalyticsManager.adOpened("Banner");
    }

    void bannerHandleOnAdLeavingApp(object sender, System.EventArgs e)
    {
    }

    void bannerHandleOnAdClosed(object sender, System.EventArgs e)
    {
        AnalyticsManager.adFinished("Banner", true);
    }

    void interstitialHandleOnAdLoaded(object sender, System.EventArgs e)
    {
    }

    void interstitialHandleOnAdOpen(object sender, System.EventArgs e)
    {
        AnalyticsManager.adOpened("Interstitial");
    }

    void interstitialHandleOnAdLeavingApp(object sender, System.EventArgs e)
    {
    }

    void interstitialHandleOnAdClosed(object sender, System.EventArgs e)
    {
        AnalyticsManager.adFinished("Interstitial", true);
    }
}
