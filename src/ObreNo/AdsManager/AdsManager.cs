/*
 * The game's ads front: rewarded videos (with RewardVideoData's rate and daily limits and the
 * server's rv stat), the banner, native and interstitial ads, all through Peach.SdkMgr.AdsBridge.
 * ShowAd is true only when the bridge reports Rewarded for that placement before the video ends.
 */
using System;
using FennoLix;
using FennoLix.SdkBridge;
using Fruit;
using Fruit.Data;
using Fruit.Server;
using Singleton;
using UniRx.Async;
using UnityEngine;

namespace ObreNo.AdsManager
{
    public class AdsManager : CSharpSingleton<AdsManager>
    {
        const string RewardedPlacement = "ad_common";
        const string BannerPlacement = "ad_banner";
        const string InterstitialPlacement = EventKeys.ad_close;

        AdsBaseBridge _bridge;
        /// <summary>
        /// Non-null only while a rewarded video is showing. It makes a second ShowAd return false,
        /// and OnAdState matches messages against it.
        /// </summary>
        string _rvPlacement;
        /// <summary>
        /// Both flags are set by OnAdState. Rewarded marks the video as earned, and only Closed or
        /// Error ends the wait in ShowAd.
        /// </summary>
        bool _rvRewarded, _rvFinished;
        string _nativePlacement;
        /// <summary>
        /// True between LoadNativeAd and that placement's Ready message. _nativeFrame holds the
        /// frame in which the native was requested, and RemoveAD reads it.
        /// </summary>
        bool _nativeLoading;
        int _nativeFrame;

        // Joins the bridge and preloads its ads.
        public AdsManager()
        {
            // Reading Bridge subscribes this object to the current bridge and preloads ads when
            // that bridge is already initialized.
            _ = Bridge;
        }

        // The current bridge, followed across SetBridges; null until it is initialized.
        AdsBaseBridge Bridge
        {
            get
            {
                var bridge = Peach.SdkMgr?.AdsBridge;
                // Only a change of bridge does anything here. The old bridge's handler is removed
                // first so it no longer feeds OnAdState, and preloading happens only if the new
                // bridge is initialized at this moment.
                if (bridge != _bridge)
                {
                    if (_bridge != null) _bridge.AdStateChanged -= OnAdState;
                    _bridge = bridge;
                    if (bridge != null)
                    {
                        bridge.AdStateChanged += OnAdState;
                        if (bridge.IsInitialized) Preload(bridge);
                    }
                }
                // An uninitialized bridge is subscribed but not returned, and every caller treats
                // null as "no ads".
                return bridge != null && bridge.IsInitialized ? bridge : null;
            }
        }

        static void Preload(AdsBaseBridge bridge)
        {
            // Each ad is loaded only when it is not ready yet, so a ready ad is not loaded again.
            if (!bridge.IsRewardedVideoAdReady(RewardedPlacement)) bridge.LoadRewardedVideoAd(RewardedPlacement);
            if (!bridge.IsInterstitialAdReady(InterstitialPlacement)) bridge.LoadInterstitialAd(InterstitialPlacement);
        }

        /// <summary>
        /// The checks run in order: a video already showing, the daily limit, the rate limit, then
        /// readiness. The first fails silently, and each of the others shows a toast and returns
        /// false with no counters changed.
        /// </summary>
        public async UniTask<bool> ShowAd(string placement, string eventKey)
        {
            Peach.LoadData<RewardVideoData>();
            if (_rvPlacement != null) return false;
            if (!RewardVideoData.CanRv)
            {
                UIToastPopup.Show("今日视频次数已用完，明天再来吧");
                return false;
            }
            if (RewardVideoData.IsRvTooFast)
            {
                UIToastPopup.Show("操作太频繁，请稍后再试");
                return false;
            }
            var bridge = Bridge;
            if (bridge == null || !bridge.IsRewardedVideoAdReady(placement))
            {
                // While the ad is not ready, a load is started so that a later tap can find it
                // ready.
                bridge?.LoadRewardedVideoAd(placement);
                UIToastPopup.Show("视频还没准备好，请稍后再试");
                return false;
            }

            // These fields are reset before the video is shown, so results from an earlier video
            // do not carry over.
            _rvPlacement = placement;
            _rvRewarded = false;
            _rvFinished = false;
            bridge.ShowRewardedVideoAd(placement);
            // Waits frame by frame with no timeout until OnAdState sees Closed or Error for this
            // placement.
            await UniTask.WaitUntil(() => _rvFinished);
            _rvPlacement = null;
            // Reloads after each video so the next ShowAd can find one ready.
            if (!bridge.IsRewardedVideoAdReady(placement)) bridge.LoadRewardedVideoAd(placement);
            // A video closed without a Rewarded message counts for nothing: no time stamp, no
            // count, no event and no server post.
            if (!_rvRewarded) return false;

            // Stamped with the server clock rather than the device clock.
            RewardVideoData.LastRvTime.Value = (int)ServerManager.ServerTime.NowStamp;
            RewardVideoData.TodayRvCount.Value++;
            Peach.SdkMgr.LogEvent(eventKey, new RewardVideoArgs(placement), EventPlatform.All);
            // Not awaited, so the caller gets true at once and the server's answer updates
            // ServerCanRv later.
            PostRewardVideo().Forget();
            return true;
        }

