/*
 * Defines the turntable config table. Each TurntableEntry row holds an Id key, a task string, a
 * reward, and two draw weights: one for free spins and one for RV spins. Turntable keeps the rows
 * in a serialized list, builds an Id index in OnCfgLoad, and pairs rows with per-language assets
 * by index in SetLanguage. GetRandomEntry picks a row by walking the list in order and adding up
 * the chosen weights until the running total reaches a random draw in [0, 1].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Cfg
{
    [Serializable]
    public class TurntableEntry : FennoLix.Cfg.EERowData
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        private string _task;

        [SerializeField]
        private float _reward;

        [SerializeField]
        private float _freeProbability;

        [SerializeField]
        private float _rVprobability;

        /// <summary>
        /// Id is the key that OnCfgLoad uses for the lookup dictionary.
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

        public float FreeProbability
        {
            get { return _freeProbability; }
        }

        public float RVprobability
        {
            get { return _rVprobability; }
        }

        public void ChangeLocalProperties(TurntableLocalBaseEntry localEntry)
        {
        }

        public override void OnEntryLoad()
        {
        }
    }

    [Serializable]
    public abstract class TurntableLocalBaseEntry : FennoLix.Cfg.EERowData
    {
    }

    [Serializable, PreferBinarySerialization]
    public class Turntable : FennoLix.Cfg.CfgBase
    {
        [SerializeField]
        private List<TurntableEntry> _entryList = new List<TurntableEntry>();

        /// <summary>
        /// Null until OnCfgLoad runs on a non-empty list; GetEntryByKey depends on it.
        /// </summary>
        private Dictionary<int, TurntableEntry> _entryDic;

        public override void AddEntry(FennoLix.Cfg.EERowData data)
        {
            _entryList.Add(data as TurntableEntry);
        }

        public override int GetEntryCount()
        {
            return _entryList.Count;
        }

        public TurntableEntry GetEntryByIndex(int index)
        {
            return _entryList[index];
        }

        public TurntableEntry GetEntryByKey(int kId)
        {
            // A missing key returns null.
            if (_entryDic.TryGetValue(kId, out TurntableEntry v))
            {
                return v;
            }
            return null;
        }

        public override void OnCfgLoad()
        {
            if (_entryList == null || _entryList.Count == 0) return;
            // A duplicate Id throws ArgumentException from Add and stops indexing.
            _entryDic = new Dictionary<int, TurntableEntry>(_entryList.Count);
            for (int i = 0; i < _entryList.Count; i++)
            {
                _entryDic.Add(_entryList[i].Id, _entryList[i]);
                _entryList[i].OnEntryLoad();
            }
        }

        public override void SetLanguage(SystemLanguage language)
        {
            // The asset name is e.g. "Turntable_English".
            string locFileName = GetType().Name + "_" + language;
            TurntableLocalBase localBase = null;

            FennoLix.Cfg.LocalizationCfgBase locCfgBase = FennoLix.Peach.LoadSync<FennoLix.Cfg.LocalizationCfgBase>(FennoLix.SettingsBase.GetSettings<FennoLix.Cfg.CfgSettings>().cfgAssetsLoadPath + "/" + locFileName);
            if (locCfgBase != null)
            {
                localBase = locCfgBase as TurntableLocalBase;
                localBase.OnCfgLoad();
                // Rows are paired by index with the localized asset's rows.
                for (int i = 0; i < _entryList.Count; i++)
                {
                    _entryList[i].ChangeLocalProperties(localBase.GetEntryByIndex(i));
                }

            }
            else
            {
                FennoLix.PDebug.LogWarning("Load LocalCfg Asset Error " + locFileName);
            }
        }
        /// <summary>
        /// Weighted pick: rv selects the RVprobability column, otherwise FreeProbability is used.
        /// The draw is logged, and so are the picked Id and its FreeProbability, whichever column
        /// was used.
        /// </summary>
        public TurntableEntry GetRandomEntry(bool rv)
        {
            TurntableEntry pEntry = null;
            float random = 1;

            // Float Random.Range includes both ends, so the draw lies in [0, 1].
            float randomResult = UnityEngine.Random.Range(0, random);
            Debug.Log(string.Format("random:{0}", randomResult));
            float result = 0;
            // Example with weights 0.5, 0.3 and 0.2 and a draw of 0.65: the totals are 0.5 (no)
            // and then 0.8 (yes), so the second row is picked. A row with weight 0 is picked only
            // if the draw equals the total accumulated so far.
            foreach (var tb in _entryList)
            {
                if (rv)
                {
                    result += tb.RVprobability;
                }
                else
                {
                    result += tb.FreeProbability;
                }

                if (randomResult <= result)
                {
                    pEntry = tb;
                    break;
                }
            }
            // If the weights add up to less than the draw (e.g. a total of 0.9 with a draw of
            // 0.95), the last row is picked. An empty list makes index Count-1 equal -1, and that
            // throws.
            if (pEntry == null)
            {
                pEntry = _entryList[_entryList.Count - 1];
            }
            Debug.Log(pEntry.Id);
            Debug.Log(pEntry.FreeProbability);
            return pEntry;
        }
    }

    [Serializable, PreferBinarySerialization]
    public abstract class TurntableLocalBase : FennoLix.Cfg.LocalizationCfgBase
    {
        public abstract TurntableLocalBaseEntry GetEntryByIndex(int index);
    }
}
