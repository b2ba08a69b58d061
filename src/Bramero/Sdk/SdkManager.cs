using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Bramero.Sdk
{
   public class SdkManager : MonoBehaviour,IAds,IEventTracker,IRemoteConfig,ISupport
    {
        public static SdkManager INSTANCE;

        private IAds iAds;
        private IEventTracker iEvent;
        private IRemoteConfig iRemoteConfig;
        private ISupport iSupport;
        private IAdListener mAdListener;

        // Use this for initialization
        void Awake()
        {
            this.gameObject.name = "(singleton)SdkManager"; 
            DontDestroyOnLoad(this.gameObject);
            INSTANCE = this;
            this.gameObject.AddComponent<BrameroLog>();
#if UNITY_ANDROID && !UNITY_EDITOR
            AndroidJavaObject sdkManager;
            AndroidJavaObject marsSDk;
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass sdkManagerClass = new AndroidJavaClass("com.mars.sdk.AdsBridge"))
                {
                    sdkManager = sdkManagerClass.CallStatic<AndroidJavaObject>("getInstance", jo);
                }
                using (AndroidJavaClass marsManageClass = new AndroidJavaClass("com.mars.sdk.MarsBridge"))
                {
                    marsSDk = marsManageClass.CallStatic<AndroidJavaObject>("getInstance", jo);
                }
            }
            this.iAds = new AdsAndroidManager(sdkManager);
            this.iEvent = new EventTrackerAndroidManager(marsSDk);
            this.iRemoteConfig = new RemoteConfigAndroidManager( marsSDk);
            this.iSupport = new SupportAndroidManager(marsSDk);
#else
            this.iAds = new AdsDefaultManager();
            this.iEvent = new EventTrackerDefaultManger();
            this.iRemoteConfig = new RemoteConfigDefaultManager();
            this.iSupport = new SupportDefaultManager();
#endif
            StartCoroutine(sendAdListenerCallBackWithQune());
            StartCoroutine(sendMessageCallbackAction());
        }

        IEnumerator sendMessageCallbackAction()
        {
            while (true)
            {
                if (SupportHelper.messageCallQueue.Count > 0 && SupportHelper.messageCallDelegate != null)
                {
                   MessageCallBackSession sessoin;
                   lock (SupportHelper.messageCallQueue) sessoin = SupportHelper.messageCallQueue.Dequeue();
                   SupportHelper.messageCallDelegate.Invoke(sessoin);
                   SupportHelper.messageCallDelegate = null;
                }
                yield return null;
            }
        }

        IEnumerator sendAdListenerCallBackWithQune()
        {
            while (true)
            {
                if (AdsHelper.callbackQueue.Count > 0)
                {
                    CallBackSession session;
                    lock (AdsHelper.callbackQueue) session = AdsHelper.callbackQueue.Dequeue();
                    if (session != null)
                    {
                        switch (session.action)
                        {
                            case AdAction.ready:
                                mAdListener?.Ready(session.unit);
                                break;
                            case AdAction.opened:
                                mAdListener?.Opened(session.unit);
                                break;
                            case AdAction.clicked:
                                mAdListener?.Clicked(session.unit);
                                break;
                            case AdAction.closed:
                                mAdListener?.Closed(session.unit);
                                break;
                            case AdAction.error:
                                mAdListener?.Error(session.unit,session.errorCode,session.errorMessage);
                                break;
                            case AdAction.playended:
                                mAdListener?.Playended(session.unit);
                                break;
                            case AdAction.rewarded:
                                mAdListener?.Rewared(session.unit);
                                break;
                            case AdAction.shown:
                                mAdListener?.Shown(session.unit);
                                break;
                            case AdAction.unknown:
                                Debug.Log("AdAction Unknown");
                                break;
                        }
                    }
                }
                yield return null;
            }
        }

        public static SdkManager getInstance()
        {
            return SdkManager.INSTANCE;
        }

        public bool IsAdsReady()
        {
            return this.iAds.IsAdsReady();
        }

        public List<AdUnit> getAllAdUnit()
        {
            return this.iAds.getAllAdUnit();
        }

        public void SetAdListener(IAdListener adListener)
        {
            this.mAdListener = adListener;
        }

        public bool IsRewardedVideoReady(string placementName)
        {
            return this.iAds.IsRewardedVideoReady(placementName);
        }

        public void LoadRewardVideo(string placementName)
        {
            this.iAds.LoadRewardVideo(placementName);
        }

        public void ShowRewardedVideo(string placementName)
        {
            this.iAds.ShowRewardedVideo(placementName);
        }

        public bool IsInterstitialReady(string placementName)
        {
            return this.iAds.IsInterstitialReady(placementName);
        }

        public void LoadInterstitial(string placementName)
        {
            Debug.Log("SdkManager Load inter "+placementName);
            this.iAds.LoadInterstitial(placementName);
        }

        public void ShowInterstitial(string placementName)
        {
            this.iAds.ShowInterstitial(placementName);
        }

        public void ShowBanner(string placementName)
        {
            this.iAds.ShowBanner(placementName);
        }

        public void RemoveBanner(string placementName)
        {
            this.iAds.RemoveBanner(placementName);
        }

        public void LoadOfferWall(string placementName)
        {
            this.iAds.LoadOfferWall(placementName);
        }

        public bool IsOfferWallReady(string placementName)
        {
            return this.iAds.IsOfferWallReady(placementName);
        }

        public void ShowOfferWall(string placementName)
        {
            this.iAds.ShowOfferWall(placementName);
        }

        public int GetCreditedValue(string placementName)
        {
            return this.iAds.GetCreditedValue(placementName);
        }

        public void ShowNativeAd(string placementName, BrameroNativeAdViewAttributes nativeAdViewAttributes)
        {
            this.iAds.ShowNativeAd(placementName,nativeAdViewAttributes);
        }

        public void RemoveNativeAd(string placementName)
        {
            this.iAds.RemoveNativeAd(placementName);
        }

        public bool IsEventTrackerReady()
        {
            return this.iEvent.IsEventTrackerReady();
        }

        public void LogFireBaseEvent(string eventName, string jsonKeyValuePaires = "")
        {
            this.iEvent.LogFireBaseEvent(eventName, jsonKeyValuePaires);
        }

        public void LogAppsFlyerEvent(string eventName, string jsonKeyValuePaires)
        {
            this.iEvent.LogAppsFlyerEvent(eventName, jsonKeyValuePaires);
        }

        public void LogGameAnalyticEvent(string eventName, double value = 0)
        {
            this.iEvent.LogGameAnalyticEvent(eventName, value);
        }

        public void SetGameAnalyticCustomDimension(int i, string dimension)
        {
            this.iEvent.SetGameAnalyticCustomDimension(i, dimension);
        }

        public bool IsRemoteConfigReady()
        {
            return this.iRemoteConfig.IsRemoteConfigReady();
        }

        public string GetRemoteConfig(string key)
        {
            return this.iRemoteConfig.GetRemoteConfig(key);
        }

        public string GetCountryCode()
        {
            return this.iSupport.GetCountryCode();
        }

        public string GetChannel()
        {
            return this.iSupport.GetChannel();
        }

        public void SetUserId(string userId)
        {
            this.iAds.SetUserId(userId);
        }

        public string GetSystemVersion()
        {
            return this.iSupport.GetSystemVersion();
        }

        public void FacebookLogin(Action<FbLoginResult> onMessageCallBack)
        {
            this.iSupport.FacebookLogin(onMessageCallBack);
        }

        public void AppleLogin(Action<AppleLoginResult> onMessageCallBack)
        {
            this.iSupport.AppleLogin(onMessageCallBack);
        }

        public void RateUs()
        {
           this.iSupport.RateUs();
        }

        public string GetAppVersionName()
        {
            return this.iSupport.GetAppVersionName();
        }

        public string GetDeviceId()
        {
            return  this.iSupport.GetDeviceId();
        }

        public string GetDeepLinkUrlScheme()
        {
            return this.iSupport.GetDeepLinkUrlScheme();
        }

        public void LogGameAnalyticGameProgress(ProgressState state, string world, string stage = "", string level = "", int score = 0)
        {
            this.iEvent.LogGameAnalyticGameProgress(state, world, stage, level, score);
        }

        public string getKeychainValueWithKey(string key)
        {
            return this.iSupport.getKeychainValueWithKey(key);
        }

        public void setKeychainValue(string key, string value)
        {
            this.iSupport.setKeychainValue(key, value);
        }

        public void FacebookLogout()
        {
            this.iSupport.FacebookLogout();
        }

        /// <summary>
        /// 获取AF标准归因数据
        /// Retrieves subsequent install attribution data
        /// </summary>
        /// <returns>The conversion data.</returns>
        public string GetConversionData()
        {
            return this.iSupport.GetConversionData();
        }
        
        /// <summary>
        /// 取Apple的IDFA
        /// Retrieves IDFA string
        /// </summary>
        /// <returns>The IDFA string.</returns>
        public string GetiOSIDFA()
        {
            return this.iSupport.GetiOSIDFA();
        }
    }
}
