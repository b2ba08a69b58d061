// Stands in for the stats module of the Arrow SDK behind UnityChannelHelper (module 1): events as device lines, getters from this device's state.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Device
{
    static class ArrowStats
    {
        static readonly Dictionary<string, string> events = new Dictionary<string, string>
        {
            ["logEvent"] = "event", ["logAFEvent"] = "af_event", ["logUMEvent"] = "um_event",
            ["logGADesignEvent"] = "ga_event", ["logInAppEvent"] = "inapp_event",
        };

        static readonly Dictionary<string, string> variables = new Dictionary<string, string>
        {
            ["arrow_umeng_device_id"] = "umeng_device_id", ["arrow_key_imei"] = "imei", ["arrow_key_android_id"] = "android_id",
            ["arrow_key_oaid"] = "oaid", ["arrow_key_gaid"] = "gaid", ["arrow_key_arrow_id"] = "arrow_id",
        };

        internal static string Call(string method, List<JToken> p)
        {
            string key = UnityChannelHelper.Str(p, 0), def = UnityChannelHelper.Str(p, 1);
            switch (method)
            {
                case "getUserGroup": return Phone.Props["user_group"];
                case "getRemoteConfig":
                    if (p.Count == 0) return JsonConvert.SerializeObject(Phone.RemoteConfig);
                    return Phone.RemoteConfig.TryGetValue(key, out var value) ? value : def;
                case "getVariable": return variables.TryGetValue(key, out var id) ? Phone.Get(id) : def;
                case "getSharedParameter": return Phone.SharedParameters.TryGetValue(key, out var shared) ? shared : def;
            }
            if (events.TryGetValue(method, out var kind))
            {
                // event <key> [<payload>] [<label>]
                if (p.Count > 0) p.RemoveAt(0);
                DeviceLog.Write((kind + " " + key + " " + string.Join(" ", p.ConvertAll(UnityChannelHelper.Text).FindAll(t => t != "null" && t != ""))).TrimEnd());
            }
            else UnityChannelHelper.Line("stats", method, p);
            return null;
        }
    }
}
