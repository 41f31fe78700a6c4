// Stand-in for Facebook Audience Network ads (AudienceNetwork.RewardedVideoAd, InterstitialAd):
// an ad loads at once and, when shown, plays to its end (a rewarded video says it completed) and closes. Server-side reward
// validation (DidSucceed/DidFail) needs reward data, which these ads are not given, so it never runs.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace AudienceNetwork
{
    public abstract class AdBase : IDisposable
    {
        private readonly string m_kind;
        private bool m_loaded;

        protected AdBase(string kind, string placementId)
        {
            m_kind = kind;
            PlacementId = placementId;
        }

        public string PlacementId { get; private set; }

        /// <summary>
        /// Empty in this stub, so callbacks need no registered object and run at once inside LoadAd
        /// and Show.
        /// </summary>
        public void Register(GameObject gameObject)
        {
        }

        /// <summary>
        /// DidLoad runs before LoadAd returns and DidFailWithError never runs, while the real SDK
        /// loads asynchronously and reports success or failure later.
        /// </summary>
        public bool LoadAd()
        {
            m_loaded = true;
            Engine.Write("AudienceNetwork: " + m_kind + " " + PlacementId + " loaded");
            Invoke(DidLoad);
            return true;
        }

        public bool IsValid()
        {
            return m_loaded;
        }

        /// <summary>Plays the loaded ad to its end and closes it; false when none is loaded.</summary>
        public bool Show()
        {
            if (!m_loaded)
            {
                return false;
            }
            m_loaded = false;
            Engine.Write("AudienceNetwork: " + m_kind + " " + PlacementId + " shown to the end and closed");
            // These run synchronously inside Show in this fixed order, and DidClick never runs,
            // unlike the real SDK, which reports them as the user watches.
            Invoke(WillLogImpression);
            Invoke(DidComplete);
            Invoke(DidClose);
            return true;
        }

        /// <summary>
        /// Only clears the loaded flag, where the real SDK frees the native ad.
        /// </summary>
        public void Dispose()
        {
            m_loaded = false;
        }

        protected abstract Action DidLoad { get; }
        protected abstract Action WillLogImpression { get; }
        protected abstract Action DidClose { get; }
        protected virtual Action DidComplete { get { return null; } }

        private static void Invoke(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    public class RewardedVideoAd : AdBase
    {
        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdDidClick;
        public Action RewardedVideoAdComplete;
        public Action RewardedVideoAdDidSucceed;
        public Action RewardedVideoAdDidFail;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;

        public RewardedVideoAd(string placementId) : base("rewarded video", placementId)
        {
        }

        protected override Action DidLoad { get { return RewardedVideoAdDidLoad; } }
        protected override Action WillLogImpression { get { return RewardedVideoAdWillLogImpression; } }
        protected override Action DidClose { get { return RewardedVideoAdDidClose; } }
        protected override Action DidComplete { get { return RewardedVideoAdComplete; } }
    }

    public class InterstitialAd : AdBase
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId) : base("interstitial", placementId)
        {
        }

        protected override Action DidLoad { get { return InterstitialAdDidLoad; } }
        protected override Action WillLogImpression { get { return InterstitialAdWillLogImpression; } }
        protected override Action DidClose { get { return interstitialAdDidClose; } }
    }
}
