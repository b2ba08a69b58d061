/*
 * Ad formats the bridge distinguishes, plus an Unknown value.
 */
namespace FennoLix.SdkBridge
{
    public enum BridgeAdType
    {
        Banner,
        Interstitial,
        RewardedVideo,
        Native,
        Offerwall,
        Unknown,
    }
}
