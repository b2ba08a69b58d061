// Stands in for UniRx (ReactiveProperty, Subject, Subscribe, disposables, AddTo and the destroy trigger).
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    public interface ISubject<T> : IObserver<T>, IObservable<T> { }

    // Observers of a subject or property; removal by disposing the subscription.
    internal sealed class ObserverList<T>
    {
        readonly List<IObserver<T>> list = new List<IObserver<T>>();
        public bool Any => list.Count > 0;
        public IDisposable Add(IObserver<T> o) { list.Add(o); return Disposable.Create(() => list.Remove(o)); }
        public void Next(T v) { foreach (var o in list.ToArray()) o.OnNext(v); }
        public void Error(Exception e) { var a = list.ToArray(); list.Clear(); foreach (var o in a) o.OnError(e); }
        public void Completed() { var a = list.ToArray(); list.Clear(); foreach (var o in a) o.OnCompleted(); }
    }

    public class Subject<T> : ISubject<T>, IDisposable
    {
        readonly ObserverList<T> observers = new ObserverList<T>();
        bool stopped, disposed;
        Exception error;
        public bool HasObservers => observers.Any;
        public void OnNext(T value) { if (!stopped) observers.Next(value); }
        public void OnError(Exception e) { if (stopped) return; stopped = true; error = e; observers.Error(e); }
        public void OnCompleted() { if (stopped) return; stopped = true; observers.Completed(); }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) throw new ObjectDisposedException("Subject");
            if (stopped) { if (error != null) observer.OnError(error); else observer.OnCompleted(); return Disposable.Empty; }
            return observers.Add(observer);
        }
        /// <summary>
        /// Dispose here only stops the subject, so later OnNext, OnError and OnCompleted calls are
        /// silently ignored and current observers get no notice; in UniRx, those calls after
        /// Dispose throw ObjectDisposedException.
        /// </summary>
        public void Dispose() { disposed = stopped = true; }
    }

    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        static readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;
        [SerializeField] T value;
        readonly ObserverList<T> observers = new ObserverList<T>();
        bool disposed;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (comparer.Equals(this.value, value)) return;
                this.value = value;
                if (!disposed) observers.Next(value);
            }
        }
        public bool HasValue => true;
        public void SetValueAndForceNotify(T value) { this.value = value; if (!disposed) observers.Next(value); }

        // Emits the current value at once, then every change.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) { observer.OnCompleted(); return Disposable.Empty; }
            var d = observers.Add(observer);
            observer.OnNext(value);
            return d;
        }
        public void Dispose() { if (disposed) return; disposed = true; observers.Completed(); }
        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    public static class Disposable
    {
        sealed class Action : IDisposable
        {
            System.Action a;
            public Action(System.Action a) { this.a = a; }
            public void Dispose() { var x = a; a = null; x?.Invoke(); }
        }
        public static readonly IDisposable Empty = new Action(null);
        public static IDisposable Create(System.Action disposeAction) => new Action(disposeAction);
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly List<IDisposable> list = new List<IDisposable>();
        public bool IsDisposed { get; private set; }
        public int Count => list.Count;
        public bool IsReadOnly => false;
        public CompositeDisposable() { }
        public CompositeDisposable(params IDisposable[] disposables) { list.AddRange(disposables); }
        /// <summary>
        /// A null item is stored here and only fails later, when Clear or Dispose calls Dispose on
        /// it; UniRx throws ArgumentNullException in Add itself.
        /// </summary>
        public void Add(IDisposable item) { if (IsDisposed) item.Dispose(); else list.Add(item); }
        public bool Remove(IDisposable item) { bool r = list.Remove(item); if (r) item.Dispose(); return r; }
        public void Clear() { var a = list.ToArray(); list.Clear(); foreach (var d in a) d.Dispose(); }
        public void Dispose() { if (IsDisposed) return; IsDisposed = true; Clear(); }
        public bool Contains(IDisposable item) => list.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => list.CopyTo(array, arrayIndex);
        public IEnumerator<IDisposable> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> next; readonly Action<Exception> error; readonly Action completed;
        public AnonymousObserver(Action<T> next, Action<Exception> error, Action completed) { this.next = next; this.error = error; this.completed = completed; }
        public void OnNext(T value) => next?.Invoke(value);
        public void OnError(Exception e) { if (error != null) error(e); else throw e; }
        public void OnCompleted() => completed?.Invoke();
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer) ?? Disposable.Empty;
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
            => source.Subscribe(new AnonymousObserver<T>(null, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
            => source.Subscribe(new AnonymousObserver<T>(onNext, onError, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
            => source.Subscribe(new AnonymousObserver<T>(onNext, null, onCompleted));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
            => source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
        // Disposes when the GameObject is destroyed.
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            var trigger = ObservableTriggerExtensions.GetOrAdd(gameObject);
            trigger.AddDisposableOnDestroy(disposable);
            // A trigger that never woke (inactive object) gets no OnDestroy: watch the object instead (awoken: core's flag).
            if (!trigger.awoken)
                UniRx.Async.Internal.LoopTicker.Add(() =>
                {
                    if (trigger.awoken || trigger.IsCalledOnDestroy) return false;
                    if (gameObject != null) return true;
                    trigger.ForceDestroy();
                    return false;
                });
            return disposable;
        }
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null) { disposable.Dispose(); return disposable; }
            return disposable.AddTo(gameObjectComponent.gameObject);
        }
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);
        public static IObservable<T> Return<T>(T value) => Create<T>(o => { o.OnNext(value); o.OnCompleted(); return null; });
    }
}

namespace UniRx.Triggers
{
    // Disposes what was added to it and signals when its GameObject is destroyed.
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        bool calledDestroy;
        Subject<Unit> onDestroy;
        CompositeDisposable disposablesOnDestroy;
        public bool IsActivated { get; private set; }
        public bool IsCalledOnDestroy => calledDestroy;

        void OnDestroy() => ForceDestroy();
        internal void ForceDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            disposablesOnDestroy?.Dispose();
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || calledDestroy) return Observable.Return(Unit.Default);
            IsActivated = true;
            return onDestroy ?? (onDestroy = new Subject<Unit>());
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy) { disposable.Dispose(); return; }
            (disposablesOnDestroy ?? (disposablesOnDestroy = new CompositeDisposable())).Add(disposable);
        }
    }

    public static class ObservableTriggerExtensions
    {
        internal static ObservableDestroyTrigger GetOrAdd(GameObject gameObject)
        {
            var t = gameObject.GetComponent<ObservableDestroyTrigger>();
            return t != null ? t : gameObject.AddComponent<ObservableDestroyTrigger>();
        }
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            if (gameObject == null) return Observable.Return(Unit.Default);
            return GetOrAdd(gameObject).OnDestroyAsObservable();
        }
        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
            => component == null ? Observable.Return(Unit.Default) : component.gameObject.OnDestroyAsObservable();
    }
}
