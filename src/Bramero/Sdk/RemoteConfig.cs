/*
 * Holds default remote settings keyed by name. Unity does not serialise Dictionary fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bramero.Sdk
{
    public class RemoteConfig : ScriptableObject
    {
        public Dictionary<string, string> defaultConfig;
    }
}
