// Stands in for the phone itself: its ids (kept in the data folder), properties, SDK settings, ad playback and the test hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Device
{
    public static class Phone
    {
        public static bool RewardedVideoFails;  // env DEVICE_RV_FAIL=1: rewarded videos fail to play (error, no reward)
        public static bool AuthFails;           // env DEVICE_AUTH_FAIL=1: WeChat/Ali/Facebook logins answer with an error
        public static readonly Dictionary<string, string> Props = new Dictionary<string, string>();
        public static readonly Dictionary<string, string> RemoteConfig = new Dictionary<string, string>();
        public static readonly Dictionary<string, string> SharedParameters = new Dictionary<string, string>();
        public static long ServerTime;           // unix seconds from the last SyncServerTime
        internal static readonly HashSet<string> Busy = new HashSet<string>();   // ads on screen
        internal static readonly HashSet<string> Loaded = new HashSet<string>(); // native ads loaded

        static Dictionary<string, string> ids;
        static string idsPath;

        static Phone() => Reset();

        // Back to a fresh device: settings from the environment, default properties; ids are re-read from the data folder.
        public static void Reset()
        {
            RewardedVideoFails = Environment.GetEnvironmentVariable("DEVICE_RV_FAIL") == "1";
            AuthFails = Environment.GetEnvironmentVariable("DEVICE_AUTH_FAIL") == "1";
            Props.Clear();
            foreach (var kv in new[] { "channel=official", "pay_platform=1", "user_group=default", "country=CN",
                         "system_version=10", "app_version=1.0.0", "deep_link_scheme=", "conversion_data={\"af_status\":\"Organic\"}",
                         "alipay_installed=true", "wechat_installed=true", "wechat_name=wx_user", "facebook_name=Player",
                         "offerwall_credits=0" })
                Props[kv.Substring(0, kv.IndexOf('='))] = kv.Substring(kv.IndexOf('=') + 1);
            RemoteConfig.Clear();
            SharedParameters.Clear();
            ServerTime = 0;
            Busy.Clear();
            Loaded.Clear();
            ids = null;
            Java.Forget();
        }

        // Delivers a push notification to the game through the Arrow channel (stats onPushEvent), on a later frame.
        public static void PushEvent(string title, string content)
        {
            DeviceLog.Write("push " + title + ": " + content);
            Java.Later(() => UnityChannelHelper.Send(1, "onPushEvent", title, content));
        }

        // This device's stable ids (arrow_id, android_id, imei, oaid, gaid, umeng_device_id, wechat_open_id,
        // facebook_uid) and user_id, in device.json of Application.persistentDataPath.
        public static string Get(string key) => Ids().TryGetValue(key, out var v) ? v : "";

        public static void Set(string key, string value)
        {
            Ids()[key] = value;
            Save();
        }

        static Dictionary<string, string> Ids()
        {
            var path = Path.Combine(Application.persistentDataPath, "device.json");
            if (ids != null && idsPath == path) return ids;
            idsPath = path;
            ids = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null;
            ids ??= new Dictionary<string, string>();
            var made = new Dictionary<string, Func<string>>
            {
                ["arrow_id"] = () => Hex(32), ["android_id"] = () => Hex(16), ["imei"] = () => Digits(15),
                ["oaid"] = () => Guid.NewGuid().ToString(), ["gaid"] = () => Guid.NewGuid().ToString(),
                ["umeng_device_id"] = () => Hex(32), ["wechat_open_id"] = () => "o" + Hex(27), ["facebook_uid"] = () => Digits(16),
            };
            int before = ids.Count;
            foreach (var kv in made)
                if (!ids.ContainsKey(kv.Key)) ids[kv.Key] = kv.Value();
            if (ids.Count != before) Save();
            return ids;
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(idsPath));
            File.WriteAllText(idsPath, JsonConvert.SerializeObject(ids, Formatting.Indented));
        }

        internal static string Hex(int length) => string.Concat(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N")).Substring(0, length);

        static string Digits(int length) => string.Concat(Hex(length).Select(c => (char)('0' + System.Convert.ToInt32(c.ToString(), 16) % 10)));

        // Plays an ad on the screen: busy until closed; shown, rewarded (videos) and closed reported on later frames.
        internal static void Play(string key, bool video, Action<string> report, Action<int, string> fail)
        {
            if (Busy.Contains(key)) { Java.Later(() => fail(2, "ad is already showing")); return; }
            if (video && RewardedVideoFails) { Java.Later(() => fail(3, "video failed to play")); return; }
            Busy.Add(key);
            var steps = new List<Action> { () => report("shown") };
            if (video) steps.Add(() => report("rewarded"));
            steps.Add(() => { Busy.Remove(key); report("closed"); });
            Java.Later(steps.ToArray());
        }
    }
}
