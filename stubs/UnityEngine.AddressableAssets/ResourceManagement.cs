// Stand-in for the Addressables package: operation handles that complete on the next frame step, locations and the resource manager.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    internal sealed class AddressableOperation<T>
    {
        internal T result;
        internal AsyncOperationStatus status;
        internal Exception exception;
        internal Action<AsyncOperationHandle<T>> completed;

        internal void Finish(T value, Exception error)
        {
            if (status != AsyncOperationStatus.None) return;
            result = value;
            exception = error;
            status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            var handlers = completed;
            completed = null;
            try { handlers?.Invoke(new AsyncOperationHandle<T> { op = this }); } catch (Exception e) { Debug.LogException(e); } // logged, as the package does
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal AddressableOperation<TObject> op;

        public TObject Result => op != null ? op.result : default;
        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public bool IsDone => Status != AsyncOperationStatus.None;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Exception OperationException => op?.exception;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (op == null) return; if (IsDone) value(this); else op.completed += value; }
            remove { if (op != null) op.completed -= value; }
        }

        // Runs work on the next frame step; a null result or an exception fails the operation.
        internal static AsyncOperationHandle<TObject> Start(Func<TObject> work, Func<string> failure)
        {
            var handle = new AsyncOperationHandle<TObject> { op = new AddressableOperation<TObject>() };
            AsyncOperation.Queue(new AsyncOperation(), _ =>
            {
                TObject value = default;
                Exception error = null;
                try { value = work(); if (value == null) error = new Exception(failure?.Invoke() ?? "The operation gave no result."); }
                catch (Exception e) { error = e; }
                if (error != null) Debug.LogException(error);
                handle.op.Finish(value, error);
                return true;
            });
            return handle;
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
    }
}

namespace UnityEngine.ResourceManagement
{
    public class ResourceManager
    {
        public AsyncOperationHandle<TObject> CreateCompletedOperation<TObject>(TObject result, string errorMsg)
        {
            var handle = new AsyncOperationHandle<TObject> { op = new AddressableOperation<TObject>() };
            handle.op.Finish(result, string.IsNullOrEmpty(errorMsg) ? null : new Exception(errorMsg));
            return handle;
        }

        public AsyncOperationHandle<TObject> CreateChainOperation<TObject, TObjectDependency>(AsyncOperationHandle<TObjectDependency> dependentOp, Func<AsyncOperationHandle<TObjectDependency>, AsyncOperationHandle<TObject>> callback)
        {
            var handle = new AsyncOperationHandle<TObject> { op = new AddressableOperation<TObject>() };
            dependentOp.Completed += done =>
            {
                if (done.Status != AsyncOperationStatus.Succeeded) { handle.op.Finish(default, done.OperationException ?? new Exception("The dependent operation failed.")); return; }
                AsyncOperationHandle<TObject> next;
                try { next = callback(done); }
                catch (Exception e) { handle.op.Finish(default, e); return; }
                if (next.op == null) handle.op.Finish(default, new Exception("The chained operation returned an invalid handle."));
                else next.Completed += r => handle.op.Finish(r.Result, r.OperationException);
            };
            return handle;
        }
    }
}
