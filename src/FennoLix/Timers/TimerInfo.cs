/*
 * A running timer of Peach.Interval or Peach.Delay; Dispose stops it.
 */
using System;

namespace FennoLix.Timers
{
    public class TimerInfo : IDisposable
    {
        internal string name;
        internal float next;        // game time of the next call
        internal float interval;    // 0: a one-shot delay
        internal int remaining;     // intervals left to call; -1 without end
        internal Action<int> onInterval;
        internal Action onDelay;
        internal bool disposed;

        public void Dispose()
        {
            disposed = true;
        }
    }
}
