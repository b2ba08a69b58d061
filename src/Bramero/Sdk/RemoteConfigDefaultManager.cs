/*
 * Used when there is no native layer: it is never ready, and every key returns an empty string.
 */
using UnityEngine;

namespace Bramero.Sdk
{
    internal class RemoteConfigDefaultManager : IRemoteConfig
    {
        public string GetRemoteConfig(string key)
        {
            return "";
        }

        public bool IsRemoteConfigReady()
        {
            return false;
        }
    }
}
