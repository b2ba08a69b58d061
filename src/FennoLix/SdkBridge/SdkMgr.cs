/*
 * Holds the ads and analytics bridges the game talks through.
 */
using UnityEngine;

namespace FennoLix.SdkBridge
{
    /// <summary>
    /// Keeps the ads and analytics bridges given to SetBridges, either of which may be null, and
    /// forwards LogEvent to the analytics bridge.
    /// </summary>
    public class SdkMgr
    {
        public AdsBaseBridge AdsBridge { get; private set; }
        public EventBaseBridge EventBridge { get; private set; }

        public void SetBridges(AdsBaseBridge ads, EventBaseBridge events)
        {
            AdsBridge = ads;
            EventBridge = events;
        }

        public void LogEvent(string key, object obj, EventPlatform p = EventPlatform.All)
        {
            // Without a bridge, or before it reports initialized, the event is only warned about,
            // not kept.
            if (EventBridge != null && EventBridge.IsInitialized)
            {
                EventBridge.LogEvent(key, obj, p);
            }
            else
            {
                Debug.LogWarning("SdkMgr: no event bridge for " + key);
            }
        }
    }
}
