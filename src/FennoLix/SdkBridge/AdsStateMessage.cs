/*
 * One ad state change reported by an ads bridge: ad type, state, placement and error details.
 */
namespace FennoLix.SdkBridge
{
    public class AdsStateMessage
    {
        public readonly BridgeAdType type;
        public readonly BridgeAdState state;
        public readonly string placement;
        public readonly int errorCode;
        public readonly string errorMessage;

        public AdsStateMessage(BridgeAdType type, BridgeAdState state, string placement, int errorCode, string errorMessage)
        {
            this.type = type;
            this.state = state;
            this.placement = placement;
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }
    }
}
