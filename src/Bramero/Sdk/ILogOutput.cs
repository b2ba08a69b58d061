/*
 * Output target for BrameroLog entries that can be closed when logging ends.
 */
namespace Bramero.Sdk
{
    public interface ILogOutput
    {
        void Log(BrameroLog.LogData logData);
        
        void Close();
    }
}
