/// <summary>
/// Payload for a fruit-clear event: fruit type, cleared count, and whether it was a bomb.
/// </summary>
public struct FruitClearArgs
{
    public int type;
    public int count;
    public bool isBomb;
}
