/*
 * Config tables: a CfgBase asset holds rows (EERowData), loaded by Peach.GetCfg from
 * "<CfgSettings.cfgAssetsLoadPath>/<type name>"; OnCfgLoad runs once after loading.
 */
using System;
using UnityEngine;

namespace FennoLix.Cfg
{
    [Serializable]
    public abstract class EERowData
    {
        public virtual void OnEntryLoad()
        {
        }
    }

    public abstract class CfgBase : ScriptableObject
    {
        public abstract void AddEntry(EERowData data);

        public abstract int GetEntryCount();

        public virtual void OnCfgLoad()
        {
        }

        public virtual void SetLanguage(SystemLanguage language)
        {
        }
    }

    // A table of texts for one language ("<table>_<language>").
    public abstract class LocalizationCfgBase : CfgBase
    {
    }

    // Marks the key column of a table's rows.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EEKeyPropertyAttribute : Attribute
    {
    }

    public class CfgSettings : SettingsBase
    {
        public string cfgAssetsLoadPath = "Cfg";
    }
}
