/*
 * Target platforms for an event; All is the default target in IEventBridge.LogEvent.
 */
namespace FennoLix.SdkBridge
{
    public enum EventPlatform
    {
        All,
        AF,
        GA,
        FB,
        UM,
    }
}
