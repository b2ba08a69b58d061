/*
 * Defines the ad configuration asset, edited in the Unity inspector and serialised with
 * Newtonsoft.Json. AdsConfig holds one AdsNetWork, which lists its AdUnit placements. Fields
 * marked JsonIgnore exist only for editing, and enum fields are written as their names through
 * StringEnumConverter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bramero.Sdk
{
    public class AdsConfig : ScriptableObject
    {
        [Header("广告位")] public AdsNetWork ads;
        [Header("应用ID")] public int app_id = 1;
        [Header("广告版本")] public int ad_version = 1;
    }

    [Serializable]
    public class AdsNetWork
    {
        [Header("应用KEY")] 
        public string app_id;

        [Header("广告位")] public AdUnit[] units;

        /// <summary>
        /// temporaryDic is left out of JSON, and Unity does not serialise the Dictionary
        /// localExtras, so the two hold extra data separately for the inspector and for JSON.
        /// </summary>
        [Header("广告源附加信息")] [JsonIgnore] 
        public LocalExtrasNetwork[] temporaryDic;

        [Header("广告源")] [JsonConverter(typeof(StringEnumConverter))] 
        [HideInInspector] 
        public NetWorkSource source = NetWorkSource.unknown;
        public Dictionary<string, string> localExtras = new Dictionary<string, string>();
    }

    [Serializable]
    public class AdUnit
    {
        public string name;
        [Header("广告类型")]
        
        [JsonConverter(typeof(StringEnumConverter))] 
        public AdType type;
        
        public string unit_id;   
        
        [JsonConverter(typeof(StringEnumConverter))] 
        public NetWorkSource source;
        
        [Header("使用服务器callback")]
        public bool serverCallBack;

        [Header("广告位附加信息")] [JsonIgnore] 
        public LocalExtrasAdUnit[] temporaryDic;

        /// <summary>
        /// Builds a new unit on each call with unknown name, unit id, type and source, so callers
        /// may change it without affecting anyone else.
        /// </summary>
        public static AdUnit getUnKnownAdUnit()
        {
            return new AdUnit() {type = AdType.unknown, name = "unknown", unit_id = "unknown", source = NetWorkSource.unknown};
        }
        public Dictionary<string, string> localExtras = new Dictionary<string, string>();
    }

  [Serializable]
    public class LocalExtrasNetwork
    {
        public LocalExtralNetworkAction key;

        public string value;
    }

    [Serializable]
    public class LocalExtrasAdUnit
    {
        public LocalExtralAdUnitAction key;

        public string value;
    }
}
