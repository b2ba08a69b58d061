/*
 * Remote config access: a readiness check and a string lookup by key.
 */
namespace Bramero.Sdk
{
    public interface IRemoteConfig
    {
        bool IsRemoteConfigReady();
        string GetRemoteConfig(string key);
    }
}
