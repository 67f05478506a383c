// Stand-in for Windows.Foundation and Windows.Foundation.Collections (WinRT): the event handler
// type, the asynchronous operation that a send returns, and the value set that app-service
// messages carry.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);

    public enum AsyncStatus
    {
        Started = 0,
        Completed = 1,
        Canceled = 2,
        Error = 3
    }

    public interface IAsyncOperation<TResult>
    {
        /// <summary>Called once the operation ends; set after it ended, it is called at once.</summary>
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }

        TResult GetResults();
    }

    /// <summary>An IAsyncOperation over a task.</summary>
    internal sealed class TaskAsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly Task<TResult> _task;
        private AsyncOperationCompletedHandler<TResult> _completed;

        internal TaskAsyncOperation(Task<TResult> task) { _task = task; }

        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get => _completed;
            set
            {
                _completed = value;
                _task.ContinueWith(t => value?.Invoke(this, t.IsCanceled ? AsyncStatus.Canceled : t.IsFaulted ? AsyncStatus.Error : AsyncStatus.Completed));
            }
        }

        public TResult GetResults() => _task.GetAwaiter().GetResult();
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>The string-keyed values of an app-service message.</summary>
    public sealed class ValueSet : Dictionary<string, object>
    {
    }
}

namespace Windows.Foundation.Metadata
{
    public enum DeprecationType
    {
        Deprecate = 0,
        Remove = 1
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class DeprecatedAttribute : Attribute
    {
        public DeprecatedAttribute(string message, DeprecationType type, uint version)
        {
        }
    }
}
