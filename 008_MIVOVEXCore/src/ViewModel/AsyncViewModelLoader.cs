/*
 * Creates view models and starts their one-time asynchronous initialization, either on a
 * thread-pool thread or from the calling thread, depending on each view model's
 * AllowBackgroundThreadInitialization flag. Every route goes through InitializeCommand, which
 * wraps InternalInitializeViewModelAsync, where a lock and one cached task keep concurrent starts
 * to a single run. LazyAsyncViewModel defers creation to the first Value read, and
 * AsyncViewModelWrapper restarts initialization on reads made while the instance is not yet
 * initialized.
 */
using System.Threading.Tasks;
using MIVOVEX.Core.Util;

namespace MIVOVEX.Core.ViewModel
{

	public static class AsyncViewModelLoader
    {
        public static T CreateAndInitialize<T>() where T: AsyncBaseViewModel, new()
        {
            var instance = new T();

            // Either branch returns the instance before initialization has finished; callers can
            // watch IsInitialized or await InitializeViewModelAsync.
            if (instance.AllowBackgroundThreadInitialization)
            {
                Task.Run(async () =>
                {
                    await instance.InitializeCommand.ExecuteAsync(null);
                });
            }
            else
            {
#pragma warning disable 4014
                instance.InitializeCommand.ExecuteAsync(null).Forget();
#pragma warning restore 4014
            }

            return instance;
        }
    }


    public class AsyncBaseViewModel : BaseViewModel
    {
        private bool _init;
        private Task _initTask;
        private readonly object _initLock = new object();

        public AsyncBaseViewModel() : base()
        {
            AllowBackgroundThreadInitialization = false;

            // Wrapping the private method means command runs and direct calls share the same
            // cached task.
            InitializeCommand = new Nito.Mvvm.AsyncCommand(
                InternalInitializeViewModelAsync);
        }

        public bool AllowBackgroundThreadInitialization { get; protected set; }

        public bool IsInitialized => _init;

        public Nito.Mvvm.AsyncCommand InitializeCommand { get; private set; }

        public async Task InitializeViewModelAsync()
        {
            // While a run is already going, waits for that run to finish instead of starting another.
            if(!InitializeCommand.IsExecuting)
                await InitializeCommand.ExecuteAsync(null);
            else
                await InternalInitializeViewModelAsync();
        }

        /// <summary>
        /// Derived classes override this to load data; the default completes at once, so
        /// IsInitialized turns true right after the first run.
        /// </summary>
        protected virtual async Task OnInitializeViewModelAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// IsInitialized only becomes true after the override finishes; calls that start before
        /// then share the run already going.
        /// </summary>
        private Task InternalInitializeViewModelAsync()
        {
            lock (_initLock)
            {
                // A faulted or canceled task is replaced, so the next call retries; a running or
                // successfully finished task is returned as is.
                if (_initTask == null || _initTask.IsFaulted || _initTask.IsCanceled)
                    _initTask = RunInitializeAsync();
                return _initTask;
            }
        }

        private async Task RunInitializeAsync()
        {
            // Covers a retry after a run whose notification threw: _init is already true, so the
            // new run ends at once instead of loading again.
            if (IsInitialized) return;
            await OnInitializeViewModelAsync();
            // _init is set before the notification, so a listener reading IsInitialized sees true.
            _init = true;
            SafeRaisePropertyChanged(nameof(IsInitialized));
        }

    }
    public class LazyAsyncViewModel<T>: global::System.Lazy<T> where T: AsyncBaseViewModel, new()
    {
        /// <summary>
        /// ExecutionAndPublication makes concurrent first reads of Value run CreateAndInitialize
        /// only once and share its instance.
        /// </summary>
        public LazyAsyncViewModel():base(AsyncViewModelLoader.CreateAndInitialize<T>, global::System.Threading.LazyThreadSafetyMode.ExecutionAndPublication )
        {

        }
    }

    public class AsyncViewModelWrapper<T> where T: AsyncBaseViewModel
    {

        private readonly T _instance;

        public AsyncViewModelWrapper(T instance)
        {
            _instance = instance;
        }

        public T Value
        {
            get
            {
                // Locking on the instance keeps concurrent Value reads from starting runs at the
                // same moment; repeated starts still collapse into the cached task.
                lock (_instance)
                {
                    // Each read made before initialization finishes joins the run already
                    // going; later calls return at once once IsInitialized is true.
                    if (!_instance.IsInitialized)
                    {
                        if (_instance.AllowBackgroundThreadInitialization)
                        {
                            Task.Run(async () =>
                            {
                                 await _instance.InitializeCommand.ExecuteAsync(null);
                            });
                        }
                        else
                        {
                            _instance.InitializeCommand.ExecuteAsync(null).Forget();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
