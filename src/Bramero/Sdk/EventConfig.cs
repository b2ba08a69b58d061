/*
 * Holds analytics settings in an inspector asset: the keys for two analytics services, plus
 * GameAnalytics lists of currencies, item types and up to three sets of custom dimension values.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Bramero.Sdk
{
    public class EventConfig: ScriptableObject
    {
       public GameAnalytics gameAnalytics;
       public AppsFlyerConfig appsflyerConfig;
    }

    [System.Serializable]
    public class AppsFlyerConfig
    {
      [SerializeField]
      public string appsflyerKey;
      
      [SerializeField]
      public string appid;
    }
        
    [System.Serializable]
    public class GameAnalytics
    {
       
        [SerializeField]
        public string gameKey;
        [SerializeField]
        public string gameSecret;

      
        [SerializeField]
        public string[] currencies = new string[] {"Coin"};
      
        /// <summary>
        /// Only this dimension and the currency and item-type lists have defaults.
        /// customDimension02 and customDimension03 start as null in code.
        /// </summary>
        [SerializeField]
        public  string[] customDimension01 = new string[] {"FreeUser", "0.99User", "1-4.99User", "5-9.99User","10-19.99User","RichUser"};
      
        [SerializeField]
        public string[] customDimension02;
        [SerializeField]
        public string[] customDimension03;

        [SerializeField]
        public string[] itemTypes = new string[] {"LevelSpin", "DailyGift", "IAP", "FreeCoin","Skin","HintCoin"};
    }

   
}
