using System;
using System.Collections;
using UnityEngine;
using WeSdk.Api;

/// <summary>
/// Scene-wide entry point for ads; Instance is set in Awake, so it is null until then, and the last
/// Awake to run wins.
/// </summary>
public class AdManager : MonoBehaviour
{

    public static AdManager Instance;

    private RewardedVideoAd rewardedVideoAd;
    private InterstitialAd interstitialAd;
    private Action<bool> onVideoResult;

    private string appId = "YOUR_WESDK_APP_ID";
    private string rewardedVideoId= "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
    private string interstitialId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// One cached 40-second wait, in scaled game time, shared by every cooldown run.
    /// </summary>
    private WaitForSeconds WaitForXSeconds = new WaitForSeconds(40);
    /// <summary>
    /// Starts true, so no interstitial can show until the first 40-second wait has ended.
    /// </summary>
    private bool waitForInterstitial = true;

    private void Awake()
    {
        Instance = this;
        WeSDK.SetGdprConsent(true);
        WeSDK.Init(appId);
        RequestrewardedVideo();
        RequestInterstitial();

        // The cooldown starts at launch, not after the first ad.
        StartCoroutine(WaitForInterstitial());
    }

    private IEnumerator WaitForInterstitial()
    {
        waitForInterstitial = true;
        yield return WaitForXSeconds;
        Debug.Log("WaitForInterstitial done.");
        waitForInterstitial = false;
        yield return null;
    }

    public void ShowInterstitial()
    {
        // The call does nothing unless an ad is loaded and the cooldown has ended.
        if (interstitialAd.IsReady() && !waitForInterstitial)
        {
            interstitialAd.Show();
            // Restarting the cooldown keeps interstitials at least 40 seconds apart.
            StartCoroutine(WaitForInterstitial());
        }
    }


    private void RequestInterstitial()
    {
        this.interstitialAd = new InterstitialAd(interstitialId);

        // Called when an ad request has successfully loaded.
        interstitialAd.OnAdLoaded += HandleOnInterstitialAdLoaded;
        // Called when an ad request failed to load.
        interstitialAd.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
        // Called when the ad is showing.
        interstitialAd.OnAdShown += HandleOnInterstitialAdShown;
        // Called when the ad is clicked.
        interstitialAd.OnAdClicked += HandleOnInterstitialAdClicked;
        // Called when the user returns from the app after an ad click.
        interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
        // Load the interstitial ad.   
        interstitialAd.LoadAd();
    }
    #region Interstitial Callback handlers

    public void HandleOnInterstitialAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleOnAdLoaded event received");
    }

    public void HandleOnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleOnAdFailedToLoad event received with error: " + args.AdError);
        // Retry the load at once so an ad can be ready for the next ShowInterstitial.
        interstitialAd.LoadAd();
    }

    public void HandleOnInterstitialAdShown(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleOnAdShown event received");
    }

    public void HandleOnInterstitialAdClicked(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleOnAdClicked event received");
    }

    public void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleOnAdClosed event received");
        // A shown interstitial is used up, so the next one is loaded on close.
        interstitialAd.LoadAd();
    }

    #endregion

    private void RequestrewardedVideo()
    {
        // Create a new rewarded ad instance.
        this.rewardedVideoAd = new RewardedVideoAd(rewardedVideoId);
        // Called when an ad request has successfully loaded.
        rewardedVideoAd.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        rewardedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when the ad is showing.
        rewardedVideoAd.OnAdShown += HandleOnAdShown;
        // Called when the ad is clicked.
        rewardedVideoAd.OnAdClicked += HandleOnAdClicked;
        // Called when the user returns from the app after an ad click.
        rewardedVideoAd.OnAdClosed += HandleOnAdClosed;
        // Called when the video starts.
        rewardedVideoAd.OnVideoStarted += HandleOnVideoStarted;
        // Called when the ad is completed.
        rewardedVideoAd.OnVideoCompleted += HandleOnVideoCompleted;
        // Called when the user should be rewarded for watching a video.
        rewardedVideoAd.OnRewarded += HandleOnRewarded;
        // Called when the ad failed to load user reward.
        rewardedVideoAd.OnRewardFailed += HandleOnRewardFailed;

        // Load the rewarded vide ad.
        rewardedVideoAd.LoadAd();
    }

    #region RewardedVideo callback handlers

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Replaces any earlier callback. The result comes later: true from HandleOnRewarded, false
    /// from HandleOnRewardFailed.
    /// </summary>
    public void ShowRewardedVideo(Action<bool> result)
    {
        this.onVideoResult = result;
        this.rewardedVideoAd.Show();
    }


    /// <summary>
    /// The null check covers calls made before Awake has created the ad.
    /// </summary>
    public bool IsRewardVideoAvailable()
    {
        if (rewardedVideoAd != null)
            return rewardedVideoAd.IsReady();

        return false;
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleOnAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleOnAdFailedToLoad event received with error: " + args.AdError);
        // Retry at once so IsRewardVideoAvailable can become true again.
        rewardedVideoAd.LoadAd();
    }

    public void HandleOnAdShown(object sender, EventArgs args)
    {
        Debug.Log("HandleOnAdShown event received");
    }

    public void HandleOnAdClicked(object sender, EventArgs args)
    {
        Debug.Log("HandleOnAdClicked event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleOnAdClosed event received");
        // A shown rewarded video is used up, so the next one is loaded on close.
        rewardedVideoAd.LoadAd();
    }

    public void HandleOnVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("HandleOnVideoStarted event received");
    }

    public void HandleOnVideoCompleted(object sender, EventArgs args)
    {
        Debug.Log("HandleOnVideoCompleted event received");
    }

    public void HandleOnRewarded(object sender, RewardedEventArgs args)
    {
        Debug.Log("HandleOnRewarded event received for: " + "Rewarded");
        // Null when ShowRewardedVideo has not been called yet.
        if (onVideoResult != null)
            onVideoResult(true);
    }

    public void HandleOnRewardFailed(object sender, EventArgs args)
    {
        Debug.Log("HandleOnRewardFailed event received");

        if (onVideoResult != null)
            onVideoResult(false);
    }
    #endregion
}
