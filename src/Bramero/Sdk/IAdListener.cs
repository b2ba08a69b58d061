/*
 * Callbacks for each step of an ad's lifecycle, each given the AdUnit involved; Error also
 * receives an error code and a message.
 */
namespace Bramero.Sdk
{
    public interface IAdListener
    {
        void Ready(AdUnit unit);
        void Shown(AdUnit unit);
        void Opened(AdUnit unit);
        void Clicked(AdUnit unit);
        void Closed(AdUnit unit);
        void Error(AdUnit unit, int errorCode, string errorMessage);
        void Rewared(AdUnit unit);
        void Playended(AdUnit unit);
    }
}
