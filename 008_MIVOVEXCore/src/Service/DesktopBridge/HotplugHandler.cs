/*
 * Checks the keys of a message the tray pushes in a fixed order (IGEData, then IGENotification,
 * then IGEQuit), so a message carrying more than one key runs only the first matching branch. For
 * IGEData, the handler service for the action is looked up through Owner when the request arrives.
 * The request args are then passed on whole. Each handler's task is awaited before HandleHotplug
 * returns.
 */
using System.Threading.Tasks;
using MIVOVEX.Core.Util;
using ML.CommonLibrary.Logging;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    /// <summary>
    /// Hands what the tray pushes to the service that owns it: "IGEData" names the change
    /// (display, power, hot key, localization, system), "IGENotification" is a notice to show,
    /// "IGEQuit" closes the app.
    /// </summary>
    public class HotplugHandler : IHotplugHandler
    {
        public async Task HandleHotplug(AppServiceRequestReceivedEventArgs args)
        {
            var message = args.Request.Message;
            // The action is logged before the switch, so an unknown or non-string action is still
            // recorded even though no case runs for it.
            if (message.TryGetValue("IGEData", out object action))
            {
                LoggingServices.Instance.WriteLine<HotplugHandler>($"HandleHotplug. IGEData:{action}", LogLevel.Info);
                switch (action as string)
                {
                    case "UpdateDisplay":
                        // When no owner is registered, the null-conditional yields null and ??
                        // substitutes a completed task, so the await finishes at once instead of
                        // throwing.
                        await (Owner<IProcessDisplay>()?.ProcessDisplayHotplug(args) ?? Task.CompletedTask);
                        break;
                    case "PowerChange":
                        await (Owner<IProcessPower>()?.ProcessPowerHotplug(args) ?? Task.CompletedTask);
                        break;
                    case "HotKeyActivated":
                    // Both hot key actions go to the same handler, which gets the full args.
                    case "HotKeyDown":
                        await (Owner<IProcessHotKeys>()?.ProcessHotKeyHotplug(args) ?? Task.CompletedTask);
                        break;
                    case "UpdateLocalization":
                        await (Owner<IProcessUpdates>()?.ProcessLocalizationUpdateHotplug(args) ?? Task.CompletedTask);
                        break;
                    case "UpdateDriver":
                        await (Owner<IProcessUpdates>()?.ProcessDriverUpdateHotplug(args) ?? Task.CompletedTask);
                        break;
                    case "UpdateSystem":
                        await (Owner<IProcessUpdates>()?.ProcessUpdateSystemHotplug(args) ?? Task.CompletedTask);
                        break;
                }
            }
            else if (message.TryGetValue("IGENotification", out object kind))
            {
                var toast = ServiceLocator.GetService<INotificationToast>();
                // The return of TryGetValue is not checked: without a Result key, text stays null
                // and null is passed to the toast.
                message.TryGetValue("Result", out object text);
                // Equals on the literal compares it with the boxed value, so only the string
                // "Override" forces the notification; any other kind, including a non-string,
                // shows the regular one.
                if ("Override".Equals(kind))
                    toast?.ForceWinNotification(text as string);
                else
                    toast?.ShowWinNotification(text as string);
            }
            else if (message.ContainsKey("IGEQuit"))
            {
                LoggingServices.Instance.WriteLine<HotplugHandler>("HandleHotplug. IGEQuit", LogLevel.Info);
                // Exit is queued through the dispatcher helper so that it runs on the UI thread
                // rather than on the thread that raised the request.
                ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() => Windows.UI.Xaml.Application.Current.Exit());
            }
        }

        /// <summary>
        /// Resolves T from the ServiceLocator and logs an error naming the type when nothing comes
        /// back; callers then get null and skip the call.
        /// </summary>
        private static T Owner<T>() where T : class
        {
            var owner = ServiceLocator.GetService<T>();
            if (owner == null)
            {
                LoggingServices.Instance.WriteLine<HotplugHandler>($"HandleHotplug. no {typeof(T).Name} registered", LogLevel.Error);
            }
            return owner;
        }
    }
}
