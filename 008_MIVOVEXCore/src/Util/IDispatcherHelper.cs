using System.Reactive.Concurrency;
using MIVOVEX.Core.Service.Localization;

namespace MIVOVEX.Core.Util
{
    /// <summary>
    /// Runs work on the UI thread; as an IScheduler it also serves Rx ObserveOn and SubscribeOn.
    /// </summary>
    public interface IDispatcherHelper : IScheduler
    {
        /// <summary>
        /// Invokes an action with a high priority
        /// </summary>
        /// <param name="action"></param>
        void InvokeOnUi(System.Action action);

        /// <summary>
        /// Invokes an action with a low priority
        /// </summary>
        /// <param name="action"></param>
        void InvokeLowPriorityOnUi(System.Action action);
    }
}
