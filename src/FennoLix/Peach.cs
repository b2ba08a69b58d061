/*
 * The framework's facade: pages, events, timers, assets, saved data, config tables, sounds and the
 * SDK bridges' holder. Init gives a fresh framework (the start calls it once).
 */
using System;
using System.Collections.Generic;
using FennoLix.Cfg;
using FennoLix.Data;
using FennoLix.Event;
using FennoLix.Page;
using FennoLix.SdkBridge;
using FennoLix.Timers;
using UniRx.Async;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace FennoLix
{
    /// <summary>
    /// Static front over the framework: pages go to PageManager, timers to TimerManager, assets
    /// through Addressables (Resources for synchronous loads), and events, saved data and config
    /// tables into static per-name or per-type caches shared by every caller. Init empties these
    /// caches and makes a new SdkMgr.
    /// </summary>
    public static class Peach
    {
        private class EventHandler
        {
            public Action<EventArguments> action;
            public Object owner;
        }

        /// <summary>
        /// Handlers per event name, in registration order; the same action registered twice runs
        /// twice on each publish.
        /// </summary>
        private static readonly Dictionary<string, List<EventHandler>> _events = new Dictionary<string, List<EventHandler>>();
        private static readonly Dictionary<Type, DataBase> _data = new Dictionary<Type, DataBase>();
        private static readonly Dictionary<Type, CfgBase> _cfgs = new Dictionary<Type, CfgBase>();
        private static readonly Dictionary<(string, Type), AsyncOperationHandle> _handles = new Dictionary<(string, Type), AsyncOperationHandle>();
        private static SdkMgr _sdkMgr;
        private static AudioSource _music, _sound;

        /// <summary>
        /// Made on first use if Init has not run yet; a later Init replaces it, dropping any
        /// bridges set on the old one.
        /// </summary>
        public static SdkMgr SdkMgr => _sdkMgr ?? (_sdkMgr = new SdkMgr());

        public static void Init()
        {
            // After this, the next LoadData or GetCfg reads again and reruns OnLoad or OnCfgLoad.
            _events.Clear();
            _data.Clear();
            _cfgs.Clear();
            _handles.Clear();
            _sdkMgr = new SdkMgr();
        }

        // Pages

        public static UniTask<T> OpenPageAsync<T>(string key, params object[] args) where T : PageBase
        {
            return PageManager.Instance.OpenPageAsync<T>(key, args);
        }

        public static async void OpenPageAsyncForget(string key, params object[] args)
        {
            // The catch keeps a failed open from escaping this async void method.
            try
            {
                await PageManager.Instance.OpenPageAsync<PageBase>(key, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static PageBase FindPage(string nameOrKey)
        {
            return PageManager.Instance.FindPage(nameOrKey);
        }

        // Events; a handler with an owner goes when the owner is destroyed.

        public static void RegisterEvent(string name, Action<EventArguments> action, Object owner = null)
        {
            if (!_events.TryGetValue(name, out var list)) _events[name] = list = new List<EventHandler>();
            list.Add(new EventHandler { action = action, owner = owner });
        }

        public static void PublishEvent(string name, params object[] args)
        {
            if (!_events.TryGetValue(name, out var list)) return;
            // Prunes handlers whose owner was set but is now destroyed: the cast to object tests
            // the reference itself, while Unity's == null is true for a destroyed object.
            list.RemoveAll(h => (object)h.owner != null && h.owner == null);
            var arguments = new EventArguments(args);
            // A copy is walked so handlers may register or publish meanwhile; handlers added now
            // first run on the next publish, and a throwing one is logged without stopping the
            // rest.
            foreach (var handler in list.ToArray())
            {
                if ((object)handler.owner != null && handler.owner == null) continue;
                try
                {
                    handler.action(arguments);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Timers in game time

        public static TimerInfo Interval(float interval, Action<int> action)
        {
            // The delay equals the interval, so Interval(2, a) first fires 2 s from now.
            return Interval(interval, interval, action);
        }

        // Every `interval`, the first call after `delay` (GameMessage's hint hand moves once per its 0.5 s tween);
        // repeatCount -1 repeats without end, else the callback runs for repeatCount + 1 intervals.
        public static TimerInfo Interval(float interval, float delay, Action<int> action, int repeatCount = -1, string name = null)
        {
            // Example: repeatCount 2 gives remaining 3; with delay 0.5 and interval 1 started at
            // time 10, the calls come near 10.5, 11.5 and 12.5, then the timer is disposed.
            return TimerManager.Instance.Add(new TimerInfo
            {
                name = name, next = Time.time + delay, interval = interval,
                remaining = repeatCount < 0 ? -1 : repeatCount + 1, onInterval = action,
            });
        }

        public static TimerInfo Delay(float seconds, Action action, string name = null)
        {
            // interval stays 0, so TimerManager counts one call, and remaining 1 disposes the
            // timer after it.
            return TimerManager.Instance.Add(new TimerInfo { name = name, next = Time.time + seconds, remaining = 1, onDelay = action });
        }

        // Assets by key, one load a key and type until released; a load finishes on a later frame.

        public static async UniTask<T> LoadAsync<T>(string key, Action<T> callback = null) where T : Object
        {
            var id = (key, typeof(T));
            // Loads anew when no handle exists or a finished one no longer holds a live Unity
            // object; an unfinished handle is shared, so concurrent callers await one load.
            if (!_handles.TryGetValue(id, out var handle) || (handle.IsDone && !(handle.Result is Object loaded && loaded)))
            {
                _handles[id] = handle = Addressables.LoadAssetAsync<T>(key);
            }
            var asset = await handle.Convert<T>().Task;
            // A null result is not cached, so the next call for this key and type retries.
            if (asset == null)
            {
                _handles.Remove(id);
                return null;
            }
            if (callback != null)
            {
                // Runs only for a non-null asset; its exceptions are logged and the asset is still
                // returned.
                try
                {
                    callback(asset);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return asset;
        }

        public static T LoadSync<T>(string key) where T : Object
        {
            return Resources.Load<T>(key);
        }

        public static void Release(string key)
        {
            // Keys are copied because a dictionary can't be changed while it is enumerated; each
            // type loaded under the key is released.
            foreach (var id in new List<(string, Type)>(_handles.Keys))
            {
                if (id.Item1 != key) continue;
                Addressables.Release(_handles[id]);
                _handles.Remove(id);
            }
        }

        public static async UniTask LoadSceneAsync(string key)
        {
            var done = new System.Threading.Tasks.TaskCompletionSource<bool>();
            // Loading by name alone replaces the open scenes.
            SceneManager.LoadSceneAsync(key).completed += op => done.TrySetResult(true);
            await done.Task;
        }

        // Sounds

        public static async void PlaySound(string key)
        {
            var clip = await LoadAsync<AudioClip>(key);
            if (clip != null) Source(ref _sound).PlayOneShot(clip);
        }

        public static async void PlayMusic(string key, bool loop)
        {
            var clip = await LoadAsync<AudioClip>(key);
            if (clip == null) return;
            var music = Source(ref _music);
            music.clip = clip;
            music.loop = loop;
            music.Play();
        }

        /// <summary>
        /// Made on first use, or again after its object was destroyed, and written back through
        /// ref, so music and sound keep separate persistent sources.
        /// </summary>
        private static AudioSource Source(ref AudioSource source)
        {
            if (source == null)
            {
                var go = new GameObject("Audio");
                Object.DontDestroyOnLoad(go);
                source = go.AddComponent<AudioSource>();
            }
            return source;
        }

        // Saved data: one instance a type, read and OnLoad'ed once.

        public static T LoadData<T>() where T : DataBase, new()
        {
            // Stored before Load, so LoadData<T> called from inside OnLoad gets this instance
            // rather than a second one.
            if (!_data.TryGetValue(typeof(T), out var data))
            {
                data = new T();
                _data[typeof(T)] = data;
                data.Load();
            }
            return (T)data;
        }

        // Config tables, loaded once.

        public static T GetCfg<T>() where T : CfgBase
        {
            // A cached table that has since been unloaded compares equal to null and is loaded
            // again.
            if (_cfgs.TryGetValue(typeof(T), out var cfg) && cfg != null) return (T)cfg;
            // With the default path "Cfg", a class named ItemCfg is read from Resources at
            // "Cfg/ItemCfg".
            string key = SettingsBase.GetSettings<CfgSettings>().cfgAssetsLoadPath + "/" + typeof(T).Name;
            var table = LoadSync<T>(key);
            // Not cached on failure, so each later call retries and logs again.
            if (table == null)
            {
                PDebug.LogError("Cfg not found: " + key);
                return null;
            }
            // Cached before OnCfgLoad, so GetCfg<T> called from inside it returns this table.
            _cfgs[typeof(T)] = table;
            table.OnCfgLoad();
            return table;
        }
    }
}
