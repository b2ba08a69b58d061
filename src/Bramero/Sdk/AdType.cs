/*
 * Serializable ad format names, including an unknown value.
 */
using UnityEngine;

namespace Bramero.Sdk {
    [System.Serializable]
    public enum AdType {
        rewarded,
        inter,
        banner,
        offerwall,
        native,
        unknown
    }
}
