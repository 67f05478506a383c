/*
 * Handles power requests received over the app service connection, asynchronously.
 */
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IProcessPower
    {
        Task ProcessPowerHotplug(AppServiceRequestReceivedEventArgs args);
    }
}
