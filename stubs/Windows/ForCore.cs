// Stand-in for the WinRT stream type the front end's view models name (UWP). The package, the
// app-service types and the storage file they name are the tray side's (ApplicationModel.cs,
// AppService.cs, Storage.cs).
namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : global::System.IDisposable
    {
    }
}
