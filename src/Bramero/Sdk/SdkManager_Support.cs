/*
 * Turns results from native support calls into typed objects. MessageCallBackSession keeps the raw
 * JSON and copies it into a string dictionary, and FbLoginResult reads that dictionary to fill
 * four named fields. The base constructor runs first, so result is complete before the derived
 * constructor reads it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Bramero.Sdk
{
    public class MessageCallBackSession
    {
        public string action;
        public Dictionary<string,string> result;
        public string resultJson;
        public int errorCode;
        public string errorMessage;

        public MessageCallBackSession(string action, string resultJson, int errorCode = -1, string errorMessage = "")
        {
            this.action = action;
            this.resultJson = resultJson;
            this.result = new Dictionary<string, string>();
            try
            {
                // Invalid JSON makes this throw; the exception is caught and logged, and result
                // stays empty. A JSON null also ends up there, because looping over the null map
                // throws.
                Dictionary<string, string> map =  JsonConvert.DeserializeObject<Dictionary<string, string>>(resultJson);
                foreach (KeyValuePair<string,string> pair in map)
                {
                    this.result.Add(pair.Key,pair.Value);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("ParseMessageCallBack:"+ex);
            }
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }
    }
    
    public class FbLoginResult : MessageCallBackSession
    {
        public string uid = ""; 
        public string name = ""; 
        public string email = ""; 
        public string picUrl = "";
        
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public FbLoginResult(string action, string resultJson, int errorCode = -1, string errorMessage = "") : base(
            action, resultJson, errorCode, errorMessage)
        {
            // When a key is missing, TryGetValue sets the out field to null, which replaces its
            // empty-string initialiser.
            result.TryGetValue("uid", out uid);
            result.TryGetValue("name", out name);
            result.TryGetValue("email", out email);
            result.TryGetValue("picUrl", out picUrl);
        }
        
    }
    
}
