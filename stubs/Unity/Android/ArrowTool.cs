// Stands in for the tool module of the Arrow SDK behind UnityChannelHelper (module 3): environment, server time, channel, pay platform, installed apps, user id, API errors.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Device
{
    static class ArrowTool
    {
        internal static string Call(string method, List<JToken> p)
        {
            string a = UnityChannelHelper.Str(p, 0);
            switch (method)
            {
                case "GetEnvironmentVariable": return Environment.GetEnvironmentVariable(a) ?? "";
                case "getChannel": return Phone.Props["channel"];
                case "getPayPlatform": return Phone.Props["pay_platform"];
                case "isInstallApp": return Phone.Props[a == "1" ? "alipay_installed" : "wechat_installed"];
                case "getUserId": return Phone.Get("user_id");
            }
            if (method == "addApiError") // url, http method, body, error, response code
                DeviceLog.Write("tool addApiError " + a + " " + UnityChannelHelper.Str(p, 4) + " " + UnityChannelHelper.Str(p, 3));
            else UnityChannelHelper.Line("tool", method, p);
            switch (method)
            {
                case "SyncServerTime": Phone.ServerTime = (long)double.Parse(a, CultureInfo.InvariantCulture); break;
                case "setUserId": Phone.Set("user_id", a); break;
            }
            return null;
        }
    }
}
