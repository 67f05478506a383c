/*
 * Bridges native Windows calls for a system tray process and gathers its startup state.
 * NativeMethodManager passes window messages, hot keys and device notifications to NativeMethods
 * on Windows. On other platforms it sends messages straight to the tray window's WndProc. Once a
 * device notification is registered there, it also starts a 250 ms timer that turns display
 * changes, hot-key presses and power-source changes into the messages or events Windows would
 * raise. AllComponentInitializer starts six population tasks that each fill one field of a shared
 * AllPayload and log rather than throw, then returns that payload; GlobalSettings and PixelScaling
 * pass JSON between the payload models and the D3D and display libraries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Util;
using Newtonsoft.Json;
using Windows.Foundation.Collections;
using OneApp.ZALSAREL.CoreLibrary.D3D;
using MIVOVEX.ML.BackgroundSysTray.RequestHandlers;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using ML.CommonLibrary.Logging;
using static ML.CommonLibrary.Model.Bridge.Display.DisplayEDIDPayload;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public static class NativeMethodManager
    {
        // A native stand-in cannot reach a Windows Forms window's WndProc: elsewhere than on Windows take this route.
        private static bool _testing = Environment.OSVersion.Platform != PlatformID.Win32NT;

        /// <summary>
        /// Off Windows only Msg is set on the Message built here, so hWnd, wParam and lParam are
        /// not passed along, and 0 is returned whatever the window does with it.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam)
        {
            if (_testing)
            {
                var msg = new System.Windows.Forms.Message() { Msg = wMsg };
                SystrayAppContext.Instance.ConfigWindow.CallWndProc(msg);
                return 0;
            }
            return NativeMethods.SendMessage(hWnd, wMsg, wParam, lParam);
        }

        /// <summary>
        /// Off Windows the native call is still made, but its result is discarded and success is
        /// reported.
        /// </summary>
        public static bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, System.Windows.Forms.Keys vk)
        {
            if (_testing)
            {
                // Kept by stubs/winapi, whose key presses the watcher below delivers.
                NativeMethods.RegisterHotKey(hWnd, id, fsModifiers, vk);
                return true;
            }
            return NativeMethods.RegisterHotKey(hWnd, id, fsModifiers, vk);
        }

        /// <summary>
        /// Same pattern as RegisterHotKey: off Windows the native result is discarded and true is
        /// returned.
        /// </summary>
        public static bool UnregisterHotKey(IntPtr hWnd, int id)
        {
            if (_testing)
            {
                NativeMethods.UnregisterHotKey(hWnd, id);
                return true;
            }
            return NativeMethods.UnregisterHotKey(hWnd, id);
        }

        /// <summary>
        /// Registration always goes through the native call; off Windows a nonzero handle also
        /// enrolls the filter with the watcher, and a zero handle enrolls nothing.
        /// </summary>
        public static IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags)
        {
            IntPtr handle = NativeMethods.RegisterDeviceNotification(hRecipient, notificationFilter, flags);
            if (_testing && handle != IntPtr.Zero)
            {
                // The arrival broadcast for this interface class is a copy of its filter.
                int size = System.Runtime.InteropServices.Marshal.ReadInt32(notificationFilter);
                var broadcast = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                var bytes = new byte[size];
                // The copy goes through a managed array because Marshal.Copy has no overload that
                // copies from one unmanaged pointer to another.
                System.Runtime.InteropServices.Marshal.Copy(notificationFilter, bytes, 0, size);
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, broadcast, size);
                lock (_broadcasts)
                {
                    _broadcasts.Add(broadcast);
                    // The current WinapiDisplayChanges value becomes the baseline, so Watch raises
                    // arrivals only once the value differs from it.
                    _displayChanges = WinapiDisplayChanges();
                    // Each registration replaces the target window, so every stored filter is
                    // delivered to the window that registered last; a handle that is not a
                    // SystemTrayForm gives null, and Watch then does nothing.
                    _window = System.Windows.Forms.Control.FromHandle(hRecipient) as SystemTrayForm;
                    // Only the first enrolled registration creates the timer and reads the power
                    // baseline, and it does so under the lock, so later registrations add filters
                    // without adding timers.
                    if (_watcher == null)
                    {
                        NativeMethods.GetSystemPowerStatus(out var power);
                        _acLineStatus = power.ACLineStatus;
                        // Watch first runs after 250 ms and then every 250 ms on a thread-pool
                        // thread.
                        _watcher = new System.Threading.Timer(Watch, null, 250, 250);
                    }
                }
            }
            return handle;
        }

        // Where the OS is not Windows, stubs/winapi cannot post to the window: this watcher delivers
        // what Windows would, a device arrival when the display configuration changed, WM_HOTKEY
        // for a key press, and a change of the power source as SystemEvents.PowerModeChanged's
        // StatusChange (which Mono never raises).
        private const int WM_DEVICECHANGE = 0x0219, DBT_DEVICEARRIVAL = 0x8000, WM_HOTKEY = 0x0312;
        /// <summary>
        /// One copied filter per enrolled registration; the list is also the lock guarding
        /// _displayChanges, _window and timer creation.
        /// </summary>
        private static readonly List<IntPtr> _broadcasts = new List<IntPtr>();
        private static System.Threading.Timer _watcher;
        private static SystemTrayForm _window;
        private static uint _displayChanges;
        private static byte _acLineStatus;

        /// <summary>
        /// These two entry points are not Windows user32 functions; they are called only on the
        /// non-Windows route, where the library answering for user32.dll supplies them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern uint WinapiDisplayChanges();

        /// <summary>
        /// Returns a waiting hot-key id, or a negative value when none is waiting; Watch takes at
        /// most one per tick.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int WinapiTakeHotKey();

        /// <summary>
        /// Each tick compares the display value under the lock and queues one arrival per stored
        /// filter when it changed, queues at most one WM_HOTKEY, delivers the queue, then compares
        /// the AC line status and raises a StatusChange when it differs. Example: two stored
        /// filters and one display change give two WM_DEVICECHANGE messages in that tick.
        /// </summary>
        private static void Watch(object state)
        {
            var window = _window;
            // Until a SystemTrayForm has been enrolled and its handle exists, ticks do nothing,
            // not even the power check.
            if (window == null || !window.IsHandleCreated)
            {
                return;
            }
            // Messages are gathered under the lock but delivered after it is released, so WndProc
            // runs without holding _broadcasts.
            var messages = new List<System.Windows.Forms.Message>();
            lock (_broadcasts)
            {
                uint changes = WinapiDisplayChanges();
                if (changes != _displayChanges)
                {
                    _displayChanges = changes;
                    _broadcasts.ForEach(b => messages.Add(new System.Windows.Forms.Message { Msg = WM_DEVICECHANGE, WParam = (IntPtr)DBT_DEVICEARRIVAL, LParam = b }));
                }
            }
            int hotKeyId = WinapiTakeHotKey();
            if (hotKeyId >= 0)
            {
                messages.Add(new System.Windows.Forms.Message { Msg = WM_HOTKEY, WParam = (IntPtr)hotKeyId });
            }
            // As SendMessage's route above: straight to WndProc.
            messages.ForEach(window.CallWndProc);
            // The power check runs after message delivery; each reading that differs from the
            // stored status is reported once and then becomes the new baseline.
            NativeMethods.GetSystemPowerStatus(out var power);
            if (power.ACLineStatus != _acLineStatus)
            {
                _acLineStatus = power.ACLineStatus;
                // The window is passed as the sender, and StatusChange is the only mode raised on
                // this route.
                PowerManager.SystemPowerChangeEvent(window, new Microsoft.Win32.PowerModeChangedEventArgs(Microsoft.Win32.PowerModes.StatusChange));
            }
        }

        /// <summary>
        /// Off Windows this reports 0, meaning no error, whatever the last native call did.
        /// </summary>
        public static uint GetLastError()
        {
            if (_testing)
            {
                return 0;
            }
            return NativeMethods.GetLastError();
        }
    }

    public class AllComponentInitializer
    {
        /// <summary>
        /// One instance shared by all six Populate tasks, each writing its own field; a field keeps
        /// its default when its task logs a failure, and a second call overwrites the same object
        /// that the first call returned.
        /// </summary>
        public AllPayload allPayload = new AllPayload();
        /// <summary>
        /// Each Populate method runs on the calling thread until its first incomplete await before
        /// the next one starts; the power, global-settings and platform methods contain no await,
        /// so they finish as soon as they are called.
        /// </summary>
        public async Task<AllPayload> InitializeAllComponents(ValueSet out_value)
        {
            List<Task> tL = new List<Task>();

            var displayGeneralInfoTask = PopulateDisplayGeneralInfo();
            tL.Add(displayGeneralInfoTask);
            var displayInfoTask = PopulateDisplayInformationSettings();
            tL.Add(displayInfoTask);
            var powerSettingsTask = PopulatePowerSettings();
            tL.Add(powerSettingsTask);
            var videoSettingsTask = PopulateVideoSettings();
            tL.Add(videoSettingsTask);
            // The incoming request ValueSet is read only by the platform-info step.
            var systemInformation = PopulateSystemPlatformInfo(out_value);
            tL.Add(systemInformation);
            var globalSettingsTask = PopulateGlobalSettings();
            tL.Add(globalSettingsTask);
            // Every Populate body sits inside a try that logs, so WhenAll does not throw for their
            // failures; callers see them only as unset fields.
            await Task.WhenAll(tL);
            return allPayload;
        }

        /// <summary>
        /// Reads the request_payload entry: a value that is already a T is returned as is, a string
        /// is parsed as JSON into T, and a missing key, a null value or any other type gives null.
        /// A null ValueSet is logged and then throws.
        /// </summary>
        public T GetRequestPayload<T>(ValueSet valueSet) where T : class
        {
            if (valueSet == null)
            {
                LoggingServices.Instance.WriteLine<T>("GetRequestPayload. Null", LogLevel.Error, null);
                throw new ArgumentNullException("valueSet");
            }

            // Get the results from the produced ValueSet:
            object value1;
            valueSet.TryGetValue("request_payload", out value1);

            if (value1 != null)
            {
                if (typeof(T).IsInstanceOfType(value1))
                {
                    return value1 as T;
                }
                if (value1 is string)
                {
                    // Malformed JSON throws out of this method; in PopulateSystemPlatformInfo the
                    // catch logs it.
                    return JsonConvert.DeserializeObject<T>(value1 as string);
                }
            }
            return null;
        }

        private async Task PopulateDisplayGeneralInfo()
        {
            try
            {
                DisplayHandler displayHandler = new DisplayHandler();
                allPayload._displayPayloadCollection = await displayHandler.GetDisplayinfo(true);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<AllComponentInitializer>("All Initialization Error Display General Settings. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        private async Task PopulateDisplayInformationSettings()
        {
            try
            {
                var displayEDIDRequest = new DisplayEDIDRequestPayload();
                displayEDIDRequest.ForceEnumeration = true;
                DisplayHandler displayHandler = new DisplayHandler();
                allPayload._displayEDIDPayloadCollection = await displayHandler.GetDisplayInformation(displayEDIDRequest);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<AllComponentInitializer>("All Initialization Error Display Info Settings. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        private async Task PopulatePowerSettings()
        {
            try
            {
                // A synchronous call, so the power settings are filled before
                // PopulateVideoSettings is even started.
                allPayload._powerFeatureSettings = PowerManager.GetAllInitializationFeatures();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<AllComponentInitializer>("All Initialization Error Power Settings. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        private async Task PopulateVideoSettings()
        {
            try
            {
                allPayload._videoSettings = await VideoHandler.GetMediaFeatures();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<AllComponentInitializer>("All Initialization Error Video Settings. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }


        private async Task PopulateGlobalSettings()
        {
            try
            {
                var globalSettings = new GlobalSettings();
                // Blocks on GetGlobalSettings, which awaits only an already completed task, so the
                // result is ready when this line returns.
                allPayload._globalSettingsPayload = globalSettings.GetGlobalSettings().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<AllComponentInitializer>("GlobalSettings_Get_IntegerScaling " + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }

        private async Task PopulateSystemPlatformInfo(ValueSet out_value)
        {
            try
            {
                var requestPayload = GetRequestPayload<AllRequestPayload>(out_value);
                var platformInformation = new PlatformInformation();

                // Platform info is filled only when the request carries a _platformPayload;
                // otherwise _platformInfo stays unset and nothing is logged.
                if (requestPayload?._platformPayload != null)
                {
                    allPayload._platformInfo = platformInformation.GetPlatformInfo(requestPayload?._platformPayload);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<AllComponentInitializer>("System_GetPlatformInfo. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }
    }

    public class GlobalSettings
    {
        public async Task<GlobalSettingsPayload> GetGlobalSettings()
        {
            var globalSettingsPayload = new GlobalSettingsPayload();
            // The D3D library's value is cast to string and parsed as JSON, replacing the empty
            // payload created above; nothing here catches parse errors, so they reach the caller.
            var globalSettingsInfo = new OneApp.ZALSAREL.CoreLibrary.D3D.GlobalSettings().GetGlobalSettings();

            globalSettingsPayload = JsonConvert.DeserializeObject<GlobalSettingsPayload>((string)globalSettingsInfo);
            return await Task.FromResult(globalSettingsPayload);
        }

        /// <summary>
        /// status starts true and turns false only when the D3D call throws; the settings are sent
        /// as their JSON serialization.
        /// </summary>
        public async Task<GlobalSettingReturnPayload> SetGlobalSettings(GlobalSettingsPayload globalSettings)
        {
            var d3dConfigurator = new OneApp.ZALSAREL.CoreLibrary.D3D.GlobalSettings();
            var systemSettingsReturnPayload = new GlobalSettingReturnPayload();
            systemSettingsReturnPayload.status = true;
            try
            {
                d3dConfigurator.SetGlobalSettings(JsonConvert.SerializeObject(globalSettings));
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<D3DDriverInterface>("SetGlobalSettings. Exception: " + ex.Message + "." + ex.InnerException, LogLevel.Error, null);
                systemSettingsReturnPayload.status = false;
            }
            return await Task.FromResult(systemSettingsReturnPayload);
        }
    }

    public static class PixelScaling
    {
        static string _localizedNotificationString = null;
        /// <summary>
        /// The notification key shown whenever no localized string is set.
        /// </summary>
        static string _defaultNotificationString = "DISABLE_PIXEL_DURING_NORMAL_OPERATION";

        /// <summary>
        /// Being async void, this cannot be awaited, so the try wraps the whole body; any
        /// ScalingMode other than off pops the notification, while off or a logged failure shows
        /// nothing.
        /// </summary>
        public static async void PixelScalingEnabledNotification()
        {
            try
            {
                var pixelScaling = new OneApp.ZALSAREL.CoreLibrary.Display.PixelScaling();
                var scalingDataObj1 = pixelScaling.GetPixelScaling();
                var scalingDataObj = JsonConvert.DeserializeObject<PixelScalingData>(scalingDataObj1);
                if (scalingDataObj.ScalingMode != PixelScalingMode.off)
                {
                    if (string.IsNullOrEmpty(_localizedNotificationString))
                    {
                        await SystrayAppContext.Instance.PopupMIVOVEXNotification(_defaultNotificationString, true);
                    }
                    else
                    {
                        await SystrayAppContext.Instance.PopupMIVOVEXNotification(_localizedNotificationString, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("PixelScalingEnabledNotification. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
        }
    }

    class EscapeCallGen10
    {
    }
}
