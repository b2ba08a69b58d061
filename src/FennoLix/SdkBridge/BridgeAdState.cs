namespace FennoLix.SdkBridge
{
    /// <summary>
    /// Lifecycle states of an ad as reported through the bridge, from Ready through Rewarded, plus
    /// Unknown.
    /// </summary>
    public enum BridgeAdState
    {
        Ready,
        WillShow,
        Shown,
        Opened,
        Clicked,
        Closed,
        Error,
        Playended,
        Rewarded,
        Unknown,
    }
}
