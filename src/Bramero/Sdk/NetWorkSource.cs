/*
 * Serializable names of the ad networks an ad can come from, plus unknown.
 */
using UnityEngine;

namespace Bramero.Sdk {
	[System.Serializable]
	public enum NetWorkSource {
		fb,
		abmob,
		unity,
		ironsrc,
		mopub,
		applovin,
		vungle,
		adcolony,
		fyber,
		huawei,
		unknown
	}
}
