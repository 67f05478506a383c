/*
 * Handles hotkey requests received over the app service connection, and sends a hotkey-activated
 * message.
 */
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    public interface IProcessHotKeys
    {
        Task ProcessHotKeyHotplug(AppServiceRequestReceivedEventArgs args);

        Task SendHotKeyActivatedMessage();
    }
}
