/*
 * Routes analytics events from the base event bridge to the Arrow stats API, with one override per
 * channel. Each override picks a stats overload from the runtime type of the payload. A null
 * payload uses the key-only form, while other objects are either serialized with JsonUtility or
 * flattened by ObjToDic into a string-keyed dictionary. FB events are accepted and dropped.
 */
using System.Collections.Generic;
using Arrow;
using FennoLix.SdkBridge;
using UnityEngine;

namespace SDKBridge
{
    public class ArrowEventSDKBridge : EventBaseBridge
    {
        public override bool IsInitialized
        {
            get
            {
                return true;
            }
        }

        protected override void LogAllPlatformEvent(string key, object obj)
        {
            // A null payload is sent as an empty string rather than as JSON.
            string param = "";
            if (obj != null)
            {
                param = JsonUtility.ToJson(obj);
            }
            ArrowSDK.INSTANCE.stats.LogEvent(key, param);
        }

        protected override void LogAFEvent(string key, object obj)
        {
            if (obj == null)
            {
                ArrowSDK.INSTANCE.stats.LogAFEvent(key);
            }
            else
            {
                ArrowSDK.INSTANCE.stats.LogAFEvent(key, ObjToDic(obj));
            }
        }

        protected override void LogFBEvent(string key, object obj)
        {
        }

        protected override void LogGAEvent(string key, object obj)
        {
            // Only a boxed float carries a value. A payload of 3f logs the value 3, while an int 3
            // or any other object falls to the key-only call and its payload is lost.
            if (obj != null && obj is float)
            {
                ArrowSDK.INSTANCE.stats.LogGADesignEvent(key, (float)obj);
            }
            else 
            {
                ArrowSDK.INSTANCE.stats.LogGADesignEvent(key);
            }
        }

        protected override void LogUMEvent(string key, object obj)
        {
            if (obj != null)
            {
                if (obj is string)
                {
                    ArrowSDK.INSTANCE.stats.LogUMEvent(key, obj as string);
                }
                else
                {
                    ArrowSDK.INSTANCE.stats.LogUMEvent(key, ObjToDic(obj));
                }
            }
            else 
            {
                ArrowSDK.INSTANCE.stats.LogUMEvent(key);
            }
        }

        Dictionary<string, object> ObjToDic(object obj)
        {
            // A ready-made dictionary is returned as the same instance. Any other object goes
            // through JsonUtility, so only the fields it serializes reach the result.
            if (obj is Dictionary<string, object>)
            {
                return obj as Dictionary<string, object>;
            }
            JSONObject jsonObject = new JSONObject(JsonUtility.ToJson(obj));
            Dictionary<string, object> param = new Dictionary<string, object>();
            foreach (var item in jsonObject.ToDictionary())
            {
                // If ToDictionary ever yields a repeated key, the first value is kept.
                if (!param.ContainsKey(item.Key))
                {
                    param.Add(item.Key, item.Value);
                }
            }
            return param;
        }
    }
}
