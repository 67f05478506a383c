/*
 * Handles display hotplug requests received over the app service connection, and can refresh the
 * displays.
 */
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IProcessDisplay
    {
        Task ProcessDisplayHotplug(AppServiceRequestReceivedEventArgs args);

        Task RefreshDisplaysOnHotplugAsync();
    }
}
