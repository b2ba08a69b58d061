/*
 * Sends analytics calls to the Android side and answers queries about device identifiers and
 * remote configuration, using ArrowSDK.CallAndroid on MODULE_STATIS. Each outgoing call is a
 * JSONObject with "method_name" set to a StatsCallMethodNames constant and arguments under
 * positional "method_params0", "method_params1" and "method_params2" keys. Dictionary arguments
 * are first turned into a JSONObject by Dict2JsonObject and then passed as a nested object. Off
 * Android the logging methods do nothing and the query methods return their default value.
 * Incoming messages arrive through Consume; an "onPushEvent" message is turned into a PushMessage
 * and passed to OnPushEventCallback.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

namespace Arrow
{
    /// <summary>
    /// Unlike Common, this ChannelIntent implementation does handle incoming messages through
    /// Consume, even though IsConsume still returns false.
    /// </summary>
    public class StatsController : ChannelIntent
    {
        class InAppEvent
        {
            public const string ARROW_EVENT_CASH_OUT = "arrow_cash_out";
            public const string ARROW_EVENT_BIND_WX_PAY = "arrow_wxpay_bind";
            public const string ARROW_EVENT_BIND_ALI_PAY = "arrow_alipay_bind";
        }
        
        public class StatsCallMethodNames
        {
            public const string logEvent = "logEvent";
            public const string logAFEvent = "logAFEvent";
            public const string logUMEvent = "logUMEvent";
            public const string logGADesignEvent = "logGADesignEvent";
        
            public const string logInAppEvent = "logInAppEvent";
            
            public const string getUserGroup = "getUserGroup";
            public const string getRemoteConfig = "getRemoteConfig";
            public const string getVariable = "getVariable";
            public const string getSharedParameter = "getSharedParameter";
            public const string logAsCashOutUser = "logAsCashOutUser";
            public const string logAttrEvent = "logAttrEvent";
        }

        public class StatsReceiveMethodNames
        {
            public const string onPushEvent = "onPushEvent";
        }

        /// <summary>
        /// A title and content pair taken from the first two positional parameters of an incoming
        /// push message. Either field may be empty, but not both.
        /// </summary>
        public class PushMessage
        {
            public string title = "";
            public string content = "";

            public PushMessage(string title, string content)
            {
                this.title = title;
                this.content = content;
            }
        }
        
        /// <summary>
        /// Keys passed to the getVariable bridge call by the identifier getters further down.
        /// </summary>
        private class RemoteVariable
        {
            public const string ARROW_UMENG_DEVICE_ID = "arrow_umeng_device_id";
            public const string ARROW_KEY_IMEI = "arrow_key_imei";
            public const string ARROW_KEY_ANDROID = "arrow_key_android_id";
            public const string ARROW_KEY_OAID = "arrow_key_oaid";
            public const string ARROW_KEY_GAID = "arrow_key_gaid";
            public const string ARROW_KEY_ARROW_ID = "arrow_key_arrow_id";
        }
        
        private const string METHOD_NAME = "method_name";
        private const string METHOD_PARAMS = "method_params";
        
        private ArrowSDK arrowSDK;

        /// <summary>
        /// Captured once when the object is constructed; every bridge method checks this cached
        /// value.
        /// </summary>
        private RuntimePlatform platform = Application.platform;

        /// <summary>
        /// Starts as a no-op lambda, so OnPushEvent can invoke it without a null check unless
        /// someone assigns null to it.
        /// </summary>
        public Action<PushMessage> OnPushEventCallback = msg => {  };

        public StatsController(ArrowSDK arrowSDK)
        {
            this.arrowSDK = arrowSDK;
        }
        
        /// <summary>
        /// Dispatches on the incoming "method_name" string. Only "onPushEvent" is handled; any
        /// other action is ignored.
        /// </summary>
        public void Consume(JSONObject obj)
        {
            string action = obj[METHOD_NAME].str;
            if (action == StatsReceiveMethodNames.onPushEvent)
            {
                OnPushEvent(obj);
            }
        }

        public bool IsConsume(int moduleName)
        {
            return false;
        }

        /**
         * 声明事件
         * @param eventName 事件名
         * @param value     事件属性值
         */
        public void LogEvent(string eventName, double value)
        {
            LogEvent(eventName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Same as the double overload but for float, and also formatted with the invariant
        /// culture.
        /// </summary>
        public void logEvent(string eventName, float value)
        {
            LogEvent(eventName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The data string is turned into a JSONObject and sent as the second parameter. An empty
        /// data string is the value the dictionary and JSONObject overloads use when they have no
        /// fields.
        /// </summary>
        public void LogEvent(string eventName, string data = "")
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.logEvent);
                    jsonObject.AddField(METHOD_PARAMS + 0, eventName);
                    // The JSONObject built from data becomes a nested value under method_params1
                    // rather than a quoted string.
                    jsonObject.AddField(METHOD_PARAMS + 1, new JSONObject(data, -2, false, false));
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// A null JSONObject becomes "", so the call still goes through with an empty data value.
        /// </summary>
        public void LogEvent(string eventName, JSONObject jo)
        {
            LogEvent(eventName, jo?.ToString() ?? "");
        }

        /// <summary>
        /// A null or empty dictionary sends "" as data. Otherwise the dictionary is converted once
        /// by Dict2JsonObject and sent through the JSONObject overload, which serializes it back to
        /// a string.
        /// </summary>
        public void LogEvent(string eventName, Dictionary<string, object> fieldDict)
        {
            if (fieldDict == null || fieldDict.Keys.Count == 0)
            {
                LogEvent(eventName, "");
                return;
            }

            LogEvent(eventName, Dict2JsonObject(fieldDict));
        }
        
        private JSONObject CreateEmptyMethod(string name)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField(METHOD_NAME, name);
            return jsonObject;
        }

        /**
         * 声明 AppsFlyer 事件
         * @param eventName 事件名， AppsFlyer 手动添加的事件
         * @see  com.appsflyer.AFInAppEventType 中事件可以直接调用。
         */
        public void LogAFEvent(string eventName)
        {
            LogJustEventInAndroidStats(StatsCallMethodNames.logAFEvent, eventName);
        }

        /**
         * 声明 AppsFlyer 事件
         * @param eventName 事件名， AppsFlyer 手动添加的事件
         * @param dict      事件属性值
         * 声明 AppsFlyer 事件。
         * @see  com.appsflyer.AFInAppEventType 中事件可以直接调用。
         */
        public void LogAFEvent(string eventName, Dictionary<string, object> dict)
        {
            LogMapEventInAndroidStats(StatsCallMethodNames.logAFEvent, eventName, dict);
        }

        /**
         * 声明友盟内置事件，统一由这个接口上传
         * @param eventName 事件 ID。内置事件跟随友盟 SDK 曾经的发布集成
         * @see <a href="https://developer.umeng.com/docs/66632/detail/66639#GUID-33daa70d-a547-433c-b55b-cbe22c47eaad"></a>
         */
        public void LogUMEvent(string eventName)
        {
            LogJustEventInAndroidStats(StatsCallMethodNames.logUMEvent, eventName);
        }

        /**
         * 声明友盟事件
         * @param eventName 事件 ID
         * @param label     功能按钮具体名称
         */
        public void LogUMEvent(string eventName, string label)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.logUMEvent);
                    jsonObject.AddField(METHOD_PARAMS + 0, eventName);
                    jsonObject.AddField(METHOD_PARAMS + 1, label);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /**
         * 声明友盟事件
         * @param eventName 事件名
         * @param dict      事件属性值
         */
        public void LogUMEvent(string eventName, Dictionary<string, object> dict)
        {
            LogMapEventInAndroidStats(StatsCallMethodNames.logUMEvent, eventName, dict);
        }

        /**
         * 声明设计事件
         *
         * @param eventName 事件名
         */
        public void LogGADesignEvent(string eventName)
        {
            LogJustEventInAndroidStats(StatsCallMethodNames.logGADesignEvent, eventName);
        }

        /**
         * 声明设计事件
         * @param eventName 事件名
         * @param value     事件属性值
         */
        public void LogGADesignEvent(string eventName, float value)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.logGADesignEvent);
                    jsonObject.AddField(METHOD_PARAMS + 0, eventName);
                    jsonObject.AddField(METHOD_PARAMS + 1, value);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Returns "" for a null or empty dictionary so that callers can test for emptiness with
        /// String.IsNullOrEmpty; otherwise it returns the serialized object.
        /// </summary>
        private string Dict2Json(Dictionary<string, object> dict)
        {
            if (dict == null || dict.Keys.Count == 0)
                return "";

            return Dict2JsonObject(dict).ToString();
        }

        /**
         * 把字典转成 jo ，{key : value}
         * @param dict 字典
         * @return jo 对应的数据, value 为原数据
         */
        private JSONObject Dict2JsonObject(Dictionary<string, object> dict)
        {
            var jo = new JSONObject();
            foreach (var kv in dict)
            {
                var v = kv.Value;
                if (v == null)
                {
                    jo.AddField(kv.Key, "");
                    continue;
                }

                if (v is Boolean)
                {
                    jo.AddField(kv.Key, (bool) v);
                }
                else if (v is float)
                {
                    jo.AddField(kv.Key, (float) v);
                }
                else if (v is int)
                {
                    jo.AddField(kv.Key, (int) v);
                }
                else if (v is JSONObject)
                {
                    jo.AddField(kv.Key, (JSONObject) v);
                }
                else if (v is long)
                {
                    jo.AddField(kv.Key, (long) v);
                }
                else if (v is string)
                {
                    jo.AddField(kv.Key, (string) v);
                }
                else
                {
                    jo.AddField(kv.Key, v + "");
                }
            }

            return jo;
        }

        /// <summary>
        /// Dict2Json runs before the try, so an exception thrown while converting the dictionary
        /// reaches the caller instead of being logged. An empty dictionary gives "", which is still
        /// passed to the JSONObject constructor.
        /// </summary>
        private void LogMapEventInAndroidStats(string methodName, string eventName, Dictionary<string, object> dict)
        {
            if (platform == RuntimePlatform.Android)
            {
                string json = Dict2Json(dict);
                
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(methodName);
                    jsonObject.AddField(METHOD_PARAMS + 0, eventName);
                    jsonObject.AddField(METHOD_PARAMS + 1, new JSONObject(json, -2, false, false));
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Shared by the name-only overloads: only method_name and method_params0 are set.
        /// </summary>
        private void LogJustEventInAndroidStats(string methodName, string eventName)
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(methodName);
                    jsonObject.AddField(METHOD_PARAMS + 0, eventName);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /**
         * 声明应用内事件
         * @param eventName 事件名
         * @param dict      事件属性，可以为 string，int，JSONObject
         * @param label     附加事件属性
         */
        private void LogInAppEventInAndroidStats(string methodName, string eventName,
            Dictionary<String, object> dict = null, string label = "")
        {
            if (platform == RuntimePlatform.Android)
            {
                string json = Dict2Json(dict);
                
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(methodName);
                    jsonObject.AddField(METHOD_PARAMS + 0, eventName);
                    if (String.IsNullOrEmpty(json))
                    {
                        jsonObject.AddField(METHOD_PARAMS + 1, json);
                    }
                    else
                    {
                        jsonObject.AddField(METHOD_PARAMS + 1, new JSONObject(json, -2, false, false));
                    }

                    if (!String.IsNullOrEmpty(label))
                    {
                        jsonObject.AddField(METHOD_PARAMS + 2, label);
                    }

                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        //cash out user
        public void MarkAsCashOutUser()
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.logAsCashOutUser);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Also parameterless; only the method name is sent.
        /// </summary>
        public void LogAttrEvent()
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.logAttrEvent);
                    arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /**
         * 获取当前设备所属用户组
         * @return 相应的用户组，获取失败时返回 "default"
         */
        public string GetUserGroup()
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.getUserGroup);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return "default";
        }

        /// <summary>
        /// With no key, the payload carries no parameters, which is how GetRemoteConfig() asks for
        /// the whole configuration. defValue is sent only together with a non-empty key. Off
        /// Android the result is defValue; for example, GetRemoteConfig("k", "x") in the editor
        /// returns "x".
        /// </summary>
        private string _getRemoteConfig(string key = "", string defValue = "")
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.getRemoteConfig);
                    if (!String.IsNullOrEmpty(key))
                    {
                        jsonObject.AddField(METHOD_PARAMS + 0, key);
                        if (!String.IsNullOrEmpty(defValue))
                        {
                            jsonObject.AddField(METHOD_PARAMS + 1, defValue);
                        }
                    }

                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return defValue;
        }
        
        /**
         * 获取全部云控配置
         */
        public string GetRemoteConfig()
        {
            return _getRemoteConfig();
        }

        public string GetRemoteConfig(string key, string defValue = "")
        {
            return _getRemoteConfig(key, defValue);
        }

        /// <summary>
        /// Unlike _getRemoteConfig, both the key and the default are always sent, even when the
        /// default is "". The local fallback is also defValue.
        /// </summary>
        private string _getVariable(string key, string defValue = "")
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.getVariable);
                    jsonObject.AddField(METHOD_PARAMS + 0, key);
                    jsonObject.AddField(METHOD_PARAMS + 1, defValue);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            
            return defValue;
        }
        
        /**
         * 获取友盟 device id
         */
        public string GetUmengDeviceToken()
        {
            return _getVariable(RemoteVariable.ARROW_UMENG_DEVICE_ID, "");
        }

        /**
         * 获取当前设备 IMEI 号
         */
        public string GetIMEI()
        {
            return _getVariable(RemoteVariable.ARROW_KEY_IMEI, "");
        }

        /**
         * 获取当前设备 ANDROID ID
         */
        public string GetAndroidId()
        {
            return _getVariable(RemoteVariable.ARROW_KEY_ANDROID, "");
        }

        /**
         * 获取当前设备 OAID
         */
        public string GetOAID()
        {
            return _getVariable(RemoteVariable.ARROW_KEY_OAID, "");
        }

        /**
         * 获取当前设备 GAID
         */
        public string GetGAID()
        {
            return _getVariable(RemoteVariable.ARROW_KEY_GAID, "");
        }

        /**
         * 获取当前设备唯一标识，com.arrow.api.common.Arrow.getArrowId
         */
        public string GetArrowId()
        {
            return _getVariable(RemoteVariable.ARROW_KEY_ARROW_ID, "");
        }
        
        /**
         * 获取当前设备的共享变量参数
         * @param key 查询的key
         * @return values 查询的值
         */
        public string GetSharedParameter(string key, string defValue = "")
        {
            if (platform == RuntimePlatform.Android)
            {
                try
                {
                    JSONObject jsonObject = CreateEmptyMethod(StatsCallMethodNames.getSharedParameter);
                    jsonObject.AddField(METHOD_PARAMS + 0, key);
                    jsonObject.AddField(METHOD_PARAMS + 1, defValue);
                    return arrowSDK.CallAndroid(ArrowSDK.ModuleName.MODULE_STATIS, jsonObject);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return defValue;
        }

        /// <summary>
        /// Reads the title and content from method_params0 and method_params1. The callback is
        /// skipped only when both are null or empty; a message with just one of them is still
        /// delivered. Exceptions, including those thrown by the callback itself, are caught and
        /// logged.
        /// </summary>
        private void OnPushEvent(JSONObject obj)
        {
            try
            {
                string title = obj[METHOD_PARAMS + 0].str;
                string content = obj[METHOD_PARAMS + 1].str;
                if(string.IsNullOrEmpty(title) && string.IsNullOrEmpty(content))
                    return;

                OnPushEventCallback(new StatsController.PushMessage(title, content));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
