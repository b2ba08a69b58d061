/*
 * Base of saved player data: kept in PlayerPrefs under DataPath as JsonUtility JSON.
 * Peach.LoadData makes one instance a type, reads it and calls OnLoad once.
 */
using System;
using UniRx.Async;
using UnityEngine;

namespace FennoLix.Data
{
    [Serializable]
    public abstract class DataBase
    {
        public abstract string DataPath { get; }

        protected virtual void OnLoad()
        {
        }

        internal void Load()
        {
            if (PlayerPrefs.HasKey(DataPath))
            {
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(DataPath), this);
            }
            OnLoad();
        }

        public void Save()
        {
            PlayerPrefs.SetString(DataPath, JsonUtility.ToJson(this));
        }

        public async UniTask SaveAsync()
        {
            Save();
        }
    }
}
