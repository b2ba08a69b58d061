/*
 * Base of a page (a layout opened by key through Peach). The hooks run in this order: OnPageAwake
 * on waking (a page may wake through its own Awake instead), OnPageCreate with the arguments it was
 * opened with, OnPopupResume when a popup over it closes, OnPageClose on Close, OnPageDestroy when
 * its object goes.
 */
using System.Collections.Generic;
using FennoLix.Timers;
using UniRx.Async;
using UnityEngine;

namespace FennoLix.Page
{
    public class PageBase : MonoBehaviour
    {
        [SerializeField] private E_PageLayer layer = E_PageLayer.Default;

        public E_PageLayer Layer => layer;
        public string Key { get; internal set; }
        public bool IsClosed { get; internal set; }

        internal PageManager manager;
        internal int order;
        private readonly List<TimerInfo> _timers = new List<TimerInfo>();

        private void Awake()
        {
            OnPageAwake();
        }

        private void OnDestroy()
        {
            foreach (var t in _timers) t.Dispose();
            if (manager != null) manager.Forget(this);
            OnPageDestroy();
        }

        protected virtual void OnPageAwake()
        {
        }

        protected virtual void OnPageCreate(Arguments args)
        {
        }

        protected virtual void OnPageClose()
        {
        }

        protected virtual void OnPageDestroy()
        {
        }

        protected virtual void OnPopupResume()
        {
        }

        internal void Create(Arguments args) => OnPageCreate(args);
        internal void PageClose() => OnPageClose();
        internal void PopupResume() => OnPopupResume();

        public void Close()
        {
            if (manager != null) manager.ClosePage(this);
            else Destroy(gameObject);
        }

        // Waits in game time; never resumes if the page is destroyed first.
        protected async UniTask Delay(float seconds)
        {
            var done = new System.Threading.Tasks.TaskCompletionSource<bool>();
            _timers.RemoveAll(t => t.disposed);
            _timers.Add(Peach.Delay(seconds, () => done.TrySetResult(true)));
            await done.Task;
        }
    }
}
