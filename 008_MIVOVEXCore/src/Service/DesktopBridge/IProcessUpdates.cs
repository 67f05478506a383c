/*
 * Handles three kinds of update requests received over the app service connection: localization,
 * driver and system. Each method takes the raw request arguments.
 */
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IProcessUpdates
    {
        Task ProcessLocalizationUpdateHotplug(AppServiceRequestReceivedEventArgs args);

        Task ProcessDriverUpdateHotplug(AppServiceRequestReceivedEventArgs args);

        Task ProcessUpdateSystemHotplug(AppServiceRequestReceivedEventArgs args);
    }
}
