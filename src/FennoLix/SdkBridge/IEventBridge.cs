/*
 * Analytics bridge: reports whether it is ready and logs a keyed event to one or all platforms.
 */
namespace FennoLix.SdkBridge
{
    public interface IEventBridge
    {
        bool IsInitialized { get; }
        
        void LogEvent(string key, object obj, EventPlatform eventPlatform = EventPlatform.All);
    }
}
