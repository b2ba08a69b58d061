/*
 * Starts Alipay and WeChat authorisation and WeChat text or image sharing on Android, and reports
 * authorisation outcomes through authResultCallback. Outgoing requests are method objects sent
 * under module id MODULE_AUTH. Replies reach Consume, where the three incoming method names are
 * converted into AuthMessage objects with a status code from AuthStatus. Requests produce no
 * return value; the outcome arrives only through the callback.
 */
using System;
using UnityEngine;

namespace Arrow
{
    /**
     * The type AuthController.
     **/
    public class AuthController : ChannelIntent
    {
        private const string METHOD_NAME = "method_name";

        private const string METHOD_PARAMS = "method_params";

        private ArrowSDK arrowSDK;
        private RuntimePlatform platform = Application.platform;

        /// <summary>
        /// Defaults to an empty lambda, so replies that arrive before the game assigns a handler
        /// are dropped without error.
        /// </summary>
        public Action<AuthMessage> authResultCallback = (msg) => { };

        public AuthController(ArrowSDK arrowSDK)
        {
            this.arrowSDK = arrowSDK;
        }

        /**
         * Consume.
         **/
        public void Consume(JSONObject obj)
        {
            // Unknown method names fall through to default and are ignored.
            var methodName = obj[METHOD_NAME].str;
            switch (methodName)
            {
                case AuthReceiveMethodNames.authResult:
                    OnAuthResult(obj);
                    break;
                case AuthReceiveMethodNames.authError:
                    OnAuthError(obj);
                    break;
                case AuthReceiveMethodNames.authWeChatResult:
                    OnAuthWeChatResult(obj);
                    break;
                default:
                    break;
            }
        }


        private void OnAuthWeChatResult(JSONObject obj)
        {
            var code = obj[METHOD_PARAMS + 0].str;
            var openId = obj[METHOD_PARAMS + 1].str;
            var openName = obj[METHOD_PARAMS + 2].str;
            var authTag = obj[METHOD_PARAMS + 3].str;

            // Success depends only on a non-empty openId (parameter 1), which is reported as the
            // auth_code together with the result text "OK".
            if (!string.IsNullOrEmpty(openId))
            {
                authResultCallback(new AuthMessage(AuthStatus.AUTH_SUCCESS, openId, "OK", authTag));
            }
            else
            {
                // On failure the tag comes from parameter 3 and the error message from parameter
                // 2, using the three-argument constructor, so auth_code and result stay null.
                authResultCallback(new AuthMessage(AuthStatus.WECHAT_ERR, authTag, openName));
            }

        }

        /// <summary>
        /// Every authResult reply is reported as AUTH_SUCCESS, with parameters 0, 1 and 2 becoming
        /// auth_code, result and auth_tag.
        /// </summary>
        private void OnAuthResult(JSONObject obj)
        {
            var auth_code = obj[METHOD_PARAMS + 0].str;
            var result = obj[METHOD_PARAMS + 1].str;
            var auth_tag = obj[METHOD_PARAMS + 2].str;
            authResultCallback(new AuthMessage(AuthStatus.AUTH_SUCCESS, auth_code, result, auth_tag));
        }

        private void OnAuthError(JSONObject obj)
        {
            // The status comes from Android as a number, for example 101 for ALIPAY_ERR, and is
            // passed through unchanged.
            var auth_status = (int)obj[METHOD_PARAMS + 0].n;
            var error_message = obj[METHOD_PARAMS + 1].str;
            var auth_tag = obj[METHOD_PARAMS + 2].str;
            authResultCallback(new AuthMessage(auth_status, auth_tag, error_message));
        }

        #region 对外接口
        /// <summary>
        /// auth_tag is sent with the request and read back from each reply, so callers can match
        /// replies to requests; it defaults to an empty string.
        /// </summary>
        public void authAli(string auth_str, string auth_tag = "")
        {
            auth(AuthType.AUTH_ALI, auth_str, auth_tag);
        }

        public void authWechat(string auth_str, string auth_tag = "")
        {
            auth(AuthType.AUTH_WECHAT, auth_str, auth_tag);
        }

