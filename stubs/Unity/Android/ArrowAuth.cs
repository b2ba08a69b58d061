// Stands in for the auth module of the Arrow SDK behind UnityChannelHelper (module 2): WeChat and Alipay authorisation, WeChat sharing.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Device
{
    static class ArrowAuth
    {
        const int Ali = 0, WeChat = 1;

        internal static string Call(string method, List<JToken> p)
        {
            if (method != "auth")
            {
                UnityChannelHelper.Line("auth", method, p); // shareTextToWxSession / shareImageToWxSession
                return null;
            }
            int type = p[0].Value<int>();
            string info = UnityChannelHelper.Str(p, 1), tag = UnityChannelHelper.Str(p, 2);
            DeviceLog.Write(("auth " + (type == WeChat ? "wechat" : type == Ali ? "ali" : type.ToString()) + " " + tag).TrimEnd());
            Java.Later(() =>
            {
                if (type != Ali && type != WeChat) UnityChannelHelper.Send(2, "authError", 100, "unknown auth type " + type, tag);
                else if (info == "") UnityChannelHelper.Send(2, "authError", 99, "no auth info", tag);
                else if (Phone.AuthFails) UnityChannelHelper.Send(2, "authError", type == WeChat ? 102 : 101, "user cancelled", tag);
                else if (type == WeChat)
                    UnityChannelHelper.Send(2, "authWeChatResult", "wx" + Phone.Hex(30), Phone.Get("wechat_open_id"), Phone.Props["wechat_name"], tag);
                else UnityChannelHelper.Send(2, "authResult", "ali" + Phone.Hex(30), "success", tag);
            });
            return null;
        }
    }
}
