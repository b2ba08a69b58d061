// Stands in for com.arrow.helper.channel.UnityChannelHelper, the Arrow SDK's JSON channel: routes onUnityCall to the ads, stats, auth and tool modules and calls back through the ChannelListener proxy.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Device
{
    public class UnityChannelHelper
    {
        static readonly UnityChannelHelper instance = new UnityChannelHelper();
        static readonly string[] modules = { "ads", "stats", "auth", "tool" };
        AndroidJavaProxy channel;

        public static UnityChannelHelper getInstance(Activity activity) => instance;

        internal static bool Connected => instance.channel != null;

        public void setChannel(AndroidJavaProxy listener)
        {
            channel = listener;
            DeviceLog.Write("arrow sdk connected");
        }

        public string onUnityCall(string json)
        {
            var call = JObject.Parse(json);
            int module = (int)call["module_name"];
            var data = (JObject)call["module_call_method_data"];
            string method = (string)data["method_name"];
            var p = new List<JToken>();
            for (int i = 0; data.TryGetValue("method_params" + i, out var t); i++) p.Add(t);
            switch (module)
            {
                case 0: return ArrowAds.Call(method, p);
                case 1: return ArrowStats.Call(method, p);
                case 2: return ArrowAuth.Call(method, p);
                case 3: return ArrowTool.Call(method, p);
                default: DeviceLog.Write("arrow unknown module " + module + " " + method); return null;
            }
        }

        // Calls Unity through the channel proxy now, with the JSON the Java side sends.
        internal static void Send(int module, string method, params object[] args)
        {
            var data = new JObject { ["method_name"] = method };
            for (int i = 0; i < args.Length; i++) data["method_params" + i] = args[i] == null ? JValue.CreateNull() : JToken.FromObject(args[i]);
            DeviceLog.Write(modules[module] + " -> " + method + " " + string.Join(" ", args));
            var json = new JObject { ["module_name"] = module, ["module_call_method_data"] = data };
            Java.Send(instance.channel, "call", json.ToString(Formatting.None));
        }

        internal static string Str(List<JToken> p, int i) => i < p.Count && p[i].Type != JTokenType.Null ? Text(p[i]) : "";

        internal static string Text(JToken t) => t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);

        // The device line of a call: module, method and its parameters.
        internal static void Line(string module, string method, List<JToken> p) =>
            DeviceLog.Write((module + " " + method + " " + string.Join(" ", p.Select(Text))).TrimEnd());
    }
}
