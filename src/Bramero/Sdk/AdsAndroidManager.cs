/*
 * Implements IAds on Android by forwarding each call to a Java SDK manager object through
 * AndroidJavaObject.Call, using the Java method name as a string. Placement names are passed
 * through unchanged, and boolean or integer results come back through Call<T>. The constructor
 * must run first: it registers an AndroidAdListener with the Java manager and loads the ad
 * configuration. It then appends the configured ad units to the shared static AdsHelper.ads list,
 * which getAllAdUnit returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bramero.Sdk
{
    public class AdsAndroidManager: IAds
    {
        private AndroidJavaObject sdkManager;
        private IAdListener mAdListener;
        private readonly AndroidAdListener listener;
        private readonly AdsConfig mAdConfig;

        public AdsAndroidManager(AndroidJavaObject sdkManager)
        {
            this.sdkManager = sdkManager;
            listener = new AndroidAdListener();
            //获取广告配置
            mAdConfig = Resources.Load<AdsConfig>("Bramero/" + BrameroUtils.getPlatform() + "/Ads");
            // The units are appended to a static list, not assigned. Constructing a second manager
            // therefore adds the same units a second time.
            AdsHelper.ads.AddRange(mAdConfig.ads.units);
            // The listener is passed to Java through the setAdListener call. This instance is the
            // one kept in the readonly listener field.
            sdkManager.Call("setAdListener", listener);
        }   

        public bool IsAdsReady()
        {
            return sdkManager.Call<bool>("isAdsReady");
        }

        public bool IsInterstitialReady(string placementName)
        {
            return sdkManager.Call<bool>("isInterstitialReady", placementName);
        }

        public bool IsRewardedVideoReady(string placementName)
        {
            return sdkManager.Call<bool>("isRewardedVideoReady", placementName);
        }

        public void LoadInterstitial(string placementName)
        {
            sdkManager.Call("loadInterstitial",placementName);
        }

        public void LoadRewardVideo(string placementName)
        {
            sdkManager.Call("loadRewardVideo", placementName);
        }

        public void RemoveBanner(string placementName)
        {
            sdkManager.Call("removeBanner", placementName);
        }

        public void ShowBanner(string placementName)
        {
            sdkManager.Call("showBanner", placementName);
        }

        public void ShowInterstitial(string placementName)
        {
            sdkManager.Call("showInterstitial", placementName);
        }

        public void ShowRewardedVideo(string placementName)
        {
            sdkManager.Call("showRewardedVideo", placementName);
        }

        public void LoadOfferWall(string placementName)
        {
            sdkManager.Call("loadOfferWall", placementName);
        }

        public bool IsOfferWallReady(string placementName)
        {
            return sdkManager.Call<bool>("isOfferWallReady", placementName);
        }

        public void ShowOfferWall( string placementName)
        {
            sdkManager.Call("showOfferWall", placementName);
        }

        public int GetCreditedValue(string placementName)
        {
            return sdkManager.Call<int>("getCreditedValue", placementName);
        }

        public IAdListener getAdListener()
        {
            return mAdListener;
        }

        public void SetUserId(string userId)
        {
            sdkManager.Call("setUserId", userId);
        }

        /// <summary>
        /// Returns the shared static list itself, so changes made by a caller are seen by every
        /// other user of AdsHelper.ads.
        /// </summary>
        public List<AdUnit> getAllAdUnit()
        {
            return AdsHelper.ads;
        }

        public void ShowNativeAd(string placementName, BrameroNativeAdViewAttributes nativeAdViewAttributes)
        {
            // The view attributes are serialized with toJSON before crossing to Java, so a null
            // nativeAdViewAttributes throws here before any call is made.
            sdkManager.Call("showNativeAd", placementName, nativeAdViewAttributes.toJSON());
        }

        public void RemoveNativeAd(string placementName)
        {
            sdkManager.Call("removeNativeAd", placementName);
        }
    }
}
