/*
 * Sends general-purpose tool calls to the Android side through ArrowSDK.CallAndroid on
 * MODULE_TOOL. Each call builds a JSONObject whose "method_name" holds one of the
 * CommonCallMethodNames constants, with arguments under positional keys such as "method_params0".
 * The methods work only when the captured platform is Android. Everywhere else, and whenever the
 * bridge call throws, they log if needed and return a fixed fallback: "" for strings, -1 for the
 * pay platform, "false" for the install check.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Arrow
{
    /// <summary>
    /// Implements ChannelIntent, but Consume ignores every message and IsConsume always returns
    /// false, so this class accepts no incoming messages.
    /// </summary>
    public class Common : ChannelIntent
    {
        public class CommonCallMethodNames
        {
            public const string GetEnvironmentVariable = "GetEnvironmentVariable";
            public const string SyncServerTime = "SyncServerTime";
            public const string getChannel = "getChannel";
            public const string getPayPlatform = "getPayPlatform";
            public const string isInstallApp = "isInstallApp";
            public const string getUserId = "getUserId";
            public const string setUserId = "setUserId";
            public const string addApiError = "addApiError";
        }

        public class InstallType
        {
            public const int ALI_PAY = 1; // 询问是否安装支付宝
            public const int WECHAT = 2; // 询问是否安装微信
        }

        private const string METHOD_NAME = "method_name";
        private const string METHOD_PARAMS = "method_params";

        private ArrowSDK arrowSDK;

        /// <summary>
        /// Read once when the object is constructed; every method compares against this cached
        /// value rather than querying Application.platform again.
        /// </summary>
        private RuntimePlatform platform = Application.platform;

        public Common(ArrowSDK arrowSDK)
        {
            this.arrowSDK = arrowSDK;
        }

        public void Consume(JSONObject obj)
        {
        }

        public bool IsConsume(int moduleName)
        {
            return false;
        }
        
        /// <summary>
        /// Returns the Android result unchanged. Off Android, or if the bridge call throws, the
        /// result is "".
        /// </summary>
        public string GetEnvironmentVariable(string key) {
            if (platform == RuntimePlatform.Android) {
                try {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.GetEnvironmentVariable);
                    // String concatenation turns METHOD_PARAMS + 0 into the key "method_params0",
                    // and + 1 into "method_params1". Arguments are passed by position under these
                    // keys.
                    jsonObject.AddField(METHOD_PARAMS + 0, key);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e) {
                    Debug.LogException(e);
                }
            }
            return "";
        }

        /**
         * 同步服务器时间，
         * @param time          服务器时间， unix 时间戳 秒
         */
        public void SyncServerTime(double time)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.SyncServerTime);
                    // The time is formatted with the invariant culture, so 12.5 is always sent as
                    // "12.5" and never with a comma separator.
                    jsonObject.AddField(METHOD_PARAMS + 0, time.ToString(CultureInfo.InvariantCulture));
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /**
         * 获取当前渠道号
         * @return Channel 渠道类型
         * @see com.arrow.api.common.ArrowStatics
         */
        public string getChannel() {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.getChannel);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return "";
        }

        /**
         * 获取当前支持的支付方式
         *
         * @return PAY_PLATFORM 支持的支付平台
         * @see com.arrow.api.common.ArrowStatics
         */
        public int getPayPlatform()
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.getPayPlatform);
                    string res = arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                    // An empty or null reply falls through to -1. A non-numeric reply makes
                    // Int32.Parse throw, which is caught below and also ends in -1. For example,
                    // "3" gives 3 and "abc" gives -1.
                    if(!String.IsNullOrEmpty(res))
                    {
                        return Int32.Parse(res);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the raw text reply for the given InstallType code. The fallback "false" is
        /// chosen so that Boolean.Parse in the two wrappers below can still parse it.
        /// </summary>
        private string isInstallApp(int type)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.isInstallApp);
                    jsonObject.AddField(METHOD_PARAMS + 0, type);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return "false";
        }

        private bool isInstallAliPay()
        {
            try
            {
                // Boolean.Parse accepts "true" or "false" regardless of case. Any other reply,
                // including null, throws, and the exception is caught and turned into false.
                return Boolean.Parse(isInstallApp(InstallType.ALI_PAY));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return false;
        }

        private bool isInstallWechat()
        {
            try
            {
                return Boolean.Parse(isInstallApp(InstallType.WECHAT));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return false;
        }

        /// <summary>
        /// Starts every bridge payload with only the method name. The callers then add their
        /// positional parameters to it.
        /// </summary>
        private JSONObject CreateEmptyMethod(string name)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField(METHOD_NAME, name);
            return jsonObject;
        }

        /**
         * 获取当前支用户ID
         */
        public string GetUserId()
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.getUserId);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return "";
        }

        public void SetUserId(string userId)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.setUserId);
                    jsonObject.AddField(METHOD_PARAMS + 0, userId);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /**
         * 打点信息
         */
        public void AddApiError(string url, string method, string body, string response_body, string erroMsg,
            long responseCode)
        {
            // Logged on every platform before the Android check, so editor and other builds still
            // show API failures in the console.
            Debug.Log("AddApiError : " + url + " : " + erroMsg + " code : " + responseCode);
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(CommonCallMethodNames.addApiError);
                    // The payload carries five positional parameters: url, method, request body,
                    // error message and response code, in keys method_params0 to method_params4.
                    jsonObject.AddField(METHOD_PARAMS + 0, url);
                    jsonObject.AddField(METHOD_PARAMS + 1, method);
                    jsonObject.AddField(METHOD_PARAMS + 2, body);
                    jsonObject.AddField(METHOD_PARAMS + 3, erroMsg);
                    jsonObject.AddField(METHOD_PARAMS + 4, responseCode);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_TOOL, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
