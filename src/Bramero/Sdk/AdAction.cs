/*
 * Lowercase ad lifecycle actions, one per IAdListener callback, plus unknown.
 */
namespace Bramero.Sdk
{
    public enum AdAction
    {
        ready,
        shown,
        opened,
        clicked,
        closed,
        error,
        playended,
        rewarded,
        unknown
    }
}
