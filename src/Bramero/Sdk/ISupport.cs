/*
 * Internal platform helpers: device, app, channel and country information as strings, a rating
 * prompt, Facebook and Apple login through result callbacks, Facebook logout, and keychain reads
 * and writes by key.
 */
using System;
using UnityEngine;

namespace Bramero.Sdk
{
    internal interface ISupport
    {
        string GetCountryCode();
        string GetChannel();
        string GetSystemVersion();
        string GetAppVersionName();
        string GetDeviceId();
        string GetDeepLinkUrlScheme();
        string GetConversionData();
        string GetiOSIDFA();
        void RateUs();

        void FacebookLogin(Action<FbLoginResult> onMessageCallBack);
        void AppleLogin(Action<AppleLoginResult> onMessageCallBack);
        void FacebookLogout();

        string getKeychainValueWithKey(string key);
        void setKeychainValue(string key, string value);
    }
}
