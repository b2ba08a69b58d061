// Stands in for com.mars.sdk.AdsBridge, the Bramero ad SDK: ready state, playback reported through the com.mars.sdk.AdListener proxy.
using UnityEngine;

namespace Device
{
    public class AdsBridge
    {
        static readonly AdsBridge instance = new AdsBridge();
        AndroidJavaProxy listener;

        public static AdsBridge getInstance(Activity activity) => instance;

        public void setAdListener(AndroidJavaProxy adListener)
        {
            listener = adListener;
            DeviceLog.Write("mars ads init");
            Java.Later(() => Java.Send(listener, "initSuccessful"));
        }

        public bool isAdsReady() => listener != null;
        public bool isRewardedVideoReady(string placement) => Ready("rewarded", placement);
        public bool isInterstitialReady(string placement) => Ready("inter", placement);
        public bool isOfferWallReady(string placement) => Ready("offerwall", placement);
        public void loadRewardVideo(string placement) => Load("rewarded", placement);
        public void loadInterstitial(string placement) => Load("inter", placement);
        public void loadOfferWall(string placement) => Load("offerwall", placement);
        public void showRewardedVideo(string placement) => Show("rewarded", placement);
        public void showInterstitial(string placement) => Show("inter", placement);
        public void showOfferWall(string placement) => Show("offerwall", placement);
        public int getCreditedValue(string placement) => int.Parse(Phone.Props["offerwall_credits"]);
        public void showBanner(string placement) => DeviceLog.Write("mars showBanner " + placement);
        public void removeBanner(string placement) => DeviceLog.Write("mars removeBanner " + placement);
        public void showNativeAd(string placement, string viewJson) => DeviceLog.Write("mars showNativeAd " + placement + " " + viewJson);
        public void removeNativeAd(string placement) => DeviceLog.Write("mars removeNativeAd " + placement);
        public void setUserId(string userId) => DeviceLog.Write("mars setUserId " + userId);

        static string Key(string type, string placement) => "mars/" + type + "/" + placement;

        // Preloaded by the SDK: ready unless on screen.
        static bool Ready(string type, string placement) => !Phone.Busy.Contains(Key(type, placement));

        void Load(string type, string placement)
        {
            DeviceLog.Write("mars load " + type + " " + placement);
            if (Ready(type, placement)) Java.Later(() => Report("ready", type, placement));
        }

        void Show(string type, string placement)
        {
            DeviceLog.Write("mars show " + type + " " + placement);
            Phone.Play(Key(type, placement), type == "rewarded", action => Report(action, type, placement),
                (code, msg) => Report("error", type, placement, code, msg));
        }

        void Report(string action, string type, string placement, params object[] error)
        {
            DeviceLog.Write("mars -> " + action + " " + type + " " + placement);
            var args = new object[2 + error.Length];
            args[0] = type; args[1] = placement; error.CopyTo(args, 2);
            Java.Send(listener, action, args);
        }
    }
}
