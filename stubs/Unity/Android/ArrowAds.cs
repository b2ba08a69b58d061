// Stands in for the ads module of the Arrow SDK behind UnityChannelHelper (module 0): ready state, video/interstitial playback, other formats shown as device lines.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Device
{
    static class ArrowAds
    {
        const int Interstitial = 1, Video = 2, Native = 4;
        static int shows;

        internal static string Call(string method, List<JToken> p)
        {
            string place = UnityChannelHelper.Str(p, 0), id = UnityChannelHelper.Str(p, 1);
            switch (method)
            {
                case "isInitSuccessful": return UnityChannelHelper.Connected ? "true" : "false";
                case "isRewardedVideoReady": return Ready(Video, place);
                case "isInterstitialReady": return Ready(Interstitial, place);
                case "isNativeReady": return Phone.Loaded.Contains(place + "/" + id) ? "true" : "false";
            }
            UnityChannelHelper.Line("ads", method, p);
            switch (method)
            {
                case "loadRewardedVideo": Load(Video, place); break;
                case "loadInterstitial": Load(Interstitial, place); break;
                case "showRewardedVideo": Show(Video, place); break;
                case "showInterstitial": Show(Interstitial, place); break;
                case "loadNative":
                    Phone.Loaded.Add(place + "/" + id);
                    Java.Later(() => UnityChannelHelper.Send(0, "ready", Native, place, id));
                    break;
                case "removeNative": Phone.Loaded.Remove(place + "/" + id); break;
            }
            return null;
        }

        static string Key(int type, string place) => "arrow/" + type + "/" + place;

        // Videos and interstitials are preloaded by the SDK: ready unless on screen.
        static string Ready(int type, string place) => Phone.Busy.Contains(Key(type, place)) ? "false" : "true";

        static void Load(int type, string place)
        {
            if (!Phone.Busy.Contains(Key(type, place)))
                Java.Later(() => UnityChannelHelper.Send(0, "ready", type, place, place));
        }

        static void Show(int type, string place)
        {
            string id = place + "#" + ++shows;
            Phone.Play(Key(type, place), type == Video,
                action => UnityChannelHelper.Send(0, action == "rewarded" ? "rewared" : action, type, place, id),
                (code, msg) => UnityChannelHelper.Send(0, "error", type, place, id, code, msg));
        }
    }
}
