/*
 * Holds one ad event: the action, the placement and ad IDs, an error code and message that default
 * to 0 and an empty string, and an ad type converted from an integer code.
 */
using UnityEngine;

namespace Arrow
{
    /// <summary>
    /// 广告消息
    /// </summary>
    public class AdMessage
    {
        public string adPlacement;//广告场景ID

        public string id;//广告ID

        public AdAction action;//操作

        public AdType type;//广告类型

        public int errorCode;//错误码

        public string errorMessage;//错误消息
        /// <summary>
        /// 广告信息
        /// </summary>
        public AdMessage(AdAction action, int adType, string placement, string id, int errorCode = 0, string errorMessage = "")
        {
            this.action = action;
            // The raw int is converted through AdTypeUtil here, so the type field holds an AdType
            // rather than the integer passed in.
            this.type = AdTypeUtil.GetAdType(adType);
            this.errorCode = errorCode;
            this.id = id;
            this.adPlacement = placement;
            this.errorMessage = errorMessage;
        }
    }
}