        static async UniTask PostRewardVideo()
        {
            try
            {
                var response = await ServerManager.RewardVideoPost();
                // A null response leaves ServerCanRv unchanged. Exceptions are logged and
                // swallowed, so they never reach the caller that did not await this post.
                if (response != null) RewardVideoData.ServerCanRv = response.CanRv;
            }
            catch (Exception e)
            {
                Debug.LogWarning("rv stat failed: " + e.Message);
            }
        }

        // The banner, shown while no popup covers the main page.
        public void ShowInteractiveAd()
        {
            Bridge?.ShowBannerAd(BannerPlacement);
        }

        public void RemoveAD(bool includeNative = true)
        {
            var bridge = Bridge;
            if (bridge == null) return;
            // The banner is removed on every call; the native ad is removed only when
            // includeNative is set.
            bridge.RemoveBannerAd(BannerPlacement);
            // A native asked for in this frame is a page's that opened inside the caller's click: kept.
            if (includeNative && _nativePlacement != null && _nativeFrame != Time.frameCount)
            {
                bridge.RemoveNativeAd(_nativePlacement);
                _nativePlacement = null;
                // Clearing the loading flag stops a late Ready message from showing a native ad
                // that was already removed.
                _nativeLoading = false;
            }
        }

        // Shows the native ad now if loaded, else loads it and shows it when it reports Ready.
        public void ShowNativeAd(string placement)
        {
            var bridge = Bridge;
            if (bridge == null) return;
            _nativePlacement = placement;
            _nativeFrame = Time.frameCount;
            // Readiness is checked once: a loaded native ad is shown now, otherwise OnAdState
            // shows it on Ready.
            _nativeLoading = !bridge.IsNativeAdReady(placement);
            if (_nativeLoading)
            {
                // The top offset is two thirds of the screen height in integer pixels; for
                // example, a 1920-pixel screen gives 1920*2/3 = 1280.
                var settings = new AdSettings { nativeRect = new RectOffset(0, 0, Screen.height * 2 / 3, 0) };
                bridge.LoadNativeAd(placement, settings);
            }
            else
            {
                bridge.ShowNativeAd(placement);
            }
        }

        // The interstitial shown when a popup closes.
        public void ShowInstansClose()
        {
            var bridge = Bridge;
            if (bridge == null) return;
            // When the ad is not ready, nothing is shown this time, and only a load is started for
            // the next close.
            if (bridge.IsInterstitialAdReady(InterstitialPlacement)) bridge.ShowInterstitialAd(InterstitialPlacement);
            else bridge.LoadInterstitialAd(InterstitialPlacement);
        }

        void OnAdState(AdsStateMessage msg)
        {
            // Rewarded-video messages count only for the running video's placement. All other
            // messages fall through to the native branch, which acts only on Ready for the pending
            // native placement.
            if (msg.type == BridgeAdType.RewardedVideo && msg.placement == _rvPlacement)
            {
                if (msg.state == BridgeAdState.Rewarded) _rvRewarded = true;
                else if (msg.state == BridgeAdState.Closed || msg.state == BridgeAdState.Error) _rvFinished = true;
            }
            else if (msg.state == BridgeAdState.Ready && _nativeLoading && msg.placement == _nativePlacement)
            {
                _nativeLoading = false;
                // _bridge is the bridge that raised this event, because Bridge unsubscribes a
                // bridge as soon as it is replaced.
                _bridge.ShowNativeAd(msg.placement);
            }
        }
    }
}
