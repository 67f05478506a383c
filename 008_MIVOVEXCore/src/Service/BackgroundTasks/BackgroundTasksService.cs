using System.Threading.Tasks;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.Core.Service.BackgroundTasks
{
    /// <summary>
    /// The app's background tasks: registered when the service starts, until deregistered (this
    /// host runs no background task between the app's runs).
    /// </summary>
    public class BackgroundTasksService : IBackgroundTasksService
    {
        private bool _registered;

        public string Name => nameof(BackgroundTasksService);

        public bool IsInitialized { get; private set; }

        public Task InitializeAsync()
        {
            _registered = true;
            IsInitialized = true;
            return Task.CompletedTask;
        }

        public bool IsRegistered() => _registered;

        public void Deregister()
        {
            _registered = false;
            LoggingServices.Instance.WriteLine<BackgroundTasksService>("Deregister. background tasks deregistered", LogLevel.Info);
        }

        public void Dispose()
        {
        }
    }
}
