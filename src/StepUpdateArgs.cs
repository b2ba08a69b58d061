/// <summary>
/// Event payload with a step counter's previous value and the amount it changed.
/// </summary>
public struct StepUpdateArgs
{
    public int oldValue;
    public int changedValue;
}
