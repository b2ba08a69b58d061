/*
 * Maps an integer ad type code to the AdType enum: 0 BANNER, 1 INTERSTITIAL, 2 REWARDVIDEO, 3
 * SPLASH, 4 NATIVE, 5 FLOAT.
 */
namespace Arrow
{
    public class AdTypeUtil
    {
        public static AdType GetAdType(int adType)
        {
            if (adType == 0)
            {
                return AdType.BANNER;
            }
            else if (adType == 1)
            {
                return AdType.INTERSTITIAL;
            }
            else if (adType == 2)
            {
                return AdType.REWARDVIDEO;
            }
            else if (adType == 3)
            {
                return AdType.SPLASH;
            }
            else if (adType == 4)
            {
                return AdType.NATIVE;
            }
            else if (adType == 5)
            {
                return AdType.FLOAT;
            }
            else
            {
                // Any code outside 0–5, such as -1 or 6, lands here and yields UNKNOWN rather than
                // throwing.
                return AdType.UNKNOWN;
            }
        }
    }
}