        /// <summary>
        /// type is sent as method_params0, so 0 selects Alipay and 1 selects WeChat; auth_str and
        /// auth_tag follow at indices 1 and 2.
        /// </summary>
        private void auth(int type, string auth_str, string auth_tag)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AuthCallMethodNames.auth);
                    m.AddField(METHOD_PARAMS + 0, type);
                    m.AddField(METHOD_PARAMS + 1, auth_str);
                    m.AddField(METHOD_PARAMS + 2, auth_tag);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_AUTH, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }

        }

        public void ShareTextToWxSession(string text)
        {
            // Null or empty text returns before any request is built; Equals(text, null) is the
            // static object.Equals, so a null text does not throw here.
            if (Equals(text, null) || text.Length == 0) return;
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AuthCallMethodNames.shareTextToWxSession);
                    m.AddField(METHOD_PARAMS + 0, text);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_AUTH, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// 保存图片后share
        /// </summary>
        /// <param name="path">保存的图片的本地路径</param>
        public void ShareImageToWxSession(string path)
        {
            // A null or empty path is rejected in the same way; the path is sent unchanged as
            // method_params0.
            if (Equals(path, null) || path.Length == 0) return;
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject m = CreateEmptyMethod(AuthCallMethodNames.shareImageToWxSession);
                    m.AddField(METHOD_PARAMS + 0, path);
                    this.arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_AUTH, m);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        #endregion


        /// <summary>
        /// Always returns false; routing is done by ArrowSDK's module dictionary.
        /// </summary>
        public bool IsConsume(int moduleName)
        {
            return false;
        }

        private JSONObject CreateEmptyMethod(string name)
        {
            JSONObject method = new JSONObject();
            method.AddField(METHOD_NAME, name);
            return method;
        }
    }

    /// <summary>
    /// Only fields set by the chosen constructor are filled in, and the others stay null.
    /// </summary>
    public class AuthMessage
    {
        /// <summary>
        /// 授权返回值
        /// </summary>
        public int status;

        /// <summary>
        /// 授权码
        /// </summary>
        public string auth_code;

        /// <summary>
        /// 授权结果描述
        /// </summary>
        public string result;

        /// <summary>
        /// 授权标记
        /// </summary>
        public string auth_tag;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string error_message;

        /// <summary>
        /// Used for successful replies; error_message remains null.
        /// </summary>
        public AuthMessage(int status, string auth_code, string result, string auth_tag)
        {
            this.status = status;
            this.auth_code = auth_code;
            this.result = result;
            this.auth_tag = auth_tag;
        }

        /// <summary>
        /// Used for errors: auth_code and result remain null, so handlers should check status
        /// before reading them.
        /// </summary>
        public AuthMessage(int status, string auth_tag, string error_message)
        {
            this.status = status;
            this.auth_tag = auth_tag;
            this.error_message = error_message;
        }
    }

    /// <summary>
    /// Status codes carried in AuthMessage.status: AUTH_SUCCESS is 200, and the errors use 99 to
    /// 102.
    /// </summary>
    public class AuthStatus
    {
        /// <summary>
        /// SDK初始化失败
        /// </summary>
        public const int SDK_ERR = 99;

        /// <summary>
        /// 方法未实现
        /// </summary>
        public const int NOT_IMP = 100;

        /// <summary>
        /// 支付宝SDK异常
        /// </summary>
        public const int ALIPAY_ERR = 101;

        /// <summary>
        /// 微信授权异常
        /// </summary>
        public const int WECHAT_ERR = 102;

        /// <summary>
        /// 授权成功
        /// </summary>
        public const int AUTH_SUCCESS = 200;

    }

    /// <summary>
    /// The values are sent to Android as the first auth parameter.
    /// </summary>
    public class AuthType
    {
        /// <summary>
        /// Ali auth vale is 0.
        /// </summary>
        public const int AUTH_ALI = 0;

        /// <summary>
        /// Wechat auth value is 1.
        /// </summary>
        public const int AUTH_WECHAT = 1;


    }

    public class AuthCallMethodNames
    {
        public const string auth = "auth";
        public const string shareTextToWxSession = "shareTextToWxSession";
        public const string shareImageToWxSession = "shareImageToWxSession";
    }

    public class AuthReceiveMethodNames
    {
        public const string authResult = "authResult";
        public const string authError = "authError";
        public const string authWeChatResult = "authWeChatResult";
    }
}
