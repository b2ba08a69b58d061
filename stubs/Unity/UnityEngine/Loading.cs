// Stands in for Unity's Resources, AsyncOperation, SceneManagement and Addressables (all by key from AssetStore).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else handlers += value; }
            remove { handlers -= value; }
        }
        Action<AsyncOperation> handlers;
        internal void Finish()
        {
            progress = 1f; isDone = true;
            var h = handlers; handlers = null;
            h?.Invoke(this);
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
            => AssetStore.FindFile(path) == null ? null : AssetStore.Load(path, systemTypeInstance) as Object;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        internal int handle;
        internal string key;
        public string name => key == null ? null : AssetStore.NameOf(key);
        public string path => key;
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static int nextHandle = 1;
        internal static Scene current = new Scene { handle = nextHandle++, key = "Init" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => current;
        internal static void ResetScene() { current = new Scene { handle = nextHandle++, key = "Init" }; }

        // The scene is built at the start of the next frame, as Unity loads asynchronously.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // Progress reads 0.9 from the moment the operation is returned until it finishes,
            // unlike Unity, where progress rises from zero while the scene loads.
            var op = new AsyncOperation { progress = 0.9f };
            EngineLoop.Post(() => { Load(sceneName, mode); op.Finish(); });
            return op;
        }

        static void Load(string key, LoadSceneMode mode)
        {
            var file = AssetStore.FindFile(key);
            if (file == null) { Debug.LogError("Scene '" + key + "' couldn't be loaded because it is not in the assets."); return; }
            var node = JObject.Parse(System.IO.File.ReadAllText(file));
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in World.roots.ToArray()) if (r.inScene && !r.dontDestroy) World.DestroyNow(r);
                current = new Scene { handle = nextHandle++, key = key };
            }
            var root = Layout.Build(node, "Game");
            World.JoinScene(root);
            World.roots.Add(root);
            World.Activate(root);
            // In Additive mode the reported scene reuses the active scene's handle, so it compares
            // equal to GetActiveScene(), unlike Unity, which gives every loaded scene its own
            // handle.
            sceneLoaded?.Invoke(new Scene { handle = current.handle, key = key }, mode);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    internal sealed class Op
    {
        public object result;
        public AsyncOperationStatus status;
        public bool done;
        public Exception error;
        public Action<AsyncOperationHandle> completed;
        public readonly TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        public Type type;
        public void Finish(object r)
        {
            result = r; done = true;
            status = r != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            if (r == null) error = new Exception("Asset could not be loaded");
            tcs.TrySetResult(r);
            var h = completed; completed = null;
            h?.Invoke(new AsyncOperationHandle(this));
        }
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal readonly Op op;
        internal AsyncOperationHandle(Op op) { this.op = op; }
        public object Result => op?.result;
        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public bool IsDone => op != null && op.done;
        public Exception OperationException => op?.error;
        public bool IsValid() => op != null;
        public Task<object> Task => op.tcs.Task;
        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>(op);
        public event Action<AsyncOperationHandle> Completed
        {
            add { if (op.done) value(this); else op.completed += value; }
            remove { op.completed -= value; }
        }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal readonly Op op;
        internal AsyncOperationHandle(Op op) { this.op = op; }
        public TObject Result => op?.result is TObject t ? t : default;
        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public bool IsDone => op != null && op.done;
        public Exception OperationException => op?.error;
        public bool IsValid() => op != null;
        public Task<TObject> Task
        {
            get { var o = op; return o.tcs.Task.ContinueWith(t => t.Result is TObject r ? r : default, TaskContinuationOptions.ExecuteSynchronously); }
        }
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { var v = value; if (op.done) v(this); else op.completed += h => v(new AsyncOperationHandle<TObject>(h.op)); }
            // Removing a handler does nothing in this stub, so a handler once added still runs on
            // completion, unlike Addressables, which takes it off again.
            remove { }
        }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle(h.op);
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.AddressableAssets
{
    // Loads complete at the start of the next frame.
    public static class Addressables
    {
        static AsyncOperationHandle<T> Later<T>(Func<object> load)
        {
            var op = new Op { type = typeof(T) };
            EngineLoop.Post(() => { object r = null; try { r = load(); } catch (Exception e) { Debug.LogException(e); } op.Finish(r); });
            return new AsyncOperationHandle<T>(op);
        }
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
            => Later<TObject>(() => AssetStore.Load(key?.ToString(), typeof(TObject)));
        /// <summary>
        /// These three Release overloads have empty bodies here, so nothing is unloaded or
        /// reference-counted, unlike Addressables, whose Release drops a reference and can free the
        /// asset.
        /// </summary>
        public static void Release<TObject>(TObject obj) { }
        public static void Release(AsyncOperationHandle handle) { }
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
    }
}
