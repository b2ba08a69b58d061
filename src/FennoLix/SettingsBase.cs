/*
 * Base of framework settings: one instance a type, made with its defaults on first request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FennoLix
{
    public abstract class SettingsBase : ScriptableObject
    {
        private static readonly Dictionary<Type, SettingsBase> _settings = new Dictionary<Type, SettingsBase>();

        public static T GetSettings<T>() where T : SettingsBase
        {
            if (!_settings.TryGetValue(typeof(T), out var settings) || settings == null)
            {
                settings = CreateInstance<T>();
                _settings[typeof(T)] = settings;
            }
            return (T)settings;
        }
    }
}
