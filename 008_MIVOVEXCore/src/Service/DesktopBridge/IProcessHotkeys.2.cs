/*
 * Declares an async handler for hotkey hotplug requests arriving through an app service
 * connection.
 */
using ML.CommonLibrary.Model.HotKey;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IProcessHotkeys
    {
        Task ProcessHotkeyHotplug(AppServiceRequestReceivedEventArgs args);
    }
}
