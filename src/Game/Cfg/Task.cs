/*
 * Defines the task config table: TaskEntry rows hold an Id key, a task string and a float reward.
 * Task stores them in a serialized list, and OnCfgLoad builds an Id lookup from that list and runs
 * each row's hook, so GetEntryByKey depends on OnCfgLoad having run. SetLanguage pairs each row by
 * index with the row from a per-language localization asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Cfg
{
    [Serializable]
    public class TaskEntry : FennoLix.Cfg.EERowData
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        private string _task;

        [SerializeField]
        private float _reward;

        /// <summary>
        /// The key attribute on Id matches the dictionary key that OnCfgLoad uses.
        /// </summary>
        [FennoLix.Cfg.EEKeyProperty]
        public int Id
        {
            get { return _id; }
        }

        public string Task
        {
            get { return _task; }
        }

        public float Reward
        {
            get { return _reward; }
        }

        public void ChangeLocalProperties(TaskLocalBaseEntry localEntry)
        {
        }

        public override void OnEntryLoad()
        {
        }
    }

    [Serializable]
    public abstract class TaskLocalBaseEntry : FennoLix.Cfg.EERowData
    {
    }

    [Serializable, PreferBinarySerialization]
    public class Task : FennoLix.Cfg.CfgBase
    {
        [SerializeField]
        private List<TaskEntry> _entryList = new List<TaskEntry>();

        /// <summary>
        /// Runtime-only index from Id to row. It is not serialized and is null until OnCfgLoad
        /// fills it from a non-empty list.
        /// </summary>
        private Dictionary<int, TaskEntry> _entryDic;

        public override void AddEntry(FennoLix.Cfg.EERowData data)
        {
            _entryList.Add(data as TaskEntry);
        }

        public override int GetEntryCount()
        {
            return _entryList.Count;
        }

        public TaskEntry GetEntryByIndex(int index)
        {
            return _entryList[index];
        }

        public TaskEntry GetEntryByKey(int kId)
        {
            // Returns null for an Id that is not in the table; calling before OnCfgLoad finds no
            // dictionary.
            if (_entryDic.TryGetValue(kId, out TaskEntry v))
            {
                return v;
            }
            return null;
        }

        public override void OnCfgLoad()
        {
            if (_entryList == null || _entryList.Count == 0) return;
            // Rebuilt from scratch on each load, with capacity set to the row count.
            _entryDic = new Dictionary<int, TaskEntry>(_entryList.Count);
            for (int i = 0; i < _entryList.Count; i++)
            {
                // A duplicate Id makes Dictionary.Add throw ArgumentException, leaving later rows
                // unindexed and their hooks not run.
                _entryDic.Add(_entryList[i].Id, _entryList[i]);
                _entryList[i].OnEntryLoad();
            }
        }

        public override void SetLanguage(SystemLanguage language)
        {
            // For example, SystemLanguage.Chinese gives "Task_Chinese".
            string locFileName = GetType().Name + "_" + language;
            TaskLocalBase localBase = null;

            FennoLix.Cfg.LocalizationCfgBase locCfgBase = FennoLix.Peach.LoadSync<FennoLix.Cfg.LocalizationCfgBase>(FennoLix.SettingsBase.GetSettings<FennoLix.Cfg.CfgSettings>().cfgAssetsLoadPath + "/" + locFileName);
            if (locCfgBase != null)
            {
                localBase = locCfgBase as TaskLocalBase;
                localBase.OnCfgLoad();
                // The localized asset's rows are matched to these rows by index, not by Id.
                for (int i = 0; i < _entryList.Count; i++)
                {
                    _entryList[i].ChangeLocalProperties(localBase.GetEntryByIndex(i));
                }

            }
            else
            {
                // A missing asset only produces a warning; the rows keep their values.
                FennoLix.PDebug.LogWarning("Load LocalCfg Asset Error " + locFileName);
            }
        }
    }

    [Serializable, PreferBinarySerialization]
    public abstract class TaskLocalBase : FennoLix.Cfg.LocalizationCfgBase
    {
        public abstract TaskLocalBaseEntry GetEntryByIndex(int index);
    }
}
