/*
 * Adapts the base ads bridge to the Arrow ads controller by forwarding each interstitial, rewarded
 * video, banner and native call to a controller fetched once at construction. Results arrive later
 * through the controller's message event, are turned into AdsStateMessage values and are queued
 * with EnqueueAdState for the base class to handle. Native ad margins are remembered per
 * placement, so a later load without settings reuses the last ones given.
 */
using FennoLix.SdkBridge;
using System.Collections.Generic;
using UnityEngine;

namespace SDKBridge
{
    public class ArrowAdsSDKBridge : AdsBaseBridge
    {
        Arrow.AdsController m_AdsController;
        Dictionary<string, AdSettings> m_NativeAdSettings = new Dictionary<string, AdSettings>();
        /// <summary>
        /// Subscribing here means every controller message from construction onward reaches the
        /// base state queue.
        /// </summary>
        public ArrowAdsSDKBridge()
        {
            m_AdsController = Arrow.ArrowSDK.INSTANCE.ads;
            m_AdsController.messageActionReceiver += ReceiveAdsMessage;
        }
        /// <summary>
        /// False both when the controller is missing and when its own initialization has not
        /// succeeded.
        /// </summary>
        public override bool IsInitialized
        {
            get
            {
                return m_AdsController != null && m_AdsController.IsInitSuccessful();
            }
        }
        protected override void LoadInterstitial(string placement, AdSettings settings = null)
        {
            m_AdsController.LoadInterstitial(placement);
        }

        protected override bool IsInterstitialReady(string placement)
        {
            return m_AdsController.IsInterstitialReady(placement);
        }

        protected override void ShowInterstitial(string placement, AdSettings settings = null)
        {
            m_AdsController.ShowInterstitial(placement);
        }

        protected override bool IsRewardedVideoReady(string placement)
        {
            return m_AdsController.IsRewardedVideoReady(placement);
        }

        protected override void LoadRewardedVideo(string placement, AdSettings settings = null)
        {
            m_AdsController.LoadRewardedVideo(placement);
        }

        protected override void ShowRewardedVideo(string placement, AdSettings settings = null)
        {
            m_AdsController.ShowRewardedVideo(placement);
        }

        protected override void ShowBanner(string placement, AdSettings settings = null)
        {
            // With settings, bannerHeight is passed through; otherwise the controller's overload
            // without a height is used.
            if (settings != null)
            {
                m_AdsController.ShowBanner(placement, settings.bannerHeight);
            }
            else
            {
                m_AdsController.ShowBanner(placement);
            }
        }

        protected override void RemoveBanner(string placement)
        {
            m_AdsController.RemoveBanner(placement);
        }


        void ReceiveAdsMessage(Arrow.AdMessage message)
        {
            // The ad type is cast by number, so both enums must share values. The state is matched
            // by name, ignoring case, so an action "closed" becomes BridgeAdState.Closed. An
            // action name with no matching BridgeAdState member makes Enum.Parse throw.
            AdsStateMessage msg = new AdsStateMessage((BridgeAdType)message.type, (BridgeAdState)System.Enum.Parse(typeof(BridgeAdState), message.action.ToString(), true), message.adPlacement, message.errorCode, message.errorMessage);
            EnqueueAdState(msg);
        }

        protected override void LoadNative(string placement, AdSettings settings = null)
        {
            // A call with settings stores or replaces them for the placement; a call without
            // settings reuses the stored ones if there are any.
            if (settings == null)
            {
                if (m_NativeAdSettings.ContainsKey(placement))
                {
                    settings = m_NativeAdSettings[placement];
                }
            }
            else
            {
                if (!m_NativeAdSettings.ContainsKey(placement))
                {
                    m_NativeAdSettings.Add(placement, settings);
                }
                else
                {
                    m_NativeAdSettings[placement] = settings;
                }
            }
            // With no settings and nothing cached, an empty RectOffset gives zero margins on all
            // four sides.
            RectOffset rect = settings?.nativeRect ?? new RectOffset();
            m_AdsController.loadNativeAd(placement, string.Empty, rect.left, rect.right, rect.top, rect.bottom);
        }

        protected override bool IsNativeReady(string placement)
        {
            return m_AdsController.isNativeAdReady(placement, string.Empty);
        }

        protected override void ShowNative(string placement, AdSettings settings = null)
        {
            m_AdsController.showNativeAd(placement, string.Empty);
        }

        protected override void RemoveNative(string placement)
        {
            m_AdsController.removeNativeAd(placement, string.Empty);
            // Closed is queued here with error code 0 because the remove call returns nothing, so
            // listeners still see the native placement close.
            EnqueueAdState(new AdsStateMessage(BridgeAdType.Native, BridgeAdState.Closed, placement, 0, ""));
        }
    }
}
