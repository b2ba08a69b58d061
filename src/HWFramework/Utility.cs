/*
 * Small helpers: Unix timestamps (seconds, local time), device ids and Base64 decoding.
 */
using System;
using System.Text;
using UnityEngine;

namespace HWFramework
{
    public static class Utility
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int DateTimeToUnixTimeStamp(this DateTime time)
        {
            return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime UnixTimeStampToDateTime(long timeStamp)
        {
            return Epoch.AddSeconds(timeStamp).ToLocalTime();
        }

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        // Settings.Secure.ANDROID_ID of this device.
        public static string GetAndroidID()
        {
#if UNITY_ANDROID
            try
            {
                using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var resolver = activity.Call<AndroidJavaObject>("getContentResolver"))
                using (var secure = new AndroidJavaClass("android.provider.Settings$Secure"))
                {
                    return secure.CallStatic<string>("getString", resolver, "android_id");
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("GetAndroidID failed: " + e.Message);
            }
#endif
            return string.Empty;
        }

        public static string Base64Dncode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
