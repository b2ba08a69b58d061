/*
 * Runs the timers each frame in game time. An interval callback gets how many intervals elapsed
 * since its last call (more than one when a frame is longer than the interval).
 */
using System;
using System.Collections.Generic;
using Singleton;
using UnityEngine;

namespace FennoLix.Timers
{
    public class TimerManager : MonoSingleton<TimerManager>
    {
        private readonly List<TimerInfo> _timers = new List<TimerInfo>();

        internal TimerInfo Add(TimerInfo timer)
        {
            _timers.Add(timer);
            return timer;
        }

        private void Update()
        {
            float now = Time.time + 0.0001f; // float drift of summed frame times
            // Timers added by callbacks wait for the next frame.
            for (int i = 0, count = _timers.Count; i < count; i++)
            {
                var t = _timers[i];
                if (t.disposed || now < t.next) continue;
                int n = 1;
                if (t.interval > 0)
                {
                    n += (int)((now - t.next) / t.interval);
                    if (t.remaining > 0) n = Math.Min(n, t.remaining);
                    t.next += n * t.interval;
                }
                if (t.remaining > 0 && (t.remaining -= n) <= 0) t.disposed = true;
                try
                {
                    if (t.onInterval != null) t.onInterval(n);
                    else t.onDelay?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError($"Timer {t.name}: {e}");
                }
            }
            _timers.RemoveAll(t => t.disposed);
        }
    }
}
