/// <summary>
/// Game progress stages for analytics, numbered from 1: start, complete, fail.
/// </summary>
public enum ProgressState
{
    start = 1,
    complete = 2,
    fail = 3,
}
