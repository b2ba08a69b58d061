/*
 * A string kept in PlayerPrefs under its key.
 */
using UnityEngine;

namespace HWFramework
{
    public class LocalStringProperty
    {
        readonly string _key;
        readonly string _defaultValue;

        public LocalStringProperty(string key, string defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public string Value
        {
            // Nothing is cached, so each read goes to PlayerPrefs. A missing key returns the
            // default without storing it.
            get { return PlayerPrefs.GetString(_key, _defaultValue); }
            set
            {
                PlayerPrefs.SetString(_key, value);
                // The value is written to disk on every set, not only when the app quits.
                PlayerPrefs.Save();
            }
        }
    }
}
