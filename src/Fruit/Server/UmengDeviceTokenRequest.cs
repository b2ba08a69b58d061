/*
 * Serializable request body that sends the device's Umeng push token as one string.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class UmengDeviceTokenRequest
    {
        public string umeng_device_token;
    }
}
