/*
 * Defines the sign-in config table: SignInEntry rows hold a day number and a float reward, kept in
 * SignIn's serialized list in insertion order. AddEntry fills the list, OnCfgLoad runs each row's
 * hook, and rows are read by index only. SetLanguage loads the per-language asset and pairs its
 * rows with these rows by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Cfg
{
    [Serializable]
    public class SignInEntry : FennoLix.Cfg.EERowData
    {
        [SerializeField]
        private int _day;

        [SerializeField]
        private float _reward;

        public int Day
        {
            get { return _day; }
        }

        public float Reward
        {
            get { return _reward; }
        }

        /// <summary>
        /// Receives the localized row at the same index from SignIn.SetLanguage.
        /// </summary>
        public void ChangeLocalProperties(SignInLocalBaseEntry localEntry)
        {
        }

        public override void OnEntryLoad()
        {
        }
    }

    [Serializable]
    public abstract class SignInLocalBaseEntry : FennoLix.Cfg.EERowData
    {
    }

    [Serializable, PreferBinarySerialization]
    public class SignIn : FennoLix.Cfg.CfgBase
    {
        [SerializeField]
        private List<SignInEntry> _entryList = new List<SignInEntry>();

        public override void AddEntry(FennoLix.Cfg.EERowData data)
        {
            // A non-SignInEntry row becomes null through the as cast and is still stored.
            _entryList.Add(data as SignInEntry);
        }

        public override int GetEntryCount()
        {
            return _entryList.Count;
        }

        public SignInEntry GetEntryByIndex(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside the list.
            return _entryList[index];
        }

        public override void OnCfgLoad()
        {
            // Nothing runs when the list is empty.
            if (_entryList == null || _entryList.Count == 0) return;
            for (int i = 0; i < _entryList.Count; i++)
            {
                _entryList[i].OnEntryLoad();
            }
        }

        public override void SetLanguage(SystemLanguage language)
        {
            // The asset name is the runtime class name, an underscore and the language name, e.g.
            // "SignIn_English".
            string locFileName = GetType().Name + "_" + language;
            SignInLocalBase localBase = null;

            FennoLix.Cfg.LocalizationCfgBase locCfgBase = FennoLix.Peach.LoadSync<FennoLix.Cfg.LocalizationCfgBase>(FennoLix.SettingsBase.GetSettings<FennoLix.Cfg.CfgSettings>().cfgAssetsLoadPath + "/" + locFileName);
            if (locCfgBase != null)
            {
                localBase = locCfgBase as SignInLocalBase;
                localBase.OnCfgLoad();
                // Pairing is by position, so the localized rows must follow the same order and be
                // at least as many.
                for (int i = 0; i < _entryList.Count; i++)
                {
                    _entryList[i].ChangeLocalProperties(localBase.GetEntryByIndex(i));
                }

            }
            else
            {
                // Only a warning is logged when the asset is missing, and no row changes.
                FennoLix.PDebug.LogWarning("Load LocalCfg Asset Error " + locFileName);
            }
        }
    }

    [Serializable, PreferBinarySerialization]
    public abstract class SignInLocalBase : FennoLix.Cfg.LocalizationCfgBase
    {
        public abstract SignInLocalBaseEntry GetEntryByIndex(int index);
    }
}
