/*
 * Acts as the SDK's MonoBehaviour entry point: it creates one controller per module and routes
 * JSON messages between those controllers and Android. Each outgoing request is wrapped with its
 * numeric module id. Each incoming message is unwrapped by that id and handed to the matching
 * controller's Consume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Arrow
{
    /// <summary>
    /// Arrow SDK.entry of a all sdk method
    /// </summary>
    public class ArrowSDK : AndroidChannel
    {
        public class ModuleName
        {
            public static int MODULE_ADS = 0;
            public static int MODULE_STATIS = 1;
            public static int MODULE_AUTH = 2;
            public static int MODULE_TOOL = 3;
        }
		
        public static ArrowSDK INSTANCE;

        /// <summary>
        /// Keys are module ids converted to strings, so "0" maps to ads, "1" to stats, "2" to auth
        /// and "3" to common.
        /// </summary>
        private Dictionary<string, ChannelIntent> mModuleIntents = new Dictionary<string, ChannelIntent>();

        private const string MODULE_NAME_FIELD = "module_name";

        private const string MODULE_CALL_METHOD_DATA = "module_call_method_data";

        public AdsController ads; // 广告管理中心

        public StatsController stats; // 统计管理中心

        public AuthController auth; // 授权服务管理中心

        public Common common;

        private void Awake()
        {
            Debug.Log("Arrow SDK init -> " + gameObject.name);

            this.connectionAndroidChannel(); // connection to the Android

            // Every module id must have an entry in the dictionary before Android messages for it
            // are dispatched.
            ads = new AdsController(this);
            stats = new StatsController(this);
            auth = new AuthController(this);
            common = new Common(this);

            mModuleIntents[ModuleName.MODULE_ADS.ToString()] = ads;
            mModuleIntents[ModuleName.MODULE_STATIS.ToString()] = stats;
            mModuleIntents[ModuleName.MODULE_AUTH.ToString()] = auth;
            mModuleIntents[ModuleName.MODULE_TOOL.ToString()] = common;

            DontDestroyOnLoad(this.gameObject);
            // INSTANCE is set last, after the controllers exist; a second ArrowSDK that runs Awake
            // replaces it.
            INSTANCE = this;
        }

        /// <summary>
        /// Wraps a method object as {"module_name": id, "module_call_method_data": method},
        /// serialises it, and sends it through the base string overload.
        /// </summary>
        public string CallAndroid(int moduleName, JSONObject json)
        {
            JSONObject obj = new JSONObject();
            obj.AddField(MODULE_NAME_FIELD, moduleName);
            obj.AddField(MODULE_CALL_METHOD_DATA, json);
            return CallAndroid(obj.ToString());
        }

        public override void OnReceiveAndroidCall(string json)
        {
            JSONObject jsonObject = new JSONObject(json);
            // The module id arrives as a number; for example 2 selects the auth controller, which
            // receives only the module_call_method_data part.
            var moduleName = (int)jsonObject[MODULE_NAME_FIELD].n;
            ChannelIntent intent = GetAndroidIntent(moduleName);
            intent?.Consume(jsonObject[MODULE_CALL_METHOD_DATA]);
        }

        public ChannelIntent GetAndroidIntent(int moduleName)
        {
            // The Dictionary indexer throws KeyNotFoundException for an id that has no entry,
            // rather than returning null.
            return this.mModuleIntents[moduleName.ToString()];
        }
    }
}
