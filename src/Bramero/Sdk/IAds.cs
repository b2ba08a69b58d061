/*
 * Internal ad interface grouped by format. Rewarded videos, interstitials and offer walls each
 * offer load, ready-check and show methods keyed by a placement name. Banners and native ads are
 * shown and removed by placement name, and native ads also take a view-attributes object. It also
 * returns the credited value for a placement and passes a user id to the ad layer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bramero.Sdk
{
    internal interface IAds
    {
        bool IsAdsReady();
        List<AdUnit> getAllAdUnit();
            
        //RV
        bool IsRewardedVideoReady(string placementName);
        void LoadRewardVideo(string placementName);
        void ShowRewardedVideo(string placementName);
                                         
        //INTER
        bool IsInterstitialReady(string placementName);
        void LoadInterstitial(string placementName);
        void ShowInterstitial(string placementName);
            
        //BANNER
        void ShowBanner(string placementName);
        void RemoveBanner(string placementName);
            
        //CROSSWALL
        void LoadOfferWall(string placementName);
        bool IsOfferWallReady(string placementName);
        void ShowOfferWall(string placementName);
        
        //NATIVE
        void ShowNativeAd(string placementName, BrameroNativeAdViewAttributes nativeAdViewAttributes);
        void RemoveNativeAd(string placementName);

        //CreditedValue
        int GetCreditedValue(string placementName);
        
        //SetUserId
        void SetUserId(string userId);
    }
}
