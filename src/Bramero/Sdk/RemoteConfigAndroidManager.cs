/*
 * Reads remote settings by calling getRemoteConfig and isRemoteConfigReady on a native Java object
 * supplied by the creator, and returns the native results unchanged.
 */
using UnityEngine;

namespace Bramero.Sdk
{
    class RemoteConfigAndroidManager : IRemoteConfig
    {
        private AndroidJavaObject sdkManager;
        public RemoteConfigAndroidManager(AndroidJavaObject sdkManager)
        {
            this.sdkManager = sdkManager;
        }

        public string GetRemoteConfig(string key)
        {
            return sdkManager.Call<string>("getRemoteConfig", key);
        }

        public bool IsRemoteConfigReady()
        {
            return sdkManager.Call<bool>("isRemoteConfigReady");
        }
    }
}
