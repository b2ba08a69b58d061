/*
 * Extra local ad-unit options, each with its short key noted beside it.
 */
using UnityEngine;

namespace Bramero.Sdk
{
    public enum LocalExtralAdUnitAction {
        
        facebook_native, //fbnative
        
        facebook_native_banner //fbnativebanner
    }
}
