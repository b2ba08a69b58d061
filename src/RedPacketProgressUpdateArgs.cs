/// <summary>
/// Event payload carrying the red-packet progress value from before the change.
/// </summary>
public struct RedPacketProgressUpdateArgs
{
    public float oldValue;
}
