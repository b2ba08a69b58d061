// Stands in for UniTask v1 (UniRx.Async): UniTask/UniTask<T>/UniTaskVoid on Tasks, game-time delays and awaiters for Unity operations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UniRx.Async.CompilerServices;
using UniRx.Async.Internal;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UniRx.Async.Internal
{
    // Calls each registered function once a frame on EngineLoop.Updating until it returns false.
    // Functions added during a frame first run in the next one; those of a world before EngineLoop.Reset are dropped.
    public static class LoopTicker
    {
        static readonly List<(Func<bool> f, SynchronizationContext c)> items = new List<(Func<bool>, SynchronizationContext)>();
        static readonly List<(Func<bool> f, SynchronizationContext c)> added = new List<(Func<bool>, SynchronizationContext)>();

        public static void Add(Func<bool> tick)
        {
            lock (added) added.Add((tick, SynchronizationContext.Current));
            EngineLoop.Updating -= Tick;
            EngineLoop.Updating += Tick;
        }

        // Made under another loop context than the running one: left over from before a Reset.
        internal static bool Stale(SynchronizationContext made) => made != null && made != SynchronizationContext.Current;

        static void Tick()
        {
            lock (added) { items.AddRange(added); added.Clear(); }
            int j = 0;
            for (int i = 0; i < items.Count; i++)
            {
                bool keep;
                if (Stale(items[i].c)) continue;
                try { keep = items[i].f(); }
                catch (Exception e) { Debug.LogException(e); keep = false; }
                if (keep) items[j++] = items[i];
            }
            items.RemoveRange(j, items.Count - j);
        }
    }
}

namespace UniRx.Async
{
    public enum PlayerLoopTiming { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, PostLateUpdate }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Task task; // null: already completed
        public UniTask(Task task) { this.task = task; }

