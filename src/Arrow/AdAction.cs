/*
 * Uppercase ad lifecycle actions for the Android layer, ending with UNKNOWN.
 */
using UnityEngine;
namespace Arrow {
    public enum AdAction {
        READY,
        SHOWN,
        OPENED,
        CLICKED,
        CLOSED,
        ERROR,
        PLAYENDED,
        REWARDED,
        UNKNOWN

    };
}
