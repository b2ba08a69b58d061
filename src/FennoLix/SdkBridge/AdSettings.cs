/*
 * Display settings passed with an ad call: banner height and the native ad's margins.
 */
using UnityEngine;

namespace FennoLix.SdkBridge
{
    public class AdSettings
    {
        public int bannerHeight;
        public RectOffset nativeRect;
    }
}