        public bool IsCompleted => task == null || task.IsCompleted;
        public Awaiter GetAwaiter() => new Awaiter(task);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Task task;
            public Awaiter(Task task) { this.task = task; }
            public bool IsCompleted => task == null || task.IsCompleted;
            public void GetResult() { task?.GetAwaiter().GetResult(); }
            public void OnCompleted(Action continuation) { if (task == null) continuation(); else task.GetAwaiter().OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) { if (task == null) continuation(); else task.GetAwaiter().UnsafeOnCompleted(continuation); }
        }

        public static UniTask CompletedTask => default;
        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);
        public static UniTask FromCanceled(CancellationToken token = default) => new UniTask(Task.FromCanceled(token.IsCancellationRequested ? token : new CancellationToken(true)));

        // A task finished by tick (true = done) on the loop, or cancelled by the token.
        static UniTask Loop(Func<bool> done, CancellationToken token)
        {
            if (token.IsCancellationRequested) return FromCanceled(token);
            var tcs = new TaskCompletionSource<bool>();
            CancellationTokenRegistration reg = default;
            if (token.CanBeCanceled) reg = token.Register(() => tcs.TrySetCanceled(token));
            LoopTicker.Add(() =>
            {
                if (tcs.Task.IsCompleted) { reg.Dispose(); return false; }
                bool finished;
                try { finished = done(); }
                catch (Exception e) { reg.Dispose(); tcs.TrySetException(e); return false; }
                if (!finished) return true;
                reg.Dispose();
                tcs.TrySetResult(true);
                return false;
            });
            return new UniTask(tcs.Task);
        }

        // Game time: counts Time.deltaTime (or unscaledDeltaTime) of the frames after this one.
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);
        /// <summary>
        /// The delayTiming argument is ignored here, as is the timing argument of DelayFrame, Yield
        /// and WaitUntil: every wait is checked once a frame through LoopTicker on
        /// EngineLoop.Updating, whereas UniTask runs it at the player loop timing it is given.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            float left = (float)delayTimeSpan.TotalSeconds;
            int frame = Time.frameCount;
            return Loop(() =>
            {
                if (Time.frameCount > frame) left -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                return left <= 1e-6f && Time.frameCount > frame;
            }, cancellationToken);
        }
        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int due = Time.frameCount + Math.Max(delayFrameCount, 0);
            return Loop(() => Time.frameCount >= due, cancellationToken);
        }
        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int frame = Time.frameCount;
            return Loop(() => Time.frameCount > frame, cancellationToken);
        }
        public static UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Yield(timing, cancellationToken);
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Loop(predicate, cancellationToken);

        public static UniTask WhenAll(params UniTask[] tasks) => new UniTask(Task.WhenAll(tasks.Select(t => t.AsTask())));
        public static UniTask WhenAll(IEnumerable<UniTask> tasks) => WhenAll(tasks.ToArray());
        public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks) => new UniTask<T[]>(Task.WhenAll(tasks.Select(t => t.AsTask())));
        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks) => WhenAll(tasks.ToArray());
        public static async UniTask<int> WhenAny(params UniTask[] tasks)
        {
            var all = tasks.Select(t => t.AsTask()).ToArray();
            var first = await Task.WhenAny(all);
            await first;
            return Array.IndexOf(all, first);
        }
        internal Task AsTask() => task ?? Task.CompletedTask;
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Task<T> task; // null: value already there
        readonly T result;
        public UniTask(T result) { this.result = result; task = null; }
        public UniTask(Task<T> task) { this.task = task; result = default; }

        public bool IsCompleted => task == null || task.IsCompleted;
        internal T Result => task == null ? result : task.GetAwaiter().GetResult();
        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> t;
            public Awaiter(UniTask<T> t) { this.t = t; }
            public bool IsCompleted => t.IsCompleted;
            public T GetResult() => t.Result;
            public void OnCompleted(Action continuation) { if (t.task == null) continuation(); else t.task.GetAwaiter().OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) { if (t.task == null) continuation(); else t.task.GetAwaiter().UnsafeOnCompleted(continuation); }
        }

        public static implicit operator UniTask(UniTask<T> t) => new UniTask(t.task);
        internal Task<T> AsTask() => task ?? Task.FromResult(result);
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    public class UniTaskCompletionSource
    {
        readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
        public UniTask Task => new UniTask(tcs.Task);
        public bool TrySetResult() => tcs.TrySetResult(true);
        public bool TrySetException(Exception exception) => tcs.TrySetException(exception);
        public bool TrySetCanceled() => tcs.TrySetCanceled();
        public bool TrySetCanceled(CancellationToken token) => tcs.TrySetCanceled(token);
    }

    public class UniTaskCompletionSource<T>
    {
        readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
        public UniTask<T> Task => new UniTask<T>(tcs.Task);
        public bool TrySetResult(T result) => tcs.TrySetResult(result);
        public bool TrySetException(Exception exception) => tcs.TrySetException(exception);
        public bool TrySetCanceled() => tcs.TrySetCanceled();
        public bool TrySetCanceled(CancellationToken token) => tcs.TrySetCanceled(token);
    }

    public static class UniTaskScheduler
    {
        public static bool PropagateOperationCanceledException = false;
        public static event Action<Exception> UnobservedTaskException;

        // Logs on the loop, like an exception from Unity code; cancellation is ignored unless asked for.
        public static void PublishUnobservedTaskException(Exception ex)
        {
            if (ex is AggregateException ae && ae.InnerExceptions.Count == 1) ex = ae.InnerException;
            if (ex is OperationCanceledException && !PropagateOperationCanceledException) return;
            var h = UnobservedTaskException;
            if (h != null) h(ex); else EngineLoop.Post(() => Debug.LogException(ex));
        }
    }

    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task)
        {
            var t = task.task;
            if (t == null || t.Status == TaskStatus.RanToCompletion) return;
            t.ContinueWith(x => UniTaskScheduler.PublishUnobservedTaskException(x.Exception ?? (Exception)new OperationCanceledException()),
                TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously);
        }
        public static void Forget<T>(this UniTask<T> task) => ((UniTask)task).Forget();
    }

    // Awaiting Unity's asynchronous operations: AsyncOperation, Addressables handles, web requests.
    public static class UnityAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation) => ToUniTask(asyncOperation).GetAwaiter();
        public static UniTask ToUniTask(this AsyncOperation asyncOperation)
        {
            if (asyncOperation.isDone) return default;
            var tcs = new TaskCompletionSource<bool>();
            asyncOperation.completed += _ => tcs.TrySetResult(true);
            return new UniTask(tcs.Task);
        }

        public static UniTask<UnityWebRequest>.Awaiter GetAwaiter(this UnityWebRequestAsyncOperation asyncOperation) => ToUniTask(asyncOperation).GetAwaiter();
        public static UniTask<UnityWebRequest> ToUniTask(this UnityWebRequestAsyncOperation asyncOperation)
        {
            if (asyncOperation.isDone) return new UniTask<UnityWebRequest>(asyncOperation.webRequest);
            var tcs = new TaskCompletionSource<UnityWebRequest>();
            asyncOperation.completed += _ => tcs.TrySetResult(asyncOperation.webRequest);
            return new UniTask<UnityWebRequest>(tcs.Task);
        }

        public static UniTask<T>.Awaiter GetAwaiter<T>(this AsyncOperationHandle<T> handle) => ToUniTask(handle).GetAwaiter();
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle)
        {
            var tcs = new TaskCompletionSource<T>();
            handle.Completed += h =>
            {
                if (h.Status == AsyncOperationStatus.Failed) tcs.TrySetException(h.OperationException ?? new Exception("Addressables operation failed"));
                else tcs.TrySetResult(h.Result);
            };
            return new UniTask<T>(tcs.Task);
        }
    }
}

namespace UniRx.Async.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder b;
        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { b = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(b.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => b.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => b.SetStateMachine(stateMachine);
        public void SetResult() => b.SetResult();
        public void SetException(Exception exception) => b.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => b.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => b.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> b;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { b = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(b.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => b.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => b.SetStateMachine(stateMachine);
        public void SetResult(T result) => b.SetResult(result);
        public void SetException(Exception exception) => b.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => b.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => b.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    // An exception escaping an async UniTaskVoid method is logged (cancellation is not).
    public struct AsyncUniTaskVoidMethodBuilder
    {
        AsyncTaskMethodBuilder b;
        public static AsyncUniTaskVoidMethodBuilder Create() => new AsyncUniTaskVoidMethodBuilder { b = AsyncTaskMethodBuilder.Create() };
        public UniTaskVoid Task => default;
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => b.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => b.SetStateMachine(stateMachine);
        public void SetResult() => b.SetResult();
        public void SetException(Exception exception) { UniTaskScheduler.PublishUnobservedTaskException(exception); b.SetResult(); }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => b.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => b.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
