/*
 * Bridges a native Android SDK object to C# and provides a fixed-value fallback for other
 * platforms. SupportAndroidManager forwards calls to the Java object and, when constructed,
 * registers an AndroidMessageListener. That listener's onResult wraps each native reply in a
 * MessageCallBackSession and pushes it onto the shared SupportHelper queue. FacebookLogin
 * subscribes a handler on SupportHelper.messageCallDelegate that reacts only to FbLoginResult.
 * NativeCrossLogOutput sends error-level logs to the event calls on SdkManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bramero.Sdk
{
    public class AppleLoginResult : MessageCallBackSession
    {
        public String uid = "";
        public String name = "";
        public String email = "";

        public AppleLoginResult(String action, String resultJson, int errorCode = -1, String errorMessage = "") :
            base(action, resultJson, errorCode, errorMessage)
        {
            // Out arguments are always assigned, so the "" initializers do not survive these
            // calls; each field ends up with whatever TryGetValue writes, including when the key
            // is missing.
            result.TryGetValue("uid", out uid);
            result.TryGetValue("name", out name);
            result.TryGetValue("email", out email);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal static class SupportHelper
    {
        /// <summary>
        /// Shared by every manager instance; subscribers tell sessions apart by their runtime type.
        /// </summary>
        public static Action<MessageCallBackSession> messageCallDelegate;
        /// <summary>
        /// Native replies are queued here rather than dispatched at once; any reader must lock on
        /// this queue, as onResult does.
        /// </summary>
        public static Queue<MessageCallBackSession> messageCallQueue = new Queue<MessageCallBackSession>();
    }

    internal class SupportAndroidManager : ISupport
    {
        AndroidJavaObject sdkManager;

        public SupportAndroidManager(AndroidJavaObject sdkManager)
        {
            this.sdkManager = sdkManager;
            // This is the only place the listener is registered, so replies reach C# only after a
            // SupportAndroidManager has been built.
            sdkManager.Call("setMessageCallBackListener", new AndroidMessageListener());
        }

        public String GetChannel()
        {
            return sdkManager.Call<String>("getChannel");
        }

        public string GetCountryCode()
        {
            return sdkManager.Call<string>("getCountryCode");
        }

        public String GetSystemVersion()
        {
            return sdkManager.Call<String>("getSystemVersion");
        }

        public String GetDeviceId()
        {
            return sdkManager.Call<String>("getDeviceId");
        }

        public String GetAppVersionName()
        {
            return sdkManager.Call<String>("getAppVersionName");
        }


        public void FacebookLogin(Action<FbLoginResult> onMessageCallBack)
        {
            // The handler is subscribed before the native call so it is in place when the reply
            // comes back. The type check makes it skip sessions from other actions.
            SupportHelper.messageCallDelegate += (o) =>
            {
                if (o is FbLoginResult)
                    onMessageCallBack((FbLoginResult) o);
            };
            sdkManager.Call("facebookLogin");
        }

        public void AppleLogin(Action<AppleLoginResult> onMessageCallBack)
        {
        }

        public void RateUs()
        {
            sdkManager.Call("rateUs");
        }

        public string GetDeepLinkUrlScheme()
        {
            return sdkManager.Call<String>("getDeepLinkUrlScheme");
        }

        public string getKeychainValueWithKey(string key)
        {
            return "";
        }

        public void setKeychainValue(string key, string value)
        {
        }

        public void FacebookLogout()
        {
            sdkManager.Call("facebookLogout");
        }

        public String GetConversionData()
        {
            return sdkManager.Call<String>("getConversionData");
        }

        public string GetiOSIDFA()
        {
            // IDFA is an iOS value, so Android returns a fixed marker.
            return "UNSUPPORTED";
        }
    }

    public class AndroidMessageListener : AndroidJavaProxy
    {
        /// <summary>
        /// The string names the Java interface this proxy implements; onResult must match one of
        /// its methods by name and signature.
        /// </summary>
        public AndroidMessageListener() : base("com.mars.sdk.MessageListener")
        {
        }

        public void onResult(string action, string resultJson, int errorCode, string errorMessage)
        {
            Debug.Log("LogMessageCallback action" + action + "resultJson:" + resultJson);
            // Only "facebookLogin" replies become FbLoginResult, which is what the type check in
            // FacebookLogin relies on.
            if (action.Equals("facebookLogin"))
            {
                lock (SupportHelper.messageCallQueue) SupportHelper.messageCallQueue.Enqueue(new FbLoginResult(action, resultJson, errorCode, errorMessage));
            }
            else
            {
                lock (SupportHelper.messageCallQueue) SupportHelper.messageCallQueue.Enqueue(new MessageCallBackSession(action, resultJson, errorCode, errorMessage));
            }
        }
    }

    /// <summary>
    /// Fixed answers used when no native SDK is present: a "US" country code, an "organic" channel,
    /// and no-op login, rate and keychain calls.
    /// </summary>
    internal class SupportDefaultManager : ISupport
    {
        public string GetCountryCode()
        {
            return "US";
        }

        public string GetChannel()
        {
            return "organic";
        }

        public String GetSystemVersion()
        {
            return "unkonwn";
        }

        public void FacebookLogin(Action<FbLoginResult> onMessageCallBack)
        {
        }

        public void AppleLogin(Action<AppleLoginResult> onMessageCallBack)
        {
        }

        public string GetAppVersionName()
        {
            return "1.0.1";
        }

        public string GetDeviceId()
        {
            return "";
        }

        public void RateUs()
        {
        }

        public string GetDeepLinkUrlScheme()
        {
            return "";
        }

        public string getKeychainValueWithKey(string key)
        {
            return "";
        }

        public void setKeychainValue(string key, string value)
        {
        }

        public void FacebookLogout()
        {
        }

        public String GetConversionData()
        {
            return "";
        }

        public string GetiOSIDFA()
        {
            return "";
        }
    }

    public class NativeCrossLogOutput : ILogOutput
    {
        public void Close()
        {
        }

        public void Log(BrameroLog.LogData logData)
        {
            // Depends on the order of LogLevel: ERROR and every level above it are forwarded, and
            // lower levels are dropped.
            if (logData.Level >= LogLevel.ERROR)
            {
                //崩溃监控 接入 firebase
                SdkManager.INSTANCE.LogGameAnalyticEvent($"LogError:{logData.Log}", 0);
                // The message and its track are packed into a JSON object with "log" and "track"
                // keys and sent to two event calls.
                var data = new Dictionary<string, string>();
                data.Add("log", logData.Log);
                data.Add("track", logData.Track);
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                SdkManager.INSTANCE.LogFireBaseEvent("LogError", json);
                SdkManager.INSTANCE.LogAppsFlyerEvent("LogError", json);
            }
        }
    }
}
