// Stand-in for the WinRT types the front end's view models name (UWP): the package's display
// name, the app-service types its bridge interfaces take, a storage file and a stream. Only the
// members the view models use; the app-service connection itself is the tray side's (see README).
using System.Reflection;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        /// <summary>The running program's product name, as a package's manifest gives its own.</summary>
        public string DisplayName
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                return assembly?.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly?.GetName().Name;
            }
        }
    }
}

namespace Windows.ApplicationModel.AppService
{
    public sealed class AppServiceConnection
    {
    }

    public sealed class AppServiceRequestReceivedEventArgs
    {
    }

    public enum AppServiceResponseStatus
    {
        Success = 0,
        Failure = 1
    }
}

namespace Windows.Storage
{
    public sealed class StorageFile
    {
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : global::System.IDisposable
    {
    }
}
