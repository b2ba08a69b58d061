/*
 * Where a red-packet reward came from, as fixed numeric codes starting at 1.
 */
namespace Fruit.Server
{
    public enum RedPacketSourceType
    {
        PassLevel = 1,
        InLevel = 2,
        OnLineAward = 3,
        Wheel = 4,
        SignIn = 5,
    }
}
