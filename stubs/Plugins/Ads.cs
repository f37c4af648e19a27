// Ad stand-ins: Google Mobile Ads (banner and interstitial state, printed), the interstitial and
// rewarded-video plug-in behind Advertisements.Instance, and AppLovin. No ad network is reached.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdPosition position;
        public event EventHandler<EventArgs> OnAdOpening, OnAdClosed, OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; this.position = position; }
        public void LoadAd(AdRequest request) => Console.WriteLine("ad: banner " + adUnitId + " loaded");
        /// <summary>The banner on screen, if any.</summary>
        public static BannerView shown;

        public void Show() { shown = this; Console.WriteLine("ad: banner shown at " + position); }
        public void Hide() { if (shown == this) shown = null; Console.WriteLine("ad: banner hidden"); }
        public void Destroy() { if (shown == this) shown = null; Console.WriteLine("ad: banner destroyed"); }

        /// <summary>A player's tap: opens the banner's ad, holds it open as a shown ad is, then closes it.</summary>
        public void Tap()
        {
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Advertisements.Instance.Play("banner's ad", () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("ad: interstitial " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Holds a shown ad open for some seconds of game time, then closes it.</summary>
    public class AdPlayer : MonoBehaviour
    {
        public const float openSeconds = 3;

        internal IEnumerator play(string kind, Action closed)
        {
            Console.WriteLine("ad: " + kind + " shown");
            yield return new WaitForSeconds(openSeconds);
            Console.WriteLine("ad: " + kind + " closed");
            closed();
        }
    }
}

public class Advertisements
{
    public static readonly Advertisements Instance = new Advertisements();
    AdPlayer player;

    public void Initialize()
    {
        var g = new GameObject("AdPlayer");
        UnityEngine.Object.DontDestroyOnLoad(g);
        player = g.AddComponent<AdPlayer>();
        Console.WriteLine("ad: interstitial and video SDK initialized");
    }

    internal void Play(string kind, Action closed) => player.StartCoroutine(player.play(kind, closed));

    public void ShowInterstitial(Action closed) => Play("interstitial", closed);

    /// <summary>The video is always watched to the end.</summary>
    public void ShowRewardedVideo(Action<bool> closed) => Play("rewarded video", () => closed(true));
}

public class AppLovin
{
    static readonly AppLovin plugin = new AppLovin();
    public static AppLovin getDefaultPlugin() => plugin;
    public void setSdkKey(string key) => Console.WriteLine("ad: AppLovin SDK key " + key);
    public static void InitializeSdk() => Console.WriteLine("ad: AppLovin SDK initialized");
}
