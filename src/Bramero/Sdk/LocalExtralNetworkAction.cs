/*
 * Extra local network ids, each with its short key noted beside it.
 */
using UnityEngine;

namespace Bramero.Sdk {
    public enum LocalExtralNetworkAction {

        pangle_sdk_app_id, //pangleappid
        snap_app_id, //snapappid
    }
}
