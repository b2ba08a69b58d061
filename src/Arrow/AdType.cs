/*
 * Uppercase ad formats for the Android layer, including splash and floating-box ads.
 */
using UnityEngine;
namespace Arrow {
	//广告类型
	public enum AdType {
		BANNER,         //BANNER 广告
		INTERSTITIAL,   //INTERSTITIAL 广告
		REWARDVIDEO,    //激励视频广告
		SPLASH,         //开屏广告
		NATIVE,         //原生广告
        FLOAT,          //悬浮盒子广告
		UNKNOWN

	};
}
