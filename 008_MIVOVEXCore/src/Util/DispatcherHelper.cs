/*
 * Gets work onto the UI thread in two ways: InvokeOnUi and InvokeLowPriorityOnUi go through the
 * CoreDispatcher, while Now and the Schedule overloads pass straight to an Rx scheduler bound to
 * the synchronization context captured at construction. Both paths assume the instance was built
 * on the UI thread.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using Windows.UI.Core;

namespace MIVOVEX.Core.Util
{
    /// <summary>
    /// Runs work on the UI thread through its dispatcher; as an IScheduler (for Rx) it schedules on
    /// the UI thread's synchronization context.
    /// </summary>
    public class DispatcherHelper : IDispatcherHelper
    {
        private readonly CoreDispatcher _dispatcher;
        private readonly IScheduler _scheduler;

        /// <summary>Made on the UI thread.</summary>
        public DispatcherHelper(CoreDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            // Captures the constructing thread's context; with alwaysPost false, work scheduled
            // from that same context runs inline rather than being posted.
            _scheduler = new SynchronizationContextScheduler(SynchronizationContext.Current, false);
        }

        public DateTimeOffset Now => _scheduler.Now;

        public void InvokeOnUi(Action action)
        {
            if (_dispatcher.HasThreadAccess)
                action();
            else
                _dispatcher.RunAsync(CoreDispatcherPriority.High, () => action());
        }

        public void InvokeLowPriorityOnUi(Action action)
        {
            // Queues even when already on the UI thread, so the action runs only after the current
            // UI work.
            _dispatcher.RunAsync(CoreDispatcherPriority.Low, () => action());
        }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => _scheduler.Schedule(state, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) => _scheduler.Schedule(state, dueTime, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) => _scheduler.Schedule(state, dueTime, action);
    }
}
