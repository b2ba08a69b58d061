/*
 * Describes where and how a native ad is drawn, and serialises that description to JSON.
 * BrameroNativeAdViewAttributes is built with a position, a size and the Unity screen size, then
 * styled through chained setters that each store one colour string and return the same instance.
 * Call toJSON last so that every setter already applied is included. BrameroNativeConfig and
 * BrameroNativeItemProperty hold a similar rectangle with text styling.
 */
using System;
using UnityEngine;

namespace Bramero.Sdk
{
    [Serializable]
    public class BrameroNativeAdViewAttributes
    {
        public int heightPixel;
        public int upperLeftCornerX;
        public int upperLeftCornerY;
        public int widthPixel;
        public int unityScreenWidth;
        public int unityScreenHeight;
        /// <summary>
        /// The colour fields stay null until their setter runs.
        /// </summary>
        public string backgroundColorHex;
        public string titleTextColorHex;
        public string descriptionTextColorHex;
        public string buttonColorHex;
        public string buttonTextColorHex;
        public string buttonBorderColorHex;
        public string advertiserNameColorHex;
        public string adChoicesForegroundColorHex;

        /// <summary>
        /// Stops code outside the class from creating an instance without the six layout values.
        /// </summary>
        private BrameroNativeAdViewAttributes()
        {
        }

        /// <summary>
        /// Arguments come as x, y, width, height, then screen width and screen height. For example,
        /// (10, 20, 300, 250, 1080, 1920) places a 300 by 250 box at (10, 20) on a 1080 by 1920
        /// screen.
        /// </summary>
        public BrameroNativeAdViewAttributes(int upperLeftCornerX, int upperLeftCornerY, int widthPixel, int heightPixel, int unityScreenWidth, int unityScreenHeight)
        {
            this.upperLeftCornerX = upperLeftCornerX;
            this.upperLeftCornerY = upperLeftCornerY;
            this.widthPixel = widthPixel;
            this.heightPixel = heightPixel;
            this.unityScreenWidth = unityScreenWidth;
            this.unityScreenHeight = unityScreenHeight;
        }

        /// <summary>
        /// Each setter returns this, so calls can be chained, as in
        /// setBackgroundColor(a).setButtonColor(b). Calling the same setter again replaces the
        /// earlier value.
        /// </summary>
        public BrameroNativeAdViewAttributes setBackgroundColor(string backgroundColorHex)
        {
            this.backgroundColorHex = backgroundColorHex;
            return this;
        }

        public BrameroNativeAdViewAttributes setTitleTextColor(string titleTextColorHex)
        {
            this.titleTextColorHex = titleTextColorHex;
            return this;
        }

        public BrameroNativeAdViewAttributes setDescriptionTextColor(string descriptionTextColorHex)
        {
            this.descriptionTextColorHex = descriptionTextColorHex;
            return this;
        }

        public BrameroNativeAdViewAttributes setButtonColor(string buttonColorHex)
        {
            this.buttonColorHex = buttonColorHex;
            return this;
        }

        public BrameroNativeAdViewAttributes setButtonTextColor(string buttonTextColorHex)
        {
            this.buttonTextColorHex = buttonTextColorHex;
            return this;
        }

        public BrameroNativeAdViewAttributes setButtonBorderColor(string buttonBorderColorHex)
        {
            this.buttonBorderColorHex = buttonBorderColorHex;
            return this;
        }

        public BrameroNativeAdViewAttributes setAdvertiserNameColor(string advertiserNameColor)
        {
            this.advertiserNameColorHex = advertiserNameColor;
            return this;
        }

        public BrameroNativeAdViewAttributes setAdChoicesForegroundColor(string adChoicesForegroundColor)
        {
            this.adChoicesForegroundColorHex = adChoicesForegroundColor;
            return this;
        }
        
        /// <summary>
        /// JsonUtility writes the public fields of this Serializable type, so all six numbers and
        /// eight colours appear under their field names.
        /// </summary>
        public string toJSON()
        {
            return JsonUtility.ToJson(this);
        }
    }
    
    /// <summary>
    /// Wraps one BrameroNativeItemProperty that describes the parent item.
    /// </summary>
    public class BrameroNativeConfig
    {
        public BrameroNativeItemProperty parentProperty;
    }

    public class BrameroNativeItemProperty
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public bool usesPixel;
        public string backgroundColor;
        public string textColor;
        public int textSize;

        public BrameroNativeItemProperty(int x, int y, int width, int height, String backgroundColor, String textColor,
            int textSize, bool usesPixel)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.usesPixel = usesPixel;
            this.backgroundColor = backgroundColor;
            this.textColor = textColor;
            this.textSize = textSize;
        }

        /// <summary>
        /// Shorter overload that sets usesPixel to false; otherwise the same as the eight-argument
        /// constructor.
        /// </summary>
        public BrameroNativeItemProperty(int x, int y, int width, int height, String backgroundColor, String textColor,
            int textSize)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.usesPixel = false;
            this.backgroundColor = backgroundColor;
            this.textColor = textColor;
            this.textSize = textSize;
        }
    }
}
