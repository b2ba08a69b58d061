/*
 * Top-level settings asset that bundles the ad, analytics, remote-settings and build configs.
 * buildConfig is left out of JSON, and branchName and version are hidden from the inspector.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Bramero.Sdk
{
    public class BrameroConfig : ScriptableObject
    {
        [Header("广告配置信息")] public  AdsConfig adsConfig;

        [Header("事件埋点配置信息")] public  EventConfig eventConfig; 
        
        [Header("远程参数配置信息")]  
        public RemoteConfig remoteConfig;
        
        [Header("编译时和导出工程配置信息")]
        [JsonIgnore]
        public BrameroBuildConfig buildConfig;
        
        [HideInInspector]
        public string branchName;

        [HideInInspector]
        public string version;
    }
}
