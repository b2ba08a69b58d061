/*
 * Parses the string event data from the native ad layer into typed values, and holds the shared
 * state that links native callbacks to the game. Each CallBackSession looks up its ad unit in
 * AdsHelper.ads when it is built, and is then queued on callbackQueue to be taken off in order.
 * Because the lookup happens at construction, units must already be in ads when events arrive;
 * otherwise the session carries a null unit.
 */
using System;
using System.Collections.Generic;

namespace Bramero.Sdk
{
    public class CallBackSession
    {
        public AdAction action;
        public AdUnit unit;
        public int errorCode;
        public string errorMessage;

        public CallBackSession(AdAction action,string adType, string adPlacement,int errorCode = -1,string errorMessage="")
        {
            this.action = action;
            this.unit = AdsHelper.parseAdPlacementName(adType,adPlacement);
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Same as the first constructor, except that the action arrives as text and is parsed
        /// ignoring case. A name that does not match becomes AdAction.unknown.
        /// </summary>
        public CallBackSession(string action,string adType, string adPlacement,int errorCode = -1,string errorMessage="")
        {
            this.action = AdsHelper.GetAdAction(action);
            this.unit = AdsHelper.parseAdPlacementName(adType,adPlacement);
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }
    }

    internal static class AdsHelper
    {
        /// <summary>
        /// Known ad units. A callback's placement is looked up here by type, or by name ignoring
        /// case.
        /// </summary>
        public static List<AdUnit> ads = new List<AdUnit>();
        public static Queue<CallBackSession> callbackQueue = new Queue<CallBackSession>();
        public static AdType GetAdType(string adType)
        {
            try
            {
                // Enum.Parse with ignoreCase set to true matches a lower-case name to its member.
                // Any failure is logged and returns AdType.unknown instead of throwing.
                AdType parsedAdType = (AdType)(Enum.Parse(typeof(AdType), adType, true));
                UnityEngine.Debug.Log("adType:" + parsedAdType);
                return parsedAdType;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return AdType.unknown;
            }
        }

        public static AdAction GetAdAction(string adAction)
        {
            try
            {
                AdAction parseAdAction = (AdAction)(Enum.Parse(typeof(AdAction), adAction, true));
                UnityEngine.Debug.Log("adAction:" + parseAdAction );
                return parseAdAction;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return AdAction.unknown;
            }
        }

        public static AdUnit parseAdPlacementName(string adType, string adPlacement)
        {
            adType = adType.ToLower();
            adPlacement = adPlacement.ToLower();
            UnityEngine.Debug.Log("adType:" + adType + " adPlacement:" + adPlacement);
            if (String.IsNullOrWhiteSpace(adType))
            {
                throw new ArgumentException("adType can't be null or empty");
            }
            else if (!String.IsNullOrWhiteSpace(adType) && adPlacement.Equals("unknown"))
            {
                AdType type =  AdsHelper.GetAdType(adType);
                return AdsHelper.ads.Find(unit => unit.type == type);
            }
            else if (!adPlacement.Equals("unknown"))
            {
                AdUnit find = AdsHelper.ads.Find(unit => unit.name.Equals(adPlacement,StringComparison.OrdinalIgnoreCase));
                UnityEngine.Debug.Log("ads find unit is:"+find);
                return find;
            }
            return AdUnit.getUnKnownAdUnit();
        }
    }
}
