/*
 * Connects the game's ad calls to the Android side and turns ad events sent back from Android into
 * AdMessage callbacks. Outgoing requests build a JSON method object holding a method name plus
 * numbered parameters. ArrowSDK.CallAndroid wraps that object under module id MODULE_ADS and sends
 * it across the channel. Incoming events reach Consume after ArrowSDK has unwrapped the module
 * envelope. Consume dispatches on the method name to one handler per event, and each handler reads
 * the positional parameters and invokes messageActionReceiver. Every outgoing call does nothing
 * off Android, and any exception is logged instead of being thrown to the caller.
 */
using System;
using UnityEngine;

namespace Arrow
{
    /// <summary>
    /// Registered by ArrowSDK under module id MODULE_ADS, so incoming messages whose module_name is
    /// 0 are passed to Consume here.
    /// </summary>
    public class AdsController : ChannelIntent
    {
        /// <summary>
        /// The key that holds the method name, in both directions: outgoing requests and incoming
        /// events use the same field.
        /// </summary>
        private const string METHOD_NAME = "method_name";
        /// <summary>
        /// Parameters are stored under this prefix with their position appended, so METHOD_PARAMS +
        /// 0 becomes "method_params0", METHOD_PARAMS + 1 becomes "method_params1", and so on; the
        /// order of AddField calls does not matter, only the index.
        /// </summary>
        private const string METHOD_PARAMS = "method_params";
        /// <summary>
        /// The SDK component that owns this controller; every outgoing request goes through its
        /// CallAndroid(int, JSONObject) overload.
        /// </summary>
        private ArrowSDK arrowSDK;
        /// <summary>
        /// Read once when the controller is constructed; every public call compares against it and
        /// quietly does nothing on any platform other than Android.
        /// </summary>
        private RuntimePlatform platform = Application.platform;
        /// <summary>
        /// Starts as an empty lambda, so events arriving before the game assigns a handler are
        /// dropped instead of causing a null delegate call; assigning replaces that default, and +=
        /// keeps it alongside the new handler.
        /// </summary>
        public Action<AdMessage> messageActionReceiver = (msg) => { };

        /// <summary>
        /// ArrowSDK constructs this in Awake and passes itself, so the reference is set before any
        /// request can be made.
        /// </summary>
        public AdsController(ArrowSDK arrowSDK)
        {
            this.arrowSDK = arrowSDK;
        }

