/*
 * Provides an IAds implementation that does nothing, for use when there is no native ad layer:
 * every load, show and remove call returns at once, and every readiness query reports false.
 * Callers can use the whole ad API without checks. They will never get listener events from it,
 * because SetAdListener discards the listener.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Bramero.Sdk
{
    internal class AdsDefaultManager: IAds
    {
        public void CleanNativeAdFromScene(string placementName)
        {
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller may change it without affecting later
        /// results.
        /// </summary>
        public List<AdUnit> getAllAdUnit()
        {
            return new List<AdUnit>();
        }

        public int GetCreditedValue(string placementName)
        {
            // Always zero, so no offer-wall credit is ever reported.
            return 0;
        }

        public bool IsAdsReady()
        {
            return false;
        }

        public bool IsInterstitialReady(string placementName)
        {
            return false;
        }

        public bool IsNativeAdReady(string placementName)
        {
            return false;
        }

        public bool IsOfferWallReady(string placementName)
        {
            return false;
        }

        public bool IsRewardedVideoReady(string placementName)
        {
            return false;
        }

        public void LoadInterstitial(string placementName)
        {
        }

        public void LoadOfferWall(string placementName)
        {
        }

        public void LoadRewardVideo(string placementName)
        {
        }

        public void RemoveBanner(string placementName)
        {
        }

        public void RemoveNativeAd(string placementName)
        {
        }

        public void RenderNativeAdToScene(string placementName, int x, int y, int width, int height)
        {
        }

        public void SetAdListener(IAdListener adListener)
        {
        }

        public void SetUserId(string userId)
        {
        }

        public void ShowBanner(string placementName)
        {
        }

        public void ShowInterstitial(string placementName)
        {
        }

        /// <summary>
        /// The attributes are ignored and never serialised, so bad coordinates or colours go
        /// unnoticed here.
        /// </summary>
        public void ShowNativeAd(string placementName, BrameroNativeAdViewAttributes nativeAdViewAttributes)
        {
        }

        public void ShowOfferWall(string placementName)
        {
        }

        public void ShowRewardedVideo(string placementName)
        {
        }
    }
}
