/*
 * Defines the money config table: MoneyEntry rows with read-only properties, stored in Money's
 * serialized list and keyed by Id. AddEntry fills the list, and OnCfgLoad then builds an Id-to-row
 * dictionary and runs each row's hook, so key lookups work only after OnCfgLoad. SetLanguage pairs
 * each row with the localized row at the same index from a per-language asset. GetentryList
 * exposes the list itself to callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Cfg
{
    [Serializable]
    public class MoneyEntry : FennoLix.Cfg.EERowData
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        private int _level;

        [SerializeField]
        private int _money;

        [SerializeField]
        private int _limit;

        /// <summary>
        /// Marks Id as the row key; OnCfgLoad indexes rows by this value.
        /// </summary>
        [FennoLix.Cfg.EEKeyProperty]
        public int Id
        {
            get { return _id; }
        }

        public int Level
        {
            get { return _level; }
        }

        public int Money
        {
            get { return _money; }
        }

        public int Limit
        {
            get { return _limit; }
        }

        public void ChangeLocalProperties(MoneyLocalBaseEntry localEntry)
        {
        }

        public override void OnEntryLoad()
        {
        }
    }

    [Serializable]
    public abstract class MoneyLocalBaseEntry : FennoLix.Cfg.EERowData
    {
    }

    [Serializable, PreferBinarySerialization]
    public class Money : FennoLix.Cfg.CfgBase
    {
        [SerializeField]
        private List<MoneyEntry> _entryList = new List<MoneyEntry>();

        /// <summary>
        /// Not serialized: it is built by OnCfgLoad and stays null before that or when the list is
        /// empty.
        /// </summary>
        private Dictionary<int, MoneyEntry> _entryDic;

        public override void AddEntry(FennoLix.Cfg.EERowData data)
        {
            _entryList.Add(data as MoneyEntry);
        }

        public override int GetEntryCount()
        {
            return _entryList.Count;
        }

        public MoneyEntry GetEntryByIndex(int index)
        {
            return _entryList[index];
        }

        public MoneyEntry GetEntryByKey(int kId)
        {
            // Needs OnCfgLoad to have built the dictionary first. An unknown id returns null
            // instead of throwing.
            if (_entryDic.TryGetValue(kId, out MoneyEntry v))
            {
                return v;
            }
            return null;
        }

        public override void OnCfgLoad()
        {
            if (_entryList == null || _entryList.Count == 0) return;
            // The capacity is the row count. Dictionary.Add throws ArgumentException on a
            // duplicate Id, which stops the load partway through.
            _entryDic = new Dictionary<int, MoneyEntry>(_entryList.Count);
            for (int i = 0; i < _entryList.Count; i++)
            {
                _entryDic.Add(_entryList[i].Id, _entryList[i]);
                _entryList[i].OnEntryLoad();
            }
        }

        public override void SetLanguage(SystemLanguage language)
        {
            // Gives e.g. "Money_English"; the name comes from the runtime class name and the
            // language enum name.
            string locFileName = GetType().Name + "_" + language;
            MoneyLocalBase localBase = null;

            FennoLix.Cfg.LocalizationCfgBase locCfgBase = FennoLix.Peach.LoadSync<FennoLix.Cfg.LocalizationCfgBase>(FennoLix.SettingsBase.GetSettings<FennoLix.Cfg.CfgSettings>().cfgAssetsLoadPath + "/" + locFileName);
            if (locCfgBase != null)
            {
                localBase = locCfgBase as MoneyLocalBase;
                localBase.OnCfgLoad();
                // Rows are paired by index, so the localized asset must keep the same row order.
                for (int i = 0; i < _entryList.Count; i++)
                {
                    _entryList[i].ChangeLocalProperties(localBase.GetEntryByIndex(i));
                }

            }
            else
            {
                // On a missing asset only a warning is logged; the rows are left unchanged.
                FennoLix.PDebug.LogWarning("Load LocalCfg Asset Error " + locFileName);
            }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers alter the table.
        /// The dictionary is not rebuilt after such changes.
        /// </summary>
        public List<MoneyEntry> GetentryList()
        {

            return _entryList;
        }
    }

    [Serializable, PreferBinarySerialization]
    public abstract class MoneyLocalBase : FennoLix.Cfg.LocalizationCfgBase
    {
        public abstract MoneyLocalBaseEntry GetEntryByIndex(int index);
    }
}
