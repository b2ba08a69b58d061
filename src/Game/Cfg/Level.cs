/*
 * Defines the level config table. LevelEntry is one row whose serialized fields are exposed
 * through read-only properties, and Level keeps its rows in a serialized list in the order
 * AddEntry received them. After filling, OnCfgLoad runs each row's load hook. SetLanguage loads a
 * localization asset named after the class and the language, and hands each row the localized
 * entry at the same index; LevelLocalBase is the abstract type that asset must have. Level has no
 * key lookup, only access by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Cfg
{
    [Serializable]
    public class LevelEntry : FennoLix.Cfg.EERowData
    {
        [SerializeField]
        private int _lever;

        [SerializeField]
        private int[] _type;

        [SerializeField]
        private int _number;

        [SerializeField]
        private int _people;

        [SerializeField]
        private float _removeReward;

        [SerializeField]
        private float _minxReward;

        [SerializeField]
        private float _maxReward;

        [SerializeField]
        private float _probability;

        public int Lever
        {
            get { return _lever; }
        }

        public int[] Type
        {
            get { return _type; }
        }

        public int Number
        {
            get { return _number; }
        }

        public int People
        {
            get { return _people; }
        }

        public float RemoveReward
        {
            get { return _removeReward; }
        }

        public float MinxReward
        {
            get { return _minxReward; }
        }

        public float MaxReward
        {
            get { return _maxReward; }
        }

        public float Probability
        {
            get { return _probability; }
        }

        /// <summary>
        /// Called by Level.SetLanguage with the localized row at the same list index.
        /// </summary>
        public void ChangeLocalProperties(LevelLocalBaseEntry localEntry)
        {
        }

        public override void OnEntryLoad()
        {
        }
    }

    [Serializable]
    public abstract class LevelLocalBaseEntry : FennoLix.Cfg.EERowData
    {
    }

    [Serializable, PreferBinarySerialization]
    public class Level : FennoLix.Cfg.CfgBase
    {
        [SerializeField]
        private List<LevelEntry> _entryList = new List<LevelEntry>();

        public override void AddEntry(FennoLix.Cfg.EERowData data)
        {
            // A row of another type becomes null through the as cast and is still added to the
            // list.
            _entryList.Add(data as LevelEntry);
        }

        public override int GetEntryCount()
        {
            return _entryList.Count;
        }

        public LevelEntry GetEntryByIndex(int index)
        {
            // No bounds check is done, so an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            return _entryList[index];
        }

        public override void OnCfgLoad()
        {
            // An empty or missing list skips all row hooks.
            if (_entryList == null || _entryList.Count == 0) return;
            for (int i = 0; i < _entryList.Count; i++)
            {
                _entryList[i].OnEntryLoad();
            }
        }

        public override void SetLanguage(SystemLanguage language)
        {
            // Gives e.g. "Level_English" for SystemLanguage.English, because GetType() is the
            // runtime class and the enum prints its name; the asset is loaded from the configured
            // cfg asset path.
            string locFileName = GetType().Name + "_" + language;
            LevelLocalBase localBase = null;

            FennoLix.Cfg.LocalizationCfgBase locCfgBase = FennoLix.Peach.LoadSync<FennoLix.Cfg.LocalizationCfgBase>(FennoLix.SettingsBase.GetSettings<FennoLix.Cfg.CfgSettings>().cfgAssetsLoadPath + "/" + locFileName);
            if (locCfgBase != null)
            {
                localBase = locCfgBase as LevelLocalBase;
                // The localized table is initialized with its own OnCfgLoad before any of its rows
                // are read.
                localBase.OnCfgLoad();
                // Rows are matched by position, so the localized asset must keep the same order
                // and have at least as many rows.
                for (int i = 0; i < _entryList.Count; i++)
                {
                    _entryList[i].ChangeLocalProperties(localBase.GetEntryByIndex(i));
                }

            }
            else
            {
                // A missing asset only logs a warning, and the rows keep their current values.
                FennoLix.PDebug.LogWarning("Load LocalCfg Asset Error " + locFileName);
            }
        }
    }

    [Serializable, PreferBinarySerialization]
    public abstract class LevelLocalBase : FennoLix.Cfg.LocalizationCfgBase
    {
        public abstract LevelLocalBaseEntry GetEntryByIndex(int index);
    }
}
