/*
 * Serves rewarded videos and interstitials through the Audience Network SDK as one IAdProvider.
 * Each load replaces the ad object and wires callbacks that set the loaded flags and track
 * completion and closing. When nothing is loaded and the last request is over 30 seconds old, the
 * readiness checks start a new load. Showing a rewarded video stores the caller's two callbacks,
 * and the close handler later runs one of them.
 */
using System;
using UnityEngine;

public class FacebookAdProvider : MonoBehaviour, IAdProvider {
    AudienceNetwork.InterstitialAd interstitialAd;
    AudienceNetwork.RewardedVideoAd rewardedVideoAd;

    /// <summary>
    /// The load callbacks set these flags; they are cleared when an ad is shown or closed, and the
    /// readiness checks report them.
    /// </summary>
    private bool isRewardedLoaded = false, isinterstitialLoaded = false;
    /// <summary>
    /// didClose is shared by both ad types, so closing either one affects the activity-destroyed
    /// checks of both.
    /// </summary>
    bool didClose = false, didComplete = false;

    private Action _onVideoViewEvent;
    private Action _onAdFailedOrSkipEvent;

    // replace with your own placement id before publishing
    private const string RewardedID = "YOUR_REWARDED_PLACEMENT_ID";
    private const string InterstitialID = "YOUR_INTERSTITIAL_PLACEMENT_ID";
    /// <summary>
    /// Loads of both kinds record their time here, so reloading one type also delays the retry of
    /// the other.
    /// </summary>
    private float m_lastServerRequest = 0;

    /// <summary>
    /// Initialise Facebook Ads
    /// </summary>
    public void Initialize() {
        // Both loads start at once, and the second one sets the request time.
        LoadRewardedVideo();
        LoadInterstitial();
    }
    
    public bool IsAdAvailable()
    {
        // For example, after a request at 10 seconds with no ad loaded, the next retry is allowed
        // only after 40 seconds of real time.
        if (!isRewardedLoaded && Time.realtimeSinceStartup - m_lastServerRequest > 30f)
        {
            LoadRewardedVideo();
        }
        return isRewardedLoaded;
    }
    
    public void LoadRewardedVideo()
    {
        m_lastServerRequest = Time.realtimeSinceStartup;
            
        Debug.Log("Facebook: Try Load Rewarded");
        
        // Every load builds a new ad object and replaces the previous one, disposed, along with its
        // callbacks.
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }
        rewardedVideoAd = new AudienceNetwork.RewardedVideoAd(RewardedID);
        rewardedVideoAd.Register(this.gameObject);
        rewardedVideoAd.RewardedVideoAdDidLoad = delegate() {
            Debug.Log("RewardedVideo ad loaded.");
            // Resetting the flags here clears the state of an earlier view before this ad can be
            // shown.
            isRewardedLoaded = true;
            didClose = false;
            didComplete = false;
        };

        // A failed load leaves isRewardedLoaded false, so IsAdAvailable tries again after the
        // 30-second wait.
        rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate(string error) {
            Debug.Log("RewardedVideo ad failed to load with error: " + error);
        };

        rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate() {
            Debug.Log("RewardedVideo ad logged impression.");
        };

        rewardedVideoAd.RewardedVideoAdDidClick = delegate() {
            Debug.Log("RewardedVideo ad clicked.");

        };

        rewardedVideoAd.RewardedVideoAdComplete = delegate() {
            Debug.Log("RewardedVideo ad completed.");
            didComplete = true;
        };

        rewardedVideoAd.RewardedVideoAdDidSucceed = delegate() {
            Debug.Log("Rewarded video ad validated by server");
            // A view validated by the server counts as watched; the close runs the success callback.
            didComplete = true;
        };

        rewardedVideoAd.RewardedVideoAdDidFail = delegate() {
            Debug.Log("Rewarded video ad not validated, or no response from server");
              didComplete = false;
        };

        rewardedVideoAd.RewardedVideoAdDidClose = delegate()
        {
            // The success callback runs once, on close, for a view watched to its end; a skipped
            // view runs the fail or skip callback.
            (didComplete ? _onVideoViewEvent : _onAdFailedOrSkipEvent).Invoke();
            Debug.Log("Rewarded video ad did close.");
            didClose = true;
            // Clearing the flag makes IsAdAvailable request a new video on its next call once the
            // wait has passed.
            isRewardedLoaded= false;
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd.Dispose();
            }
        };

        // This handler only logs, so neither caller action runs if the activity ends without a
        // close.
        rewardedVideoAd.rewardedVideoAdActivityDestroyed = delegate () {
            if (!didClose)
            {
                Debug.Log("Rewarded video activity destroyed without being closed first.");
                Debug.Log("Game should resume. User should not get a reward.");
            }

        };

        rewardedVideoAd.LoadAd();
    }
    
    public void ShowRewardedVideo(Action onAdSuccessFullyComplete, Action onAdFailOrSkipped, string placementName = null) {
        // When nothing is loaded, the call returns without running either callback.
        if (isRewardedLoaded)
        {
            _onVideoViewEvent = onAdSuccessFullyComplete;
            _onAdFailedOrSkipEvent = onAdFailOrSkipped;

            rewardedVideoAd.Show();
        }

    }
    
    public void LoadInterstitial()
    {
        m_lastServerRequest = Time.realtimeSinceStartup;

        if (interstitialAd != null) {
            interstitialAd.Dispose();
        }
        interstitialAd = new AudienceNetwork.InterstitialAd(InterstitialID);
        interstitialAd.Register(this.gameObject);
        interstitialAd.InterstitialAdDidLoad = delegate () {
            Debug.Log("Interstitial ad loaded.");
            isinterstitialLoaded = true;
            didClose= false;
        };

        interstitialAd.InterstitialAdDidFailWithError = delegate (string error) {
            Debug.Log("Interstitial ad failed to load with error: " + error);
        };

        interstitialAd.InterstitialAdWillLogImpression = delegate () {
            Debug.Log("Interstitial ad logged impression.");
        };

        interstitialAd.InterstitialAdDidClick = delegate () {
            Debug.Log("Interstitial ad clicked.");
        };

        // This handler does not clear isinterstitialLoaded; ShowInterstitial clears it when it
        // shows the ad.
        interstitialAd.interstitialAdDidClose = delegate () {
            Debug.Log("Interstitial ad did close.");
            didClose = true;
            if (interstitialAd != null) {
                interstitialAd.Dispose();
            }
        };

        interstitialAd.interstitialAdActivityDestroyed = delegate () {
            if (!didClose)
            {
                Debug.Log("Interstitial activity destroyed without being closed first.");
                Debug.Log("Game should resume.");
            }
        };

        interstitialAd.LoadAd();
    }
    
    public void ShowInterstitial(Action onAdSuccessFullyComplete)
    {
        if (isinterstitialLoaded) {
            // The caller's action is added to this ad object's close delegate, so it runs together
            // with the logging handler when the ad closes.
            interstitialAd.interstitialAdDidClose += onAdSuccessFullyComplete;
            interstitialAd.Show();
            isinterstitialLoaded = false;
        }
    }
    
    public bool IsInterstitialReady()
    {
        // Uses the same 30-second retry rule as IsAdAvailable, with the shared timestamp.
        if (!isinterstitialLoaded && Time.realtimeSinceStartup - m_lastServerRequest > 30f)
        {
            LoadInterstitial();
        }
        return isinterstitialLoaded;
    }
}
