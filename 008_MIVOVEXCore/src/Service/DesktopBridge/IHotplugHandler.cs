/*
 * Takes a request received over an app service connection and handles it asynchronously.
 */
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IHotplugHandler
    {
        Task HandleHotplug(AppServiceRequestReceivedEventArgs args);
    }
}
