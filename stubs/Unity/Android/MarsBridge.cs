// Stands in for com.mars.sdk.MarsBridge, the Bramero analytics/remote-config/support SDK: events as device lines, answers from this device's state, login results through the com.mars.sdk.MessageListener proxy.
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Device
{
    public class MarsBridge
    {
        static readonly MarsBridge instance = new MarsBridge();
        AndroidJavaProxy messages;

        public static MarsBridge getInstance(Activity activity) => instance;

        public bool isEventTrackerReady() => true;
        public void logAppsFlyerEvent(string name, string json) => DeviceLog.Write(("af_event " + name + " " + json).TrimEnd());
        public void logFireBaseEvent(string name, string json) => DeviceLog.Write(("firebase_event " + name + " " + json).TrimEnd());
        public void logGameAnalyticEvent(string name, double value) =>
            DeviceLog.Write("ga_event " + name + " " + value.ToString(CultureInfo.InvariantCulture));
        public void logGameAnalyticGameProgress(int state, string world, string stage, string level, int score) =>
            DeviceLog.Write("ga_progress " + state + " " + world + " stage=" + stage + " level=" + level + " score=" + score);
        public void logGameAnalyticCustomDimension(int index, string dimension) => DeviceLog.Write("ga_dimension " + index + " " + dimension);

        public bool isRemoteConfigReady() => true;
        public string getRemoteConfig(string key) => Phone.RemoteConfig.TryGetValue(key, out var v) ? v : "";

        public string getChannel() => Phone.Props["channel"];
        public string getCountryCode() => Phone.Props["country"];
        public string getSystemVersion() => Phone.Props["system_version"];
        public string getAppVersionName() => Phone.Props["app_version"];
        public string getDeepLinkUrlScheme() => Phone.Props["deep_link_scheme"];
        public string getConversionData() => Phone.Props["conversion_data"];
        public string getDeviceId() => Phone.Get("android_id");

        public void setMessageCallBackListener(AndroidJavaProxy listener) => messages = listener;

        public void rateUs() => DeviceLog.Write("mars rateUs");

        public void facebookLogout() => DeviceLog.Write("mars facebookLogout");

        public void facebookLogin()
        {
            DeviceLog.Write("mars facebookLogin");
            Java.Later(() =>
            {
                bool ok = !Phone.AuthFails;
                string result = ok
                    ? JsonConvert.SerializeObject(new Dictionary<string, string>
                        { ["uid"] = Phone.Get("facebook_uid"), ["name"] = Phone.Props["facebook_name"], ["email"] = "", ["picUrl"] = "" })
                    : "{}";
                DeviceLog.Write("mars -> facebookLogin " + (ok ? "ok" : "cancelled"));
                Java.Send(messages, "onResult", "facebookLogin", result, ok ? 0 : 1, ok ? "" : "login cancelled");
            });
        }
    }
}
