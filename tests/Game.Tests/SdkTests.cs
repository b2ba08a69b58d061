/*
 * Exercises the device-facing SDK wrappers, SdkManager and ArrowSDK, in-process. Each test resets
 * EngineLoop and Phone, calls a wrapper, runs the loop so callbacks arrive, then checks listener
 * calls, callback results and DeviceLog lines. Phone's flags and tables set what the device
 * answers: failures, remote config, properties and pushes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Arrow;
using Bramero.Sdk;
using Device;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which matters because EngineLoop, Phone
    /// and DeviceLog are used as shared static state.
    /// </summary>
    [Collection("engine")]
    public class SdkTests
    {
        /// <summary>
        /// Records each ad callback as its name plus the ad unit name so a test can assert the
        /// exact order; errors also record the code.
        /// </summary>
        class AdListener : IAdListener
        {
            public readonly List<string> Calls = new List<string>();
            public void Ready(AdUnit unit) => Calls.Add("Ready " + unit?.name);
            public void Shown(AdUnit unit) => Calls.Add("Shown " + unit?.name);
            public void Opened(AdUnit unit) => Calls.Add("Opened " + unit?.name);
            public void Clicked(AdUnit unit) => Calls.Add("Clicked " + unit?.name);
            public void Closed(AdUnit unit) => Calls.Add("Closed " + unit?.name);
            public void Error(AdUnit unit, int code, string message) => Calls.Add("Error " + unit?.name + " " + code);
            public void Rewared(AdUnit unit) => Calls.Add("Rewared " + unit?.name);
            public void Playended(AdUnit unit) => Calls.Add("Playended " + unit?.name);
        }

        /// <summary>
        /// Called first in every test so loop and device state from an earlier test does not leak
        /// in.
        /// </summary>
        static void Fresh()
        {
            EngineLoop.Reset();
            Phone.Reset();
        }

        [Fact]
        public void BrameroSdkManagerReachesTheDeviceAndAnswers()
        {
            Fresh();
            var host = new GameObject("host");
            var sdk = host.AddComponent<SdkManager>();
            try
            {
                var ads = new AdListener();
                sdk.SetAdListener(ads);
                // The ad unit is ready before the call, not ready while showing, and ready again
                // once the Shown, Rewared and Closed callbacks have arrived within 0.5 s of loop
                // time.
                Assert.True(sdk.IsRewardedVideoReady("ad_common"));
                sdk.ShowRewardedVideo("ad_common");
                Assert.False(sdk.IsRewardedVideoReady("ad_common"));
                EngineLoop.Run(0.5f);
                Assert.Equal(new[] { "Shown ad_common", "Rewared ad_common", "Closed ad_common" }, ads.Calls);
                Assert.True(sdk.IsRewardedVideoReady("ad_common"));

                // Events, remote config and the country code reach or come from Phone and
                // DeviceLog without running the loop.
                sdk.LogFireBaseEvent("level_start", "{\"level\":\"3\"}");
                Assert.Contains("firebase_event level_start {\"level\":\"3\"}", DeviceLog.Lines);
                Phone.RemoteConfig["rv_rate"] = "0.5";
                Phone.Props["country"] = "BR";
                Assert.Equal("0.5", sdk.GetRemoteConfig("rv_rate"));
                Assert.Equal("BR", sdk.GetCountryCode());

                FbLoginResult login = null;
                // The login result only arrives once the loop runs.
                sdk.FacebookLogin(r => login = r);
                EngineLoop.Run(0.2f);
                Assert.Equal(Phone.Get("facebook_uid"), login.uid);
                Assert.Equal("Player", login.name);

                // A message logged through Debug.LogError is forwarded as a ga, a firebase and an
                // af event carrying the text.
                Debug.LogError("boom");
                Assert.Contains("ga_event LogError:boom 0", DeviceLog.Lines);
                Assert.Contains(DeviceLog.Lines, l => l.StartsWith("firebase_event LogError {\"log\":\"boom\""));
                Assert.Contains(DeviceLog.Lines, l => l.StartsWith("af_event LogError {\"log\":\"boom\""));
            }
            finally
            {
                // Unity defers Object.Destroy, so one loop step lets the host go before the next
                // test.
                Object.Destroy(host);
                EngineLoop.Step();
            }
        }

        [Fact]
        public void BrameroFailuresReachTheListenerAndTheLoginCallback()
        {
            Fresh();
            var host = new GameObject("host");
            var sdk = host.AddComponent<SdkManager>();
            try
            {
                var ads = new AdListener();
                sdk.SetAdListener(ads);
                // With both failure flags set, the ad reports error code 3 and nothing else. The
                // login callback gets code 1 with no uid or name.
                Phone.RewardedVideoFails = Phone.AuthFails = true;
                sdk.ShowRewardedVideo("ad_common");
                FbLoginResult login = null;
                sdk.FacebookLogin(r => login = r);
                EngineLoop.Run(0.2f);
                Assert.Equal(new[] { "Error ad_common 3" }, ads.Calls);
                Assert.Equal((1, "login cancelled", null, null), (login.errorCode, login.errorMessage, login.uid, login.name));
            }
            finally
            {
                Object.Destroy(host);
                EngineLoop.Step();
            }
        }

        [Fact]
        public void ArrowAuthPushAndGettersAnswerFromTheDevice()
        {
            Fresh();
            var arrow = new GameObject("ArrowSDK").AddComponent<ArrowSDK>();
            var auths = new List<AuthMessage>();
            // Both auth requests are answered after the loop runs, in call order, each carrying
            // back its tag. The WeChat code is the device's wechat_open_id, and the Alipay code
            // starts with ali.
            arrow.auth.authResultCallback = auths.Add;
            arrow.auth.authWechat("snsapi_userinfo", "bind");
            arrow.auth.authAli("apiname=com.alipay.account.auth", "ali");
            StatsController.PushMessage push = null;
            arrow.stats.OnPushEventCallback = m => push = m;
            Phone.PushEvent("Gift", "come back");
            EngineLoop.Run(0.2f);
            Assert.Equal(2, auths.Count);
            Assert.Equal((AuthStatus.AUTH_SUCCESS, Phone.Get("wechat_open_id"), "bind"), (auths[0].status, auths[0].auth_code, auths[0].auth_tag));
            Assert.Equal((AuthStatus.AUTH_SUCCESS, "success", "ali"), (auths[1].status, auths[1].result, auths[1].auth_tag));
            Assert.StartsWith("ali", auths[1].auth_code);
            Assert.Equal(("Gift", "come back"), (push.title, push.content));

            Phone.Props["user_group"] = "b";
            Phone.RemoteConfig["coins"] = "7";
            Assert.Equal("b", arrow.stats.GetUserGroup());
            Assert.Equal("7", arrow.stats.GetRemoteConfig("coins"));
            // A missing remote-config key returns the given default.
            Assert.Equal("x", arrow.stats.GetRemoteConfig("missing", "x"));
            arrow.common.SetUserId("u42");
            Assert.Equal("u42", arrow.common.GetUserId());
        }

        [Fact]
        public void ArrowBridgeLoadsANativeAdWithoutSettings()
        {
            Fresh();
            new GameObject("ArrowSDK").AddComponent<ArrowSDK>();
            // Null settings still issue an ads loadNative call to the device.
            new SDKBridge.ArrowAdsSDKBridge().LoadNativeAd("ad_nativebottom", null);
            Assert.Contains(DeviceLog.Lines, l => l.StartsWith("ads loadNative ad_nativebottom"));
        }

        [Fact]
        public void ArrowEventValuesStayNumbersUnderACommaLocale()
        {
            Fresh();
            var arrow = new GameObject("ArrowSDK").AddComponent<ArrowSDK>();
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes 1.5 as 1,5, and the asserts require a dot in both logged values. The
            // old culture is restored in finally so later tests keep it.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                arrow.stats.LogEvent("score", 1.5);
                arrow.stats.logEvent("time", 0.25f);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("event score 1.5", DeviceLog.Lines);
            Assert.Contains("event time 0.25", DeviceLog.Lines);
        }

        [Fact]
        public void ArrowAuthFailuresAnswerWithTheirCodesAndEmptyPushesAreDropped()
        {
            Fresh();
            var arrow = new GameObject("ArrowSDK").AddComponent<ArrowSDK>();
            var auths = new List<AuthMessage>();
            arrow.auth.authResultCallback = auths.Add;
            // Failed auths come back as WECHAT_ERR and ALIPAY_ERR with their tags, and a push with
            // empty title and content reaches no callback.
            Phone.AuthFails = true;
            arrow.auth.authWechat("snsapi_userinfo", "bind");
            arrow.auth.authAli("info", "ali");
            var pushes = 0;
            arrow.stats.OnPushEventCallback = m => pushes++;
            Phone.PushEvent("", "");
            EngineLoop.Run(0.2f);
            Assert.Equal(new[] { (AuthStatus.WECHAT_ERR, "bind"), (AuthStatus.ALIPAY_ERR, "ali") },
                auths.Select(a => (a.status, a.auth_tag)));
            Assert.Equal(0, pushes);
        }
    }
}