        /// <summary>
        /// Receives the inner method object, without the module envelope, and selects a handler by
        /// the string under method_name; each handler reads its own parameters from the same
        /// object.
        /// </summary>
        public void Consume(JSONObject obj)
        {
            var methodName = obj[METHOD_NAME].str;
            switch (methodName)
            {
                case AdsReceiveMethodNames.ready:
                    onReady(obj);
                    break;

                case AdsReceiveMethodNames.shown:
                    shown(obj);
                    break;

                case AdsReceiveMethodNames.opened:
                    opened(obj);
                    break;

                case AdsReceiveMethodNames.clicked:
                    clicked(obj);
                    break;

                case AdsReceiveMethodNames.closed:
                    closed(obj);
                    break;

                case AdsReceiveMethodNames.error:
                    error(obj);
                    break;

                case AdsReceiveMethodNames.rewared:
                    rewared(obj);
                    break;

                case AdsReceiveMethodNames.playended:
                    playended(obj);
                    break;

                // Method names that are not listed, for example a new event added on the Android
                // side, are silently ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Always returns false; the decision about which messages come here is made by ArrowSDK's
        /// module lookup, not by this method.
        /// </summary>
        public bool IsConsume(int moduleName)
        {
            return false;
        }

        /// <summary>
        /// Every non-error event carries the same three parameters: index 0 is the numeric ad type,
        /// 1 is the ad id, and 2 is the placement name.
        /// </summary>
        private void onReady(JSONObject obj)
        {
            // The numeric field arrives as a float in n and is truncated by the cast, so a value
            // of 2.0 becomes ad type 2.
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            // Non-error events have no error details, so the code is passed as 0 and the message
            // as an empty string.
            this.messageActionReceiver(new AdMessage(AdAction.READY, adType, adId, placementName, 0, ""));
        }

        private void shown(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            this.messageActionReceiver(new AdMessage(AdAction.SHOWN, adType, adId, placementName, 0, ""));
        }

        private void opened(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            this.messageActionReceiver(new AdMessage(AdAction.OPENED, adType, adId, placementName, 0, ""));
        }

        private void clicked(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            this.messageActionReceiver(new AdMessage(AdAction.CLICKED, adType, adId, placementName, 0, ""));
        }

        private void closed(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            this.messageActionReceiver(new AdMessage(AdAction.CLOSED, adType, adId, placementName, 0, ""));
        }

        /// <summary>
        /// Error events add two more parameters after the shared three: index 3 is the numeric
        /// error code and index 4 is the error text.
        /// </summary>
        private void error(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            // The code is truncated to int in the same way as the ad type; a payload holding 3.0
            // at "method_params3" yields code 3.
            var code = (int)obj[METHOD_PARAMS + 3].n;
            var msg = obj[METHOD_PARAMS + 4].str;
            this.messageActionReceiver(new AdMessage(AdAction.ERROR, adType, adId, placementName, code, msg));
        }

        /// <summary>
        /// Handles the event named "rewared" and maps it to AdAction.REWARDED; unlike the other
        /// handlers it is public, so it can also be invoked directly with a prepared JSONObject.
        /// </summary>
        public void rewared(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            this.messageActionReceiver(new AdMessage(AdAction.REWARDED, adType, adId, placementName, 0, ""));
        }

        /// <summary>
        /// Reports the end of playback through AdAction.PLAYENDED, using the same three-parameter
        /// layout as the other non-error events.
        /// </summary>
        private void playended(JSONObject obj)
        {
            var adType = (int)obj[METHOD_PARAMS + 0].n;
            var adId = obj[METHOD_PARAMS + 1].str;
            var placementName = obj[METHOD_PARAMS + 2].str;
            this.messageActionReceiver(new AdMessage(AdAction.PLAYENDED, adType, adId, placementName, 0, ""));
        }


        /// <summary>
        /// Asks Android synchronously whether a rewarded video is ready for the placement and
        /// returns its answer; the result is false off Android, when the reply cannot be parsed, or
        /// when the call throws.
        /// </summary>
        public bool IsRewardedVideoReady(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.isRewardedVideoReady);
                    m.AddField(METHOD_PARAMS + 0, placementName);

                    // This is a blocking call that returns the Android side's reply as a string;
                    // if no channel object is available the reply is null.
                    string retValue = this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);

                    // bool.Parse accepts "true" or "false" in any letter case; a null reply raises
                    // ArgumentNullException and something like "1" raises FormatException, and
                    // both are caught below.
                    return bool.Parse(retValue);

                }
                catch (System.Exception e)
                {
                    // Logging here rather than rethrowing keeps a failing query from interrupting
                    // game code; the method then falls through to return false.
                    Debug.LogException(e);
                }
            }
            // Reached off Android and after any caught exception, so false here means either not
            // ready or unknown.
            return false;

        }

        /// <summary>
        /// Sends a load request only; the outcome is reported later through messageActionReceiver,
        /// as a READY or ERROR event, not through a return value.
        /// </summary>
        public void LoadRewardedVideo(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.loadRewardedVideo);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    // Whatever string Android returns is discarded; only the query methods read a
                    // reply.
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Requests display of the rewarded video for the placement; the events that follow (SHOWN,
        /// REWARDED, CLOSED and so on) arrive asynchronously through Consume.
        /// </summary>
        public void ShowRewardedVideo(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showRewardedVideo);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }







        /// <summary>
        /// The same query pattern as IsRewardedVideoReady, but for interstitials; false also covers
        /// non-Android platforms and failed calls.
        /// </summary>
        public bool IsInterstitialReady(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.isInterstitialReady);
                    m.AddField(METHOD_PARAMS + 0, placementName);

                    string retValue = this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);

                    return bool.Parse(retValue);

                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Starts loading an interstitial for the placement; readiness is found out afterwards
        /// through IsInterstitialReady or a READY event.
        /// </summary>
        public void LoadInterstitial(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.loadInterstitial);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Requests display of an interstitial for the placement; this method does not check
        /// readiness itself.
        /// </summary>
        public void ShowInterstitial(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showInterstitial);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }








        /// <summary>
        /// The simplest of the three showBanner forms, sending only parameter 0; the overloads add
        /// layout values at later indices under the same method name.
        /// </summary>
        public void ShowBanner(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showBanner);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Sends the same showBanner method with the height at index 1, so the Android side has to
        /// tell the overloads apart by which parameters are present.
        /// </summary>
        public void ShowBanner(string placementName, int height)
        {

            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showBanner);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    // An int is added as a numeric JSON field, not as a string.
                    m.AddField(METHOD_PARAMS + 1, height);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Positions the banner by four edge values, sent in the fixed order left, right, top,
        /// bottom at indices 1 to 4.
        /// </summary>
        public void ShowBanner(string placementName, int left, int right, int top, int bottom)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showBanner);
                    // Keep this index order: for a call such as ShowBanner("main", 0, 0, 100, 0),
                    // top arrives as "method_params3" with the value 100.
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, left);
                    m.AddField(METHOD_PARAMS + 2, right);
                    m.AddField(METHOD_PARAMS + 3, top);
                    m.AddField(METHOD_PARAMS + 4, bottom);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Removes the banner for the placement; the name sent must match the name used with
        /// showBanner.
        /// </summary>
        public void RemoveBanner(string placementName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.removeBanner);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Queries whether the Android ad SDK finished initialising; returns false off Android or
        /// on any failure, which is the same value it returns for a real failure.
        /// </summary>
        public bool IsInitSuccessful()
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    // This request carries a method name but no parameters.
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.isInitSuccessful);
                    string retValue = this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                    return bool.Parse(retValue);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Native ads are identified by both the placement name (index 0) and a caller-chosen id
        /// (index 1), so several native ads can share a placement.
        /// </summary>
        public bool isNativeAdReady(string placementName, string id)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.isNativeReady);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    string retValue = arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                    return bool.Parse(retValue);

                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Loads a native ad and sends its layout rectangle at the same time: the id is at index 1,
        /// and left, right, top and bottom are at indices 2 to 5.
        /// </summary>
        public void loadNativeAd(string placementName, string id, int left, int right, int top, int bottom)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    // Parameter positions here are one higher than in ShowBanner because the id
                    // takes index 1.
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.loadNative);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    m.AddField(METHOD_PARAMS + 2, left);
                    m.AddField(METHOD_PARAMS + 3, right);
                    m.AddField(METHOD_PARAMS + 4, top);
                    m.AddField(METHOD_PARAMS + 5, bottom);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Shows a native ad by placement and id without sending a rectangle, which leaves layout
        /// to whatever the Android side already holds for that ad.
        /// </summary>
        public void showNativeAd(string placementName, string id)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showNative);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Sends the same showNative method as showNativeAd, with the rectangle added at indices 2
        /// to 5.
        /// </summary>
        public void ShowNativeAd(string placement, string id, int left, int right, int top, int bottom)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showNative);
                    m.AddField(METHOD_PARAMS + 0, placement);
                    m.AddField(METHOD_PARAMS + 1, id);
                    m.AddField(METHOD_PARAMS + 2, left);
                    m.AddField(METHOD_PARAMS + 3, right);
                    m.AddField(METHOD_PARAMS + 4, top);
                    m.AddField(METHOD_PARAMS + 5, bottom);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Removes the native ad identified by the placement and id pair sent at indices 0 and 1.
        /// </summary>
        public void removeNativeAd(string placementName, string id)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.removeNative);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }



        /// <summary>
        /// Float ads use the same six-parameter layout as native ads: placement, id, then left,
        /// right, top and bottom.
        /// </summary>
        public void showFloatAd(string placementName, string id, int left, int right, int top, int bottom)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showFloat);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    m.AddField(METHOD_PARAMS + 2, left);
                    m.AddField(METHOD_PARAMS + 3, right);
                    m.AddField(METHOD_PARAMS + 4, top);
                    m.AddField(METHOD_PARAMS + 5, bottom);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Removes the float ad identified by placement and id.
        /// </summary>
        public void removeFloatAd(string placementName, string id)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.removeFloat);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Button ads also use the placement, id and four-edge layout at indices 0 to 5.
        /// </summary>
        public void ShowButtonAd(string placementName, string id, int left, int right, int top, int bottom)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showButton);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    m.AddField(METHOD_PARAMS + 2, left);
                    m.AddField(METHOD_PARAMS + 3, right);
                    m.AddField(METHOD_PARAMS + 4, top);
                    m.AddField(METHOD_PARAMS + 5, bottom);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Removes the button ad identified by placement and id.
        /// </summary>
        public void RemoveButtonAd(string placementName, string id)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.removeButton);
                    m.AddField(METHOD_PARAMS + 0, placementName);
                    m.AddField(METHOD_PARAMS + 1, id);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Sends only a URL at index 0, with no placement name.
        /// </summary>
        public void showH5Ad(string url)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AdsCallMethodNames.showH5Ad);
                    m.AddField(METHOD_PARAMS + 0, url);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_ADS, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        /// <summary>
        /// Starts every outgoing request with only the method_name field set; callers then add
        /// method_params0, method_params1 and so on.
        /// </summary>
        private JSONObject CreateEmptyMethod(string name)
        {
            JSONObject method = new JSONObject();
            method.AddField(METHOD_NAME, name);
            return method;
        }

        /// <summary>
        /// These strings must match, exactly, the method names the Android side sends in events;
        /// Consume compares them as plain strings.
        /// </summary>
        public class AdsReceiveMethodNames
        {
            public const string ready = "ready";

            public const string shown = "shown";

            public const string opened = "opened";

            public const string clicked = "clicked";

            public const string closed = "closed";

            public const string error = "error";

            public const string rewared = "rewared";

            public const string playended = "playended";
        }

        /// <summary>
        /// These are the method names placed in outgoing requests; the Android side dispatches on
        /// them, so renaming a value here changes which Android method runs.
        /// </summary>
        public class AdsCallMethodNames
        {
            public const string isRewardedVideoReady = "isRewardedVideoReady";

            public const string loadRewardedVideo = "loadRewardedVideo";

            public const string showRewardedVideo = "showRewardedVideo";

            public const string isInterstitialReady = "isInterstitialReady";

            public const string loadInterstitial = "loadInterstitial";

            public const string showInterstitial = "showInterstitial";

            public const string removeBanner = "removeBanner";

            public const string showBanner = "showBanner";

            public const string isInitSuccessful = "isInitSuccessful";

            public const string isNativeReady = "isNativeReady";

            public const string loadNative = "loadNative";

            public const string showNative = "showNative";

            public const string removeNative = "removeNative";

            public const string setNativeVisible = "setNativeVisible";

            public const string setNativeRect = "setNativeRect";

            public const string showFloat = "showFloat";

            public const string removeFloat = "removeFloat";

            public const string showButton = "showButton";

            public const string removeButton = "removeButton";

            public const string showH5Ad = "showH5Ad";
        }
    }
}
