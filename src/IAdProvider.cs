using System;

/// <summary>
/// An ad network that AdManager rotates through.
/// </summary>
public interface IAdProvider
{
    void Initialize();
    bool IsAdAvailable();
    void ShowRewardedVideo(Action onAdSuccessFullyComplete, Action onAdFailOrSkipped, string placementName);
    void ShowInterstitial(Action onAdSuccessFullyComplete);
    bool IsInterstitialReady();
}
