/*
 * Base of an analytics bridge: LogEvent hands the event to the override of its platform.
 */
namespace FennoLix.SdkBridge
{
    /// <summary>
    /// Routes an analytics event to the single per-platform override chosen by EventPlatform, or to
    /// the all-platform override by default.
    /// </summary>
    public abstract class EventBaseBridge : IEventBridge
    {
        public abstract bool IsInitialized { get; }

        public void LogEvent(string key, object obj, EventPlatform eventPlatform = EventPlatform.All)
        {
            // An EventPlatform value other than these five matches no case, and the event is
            // dropped.
            switch (eventPlatform)
            {
                case EventPlatform.All: LogAllPlatformEvent(key, obj); break;
                case EventPlatform.AF: LogAFEvent(key, obj); break;
                case EventPlatform.GA: LogGAEvent(key, obj); break;
                case EventPlatform.FB: LogFBEvent(key, obj); break;
                case EventPlatform.UM: LogUMEvent(key, obj); break;
            }
        }

        /// <summary>
        /// Each subclass decides what All means; LogEvent never calls the single-platform overrides
        /// for it.
        /// </summary>
        protected abstract void LogAllPlatformEvent(string key, object obj);
        protected abstract void LogAFEvent(string key, object obj);
        protected abstract void LogGAEvent(string key, object obj);
        protected abstract void LogFBEvent(string key, object obj);
        protected abstract void LogUMEvent(string key, object obj);
    }
}
