/*
 * Base of an ad SDK bridge. Subclasses do the SDK calls and queue the SDK's state reports with
 * EnqueueAdState (possibly from another thread); the queue is drained on the frame loop by a
 * hidden object and each state is raised through AdStateChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FennoLix.SdkBridge
{
    /// <summary>
    /// Subclasses call the ad SDK and report its state changes through EnqueueAdState, which may
    /// run off the main thread; each constructed bridge makes a persistent hidden object whose
    /// Update drains the queue and raises AdStateChanged on the frame loop. The public methods pass
    /// straight to the protected overrides; the interstitial and rewarded ones and ShowNativeAd
    /// pass no settings, so those overrides get null.
    /// </summary>
    public abstract class AdsBaseBridge
    {
        /// <summary>
        /// Shared between SDK threads and the frame loop, so every access is under a lock on the
        /// queue itself.
        /// </summary>
        readonly Queue<AdsStateMessage> _states = new Queue<AdsStateMessage>();

        /// <summary>
        /// Handlers run on the main thread, one call per queued message, in arrival order.
        /// </summary>
        public event Action<AdsStateMessage> AdStateChanged;

        public abstract bool IsInitialized { get; }

        protected AdsBaseBridge()
        {
            // The object outlives scene loads; one is made per bridge instance.
            var go = new GameObject("AdsStatePump");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<AdsStatePump>().bridge = this;
        }

        protected abstract void LoadInterstitial(string placement, AdSettings settings = null);
        protected abstract bool IsInterstitialReady(string placement);
        protected abstract void ShowInterstitial(string placement, AdSettings settings = null);
        protected abstract bool IsRewardedVideoReady(string placement);
        protected abstract void LoadRewardedVideo(string placement, AdSettings settings = null);
        protected abstract void ShowRewardedVideo(string placement, AdSettings settings = null);
        protected abstract void ShowBanner(string placement, AdSettings settings = null);
        protected abstract void RemoveBanner(string placement);
        protected abstract void LoadNative(string placement, AdSettings settings = null);
        protected abstract bool IsNativeReady(string placement);
        protected abstract void ShowNative(string placement, AdSettings settings = null);
        protected abstract void RemoveNative(string placement);

        /// <summary>
        /// Only enqueues; nothing is raised until the pump's next Update.
        /// </summary>
        protected void EnqueueAdState(AdsStateMessage message)
        {
            lock (_states) _states.Enqueue(message);
        }

        public bool IsRewardedVideoAdReady(string placement) => IsRewardedVideoReady(placement);
        public void LoadRewardedVideoAd(string placement) => LoadRewardedVideo(placement);
        public void ShowRewardedVideoAd(string placement) => ShowRewardedVideo(placement);
        public bool IsInterstitialAdReady(string placement) => IsInterstitialReady(placement);
        public void LoadInterstitialAd(string placement) => LoadInterstitial(placement);
        public void ShowInterstitialAd(string placement) => ShowInterstitial(placement);
        public void ShowBannerAd(string placement, AdSettings settings = null) => ShowBanner(placement, settings);
        public void RemoveBannerAd(string placement) => RemoveBanner(placement);
        public bool IsNativeAdReady(string placement) => IsNativeReady(placement);
        public void LoadNativeAd(string placement, AdSettings settings) => LoadNative(placement, settings);
        public void ShowNativeAd(string placement) => ShowNative(placement);
        public void RemoveNativeAd(string placement) => RemoveNative(placement);

        void DispatchStates()
        {
            while (true)
            {
                AdsStateMessage message;
                lock (_states)
                {
                    if (_states.Count == 0) return;
                    message = _states.Dequeue();
                }
                // Raised outside the lock so a handler can enqueue more without blocking; those
                // are delivered in this same loop, which runs until the queue is empty.
                AdStateChanged?.Invoke(message);
            }
        }

        class AdsStatePump : MonoBehaviour
        {
            public AdsBaseBridge bridge;

            void Update()
            {
                bridge?.DispatchStates();
            }
        }
    }
}
