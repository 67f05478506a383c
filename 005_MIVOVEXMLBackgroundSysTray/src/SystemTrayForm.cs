/*
 * Provides the window whose handle the tray process uses for global hot keys, display and monitor
 * hot-plug notices, volume changes and power-setting changes. The constructor creates that handle,
 * the HotKeyManager and the registrations, and WndProc later dispatches each incoming message.
 * Outside callers change hot keys through SetHotKey and ToggleHotKey. These store the request in
 * fields and send a custom message to the form's own handle, so the manager is updated or replaced
 * inside WndProc. The fields _toggleEnable, _success and the stored action, modifier and key carry
 * state between the calling side and WndProc.
 */
using MIVOVEX.ML.BackgroundSysTray.Display;
using MIVOVEX.ML.BackgroundSysTray.HotKey;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using Microsoft.Win32;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Power;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ML.CommonLibrary.Model.HotKey;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public class SystemTrayForm : Form
    {
        /// <summary>
        /// Mirrors the native device-interface broadcast layout and serves two purposes: it is the
        /// filter passed at registration, and it is used to read WM_DEVICECHANGE payloads.
        /// dbcc_name is marshalled as a fixed 255-character inline buffer, which feeds into the
        /// size Marshal.SizeOf reports.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public Int32 dbcc_size;
            public Int32 dbcc_devicetype;
            public Int32 dbcc_reserved;
            public Guid dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string dbcc_name;
        }

        /// <summary>
        /// This is the common header of device broadcasts. dbch_Size takes the first 4 bytes, so
        /// the device type sits at byte offset 4, which is where WndProc reads it.
        /// </summary>
        private struct DEV_BROADCAST_HDR
        {
            public uint dbch_Size;
            public uint dbch_DeviceType;
            public uint dbch_Reserved;
        }

        // Custom UWM messages for HotKeyRegisterManager
        private const int KEYMOD_HOTKEY = 0x0312;
        /// <summary>
        /// WM_USER is 0x0400, so the two private messages are 0x0401 for setting one hot key and
        /// 0x0402 for toggling all of them. SetHotKeyAsync and ToggleHotKey send them to this
        /// form's own handle.
        /// </summary>
        private const int WM_USER = 0x0400;
        private const int WM_HOTKEY_CUSTOM_MESSAGE = WM_USER + 1;
        private const int WM_HOTKEY_CUSTOM_MESSAGE_TOGGLE = WM_USER + 2;
        private const int WM_DISPLAYCHANGE = 0x007E;
        private const int WM_DEVICECHANGE = 0x0219;
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_POWERSETTINGCHANGE = 0x8013;
        private const int WM_DPICHANGED = 0x02E0;
        private const int DBT_DEVICEARRIVAL = 0x8000; // system detected a new device        
        private const int DBT_DEVICEQUERYREMOVE = 0x8001;  // Preparing to remove (any app can cancel)
        private const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;  // removal aborted 
        private const int DBT_DEVICEREMOVEPENDING = 0x8003;  // about to remove, still available
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;  // device is gone      
        private const int DBT_DEVICETYPESPECIFIC = 0x8005; // type specific event
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DBT_DEVTYP_HANDLE = 6;
        private const int DBT_DEVTYP_VOLUME = 2;

        // There are two types of device notifications: Notification to any app and Notification to a specific handle/app only(must list the device in registration)
        const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;

        public const string GUID_NO_SUBGROUP = "fea3413e-7e05-4911-9a71-700331f1c294";
        /// <summary>
        /// This is a field rather than a constant because it is passed by ref to
        /// RegisterPowerSettingNotification in the constructor.
        /// </summary>
        public Guid GUID_POWERSCHEME_PERSONALITY = new Guid("245D8541-3943-4422-B025-13A784F679B7");

        /// <summary>
        /// Captured once after InitializeComponent. Reading Handle forces the window to be created,
        /// and the hot key manager and notification registrations need that window.
        /// </summary>
        private readonly IntPtr _formHandle;
        /// <summary>
        /// These stay IntPtr.Zero if the constructor throws before assigning them.
        /// </summary>
        private readonly IntPtr _hotplugNotificationDisplay = IntPtr.Zero;
        private readonly IntPtr _hotplugNotificationMonitor = IntPtr.Zero;
        private readonly IntPtr _hPowerSettingsChangeEvent = IntPtr.Zero;
        private readonly string _appdataDBPath;
        private HotKeyManager _hotKey;
        /// <summary>
        /// These hold the action, modifier and virtual-key value of the pending hot key change.
        /// SetHotKeyAsync writes them and WndProc reads them when the set message arrives.
        /// </summary>
        private HotKeyActionID _hotKeyActionID;
        private HotKeyDownEnum _hotKeyDownEnum;
        private int _hotKeyDownIntVal;
        // Hot keys start on: the constructor registers them.
        private bool _toggleEnable = true;
        /// <summary>
        /// Holds the outcome of the last hot key change done in WndProc; SetHotKey copies it into
        /// its result after sending the message.
        /// </summary>
        private bool _success = true;

        #region Constructor and Destructor
        /// <summary>
        /// The order matters: the handle must exist before HotKeyManager and the device and power
        /// registrations receive it. Any exception is logged and swallowed, so the form is still
        /// built but every step after the failing one is skipped. For example, a null appDataPath
        /// makes Path.Combine throw, which leaves no hot keys and no notifications.
        /// </summary>
        public SystemTrayForm(string appDataPath)
        {
            try
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. SystemTrayForm. Initializing BST.", LogLevel.Debug);
                InitializeComponent();
                _appdataDBPath = Path.Combine(appDataPath, "MIVOVEXApp.db");
                _formHandle = Handle;
                // The last argument is the one WndProc later feeds from _toggleEnable, and it
                // starts true like that field.
                _hotKey = new HotKeyManager(_formHandle, _appdataDBPath, true, true);
                _hotplugNotificationDisplay = RegisterHotPlugNotification(_formHandle, NativeConstants.GUID_DEVINTERFACE_DISPLAY_ADAPTER);
                _hotplugNotificationMonitor = RegisterHotPlugNotification(_formHandle, NativeConstants.GUID_DEVINTERFACE_MONITOR);
                // Display-setting and power-mode changes arrive through static SystemEvents
                // handlers, not through WndProc.
                SystemEvents.DisplaySettingsChanged += new EventHandler(DisplayHotplug.DisplaySettingsChangeEvent);
                SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(PowerManager.SystemPowerChangeEvent);
                // Requests WM_POWERBROADCAST with PBT_POWERSETTINGCHANGE whenever the setting
                // named by this GUID changes; WndProc handles those messages.
                _hPowerSettingsChangeEvent = NativeMethods.RegisterPowerSettingNotification(_formHandle, ref GUID_POWERSCHEME_PERSONALITY, DEVICE_NOTIFY_WINDOW_HANDLE);
                var startup = new Startup.Startup(appDataPath);
                startup.Invoke();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. SystemTrayForm. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }
        }
        #endregion

        #region Properties
        public HotKeyManager HotKeyManager => _hotKey;
        #endregion

        #region public function
        /// <summary>
        /// Maps the stored key-down enum to the modifier the manager takes. For example,
        /// KeyDownCtrlShift gives CtrlShift, and any value not listed yields KeyboardModifier.None.
        /// </summary>
        public static KeyboardModifier GetKeyboardModifier(HotKeyDownEnum hotKeyEnum)
        {
            switch (hotKeyEnum)
            {
                case HotKeyDownEnum.KeyDownCtrl:
                    return KeyboardModifier.Ctrl;
                case HotKeyDownEnum.KeyDownCtrlAlt:
                    return KeyboardModifier.CtrlAlt;
                case HotKeyDownEnum.KeyDownAlt:
                    return KeyboardModifier.Alt;
                case HotKeyDownEnum.KeyDownShift:
                    return KeyboardModifier.Shift;
                case HotKeyDownEnum.KeyDownCtrlShift:
                    return KeyboardModifier.CtrlShift;
            }

            return KeyboardModifier.None;
        }

        /// <summary>
        /// Each action is reset to Ctrl+Alt plus its default key, one at a time, and the collection is
        /// read again afterwards so the caller gets the stored state.
        /// </summary>
        public async Task<HotKeyCollectionPayload> RestoreHotKeysToDefault()
        {
            // The collection is read first so that each stored action can be reset. With an empty
            // collection the loop does nothing and the method just returns a fresh read.
            var hotKeyPayloads = await HotKeyManager.GetHotKeyCollection();
            foreach (var hotKey in hotKeyPayloads.HotKeyPayloads)
            {
                var defaultKeys = true;
                // Each call goes through WM_HOTKEY_CUSTOM_MESSAGE and WndProc before the loop
                // moves to the next action.
                await SetHotKey(hotKey, defaultKeys);
            }

            // Task.FromResult only wraps the collection that has already been awaited.
            return await Task.FromResult(await HotKeyManager.GetHotKeyCollection());
        }

        /// <summary>
        /// Stores the wanted on/off state and lets WndProc rebuild the manager from it. The
        /// returned result reflects only a null payload or an exception raised here, not the value
        /// WndProc writes to _success.
        /// </summary>
        public async Task<object> ToggleHotKey(HotKeyTogglePayload payload)
        {
            var result = new HotKeyResult { Success = true };
            try
            {
                if (payload == null)
                {
                    LoggingServices.Instance.WriteLine<Task<object>>("ToggleHotKey. Null", LogLevel.Error);
                    // This is thrown only to reach the catch below, which turns it into a failed
                    // result instead of a faulted task.
                    throw new ArgumentNullException(nameof(payload));
                }
                _toggleEnable = payload.Enable;
                NativeMethodManager.SendMessage(Handle, WM_HOTKEY_CUSTOM_MESSAGE_TOGGLE, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. ToggleHotKey. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                result.Error = "Exception:" + ex.Message + ex.InnerException;
                result.Success = false;
            }

            return result;
        }
        
        /// <summary>
        /// When bDefaultKeys is true, the payload's modifier and key are ignored and Ctrl+Alt plus
        /// GetDefaultKeys is used instead. The payload must still supply the action.
        /// </summary>
        public async Task<object> SetHotKey(HotKeyPayload payload, bool bDefaultKeys = false)
        {
            var result = new HotKeyResult { Success = true };
            try
            {
                if (payload == null)
                {
                    LoggingServices.Instance.WriteLine<Task<object>>("SetHotKey. Null", LogLevel.Error);
                    throw new ArgumentNullException(nameof(payload));
                }
                SetHotKeyAsync(payload, result, bDefaultKeys);
                // WndProc writes _success while handling the set message, so this reads the
                // outcome of that handling.
                result.Success = _success;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. SetHotKeyAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                result.Error = "Exception:" + ex.Message + ex.InnerException;
                result.Success = false;
            }

            return result;
        }

        /// <summary>
        /// Lets other code push a message into this form's handler. The Message is passed as a
        /// copy, so any Result that WndProc sets is not seen by the caller.
        /// </summary>
        internal void CallWndProc(Message m)
        {
            WndProc(ref m);
        }
        #endregion

        #region Protected
        /// <summary>
        /// Custom hot key messages are handled before base.WndProc, and system messages after it in
        /// the switch. Every exception is caught and logged here, so none leaves the window
        /// procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == WM_HOTKEY_CUSTOM_MESSAGE)
                {
                    ////
                    // For Hotkey Registration from webbridge
                    ////
                    // While hot keys are on, the running manager's events replace their registration;
                    // while they are off, events that register nothing take the new key.
                    var enable = false;
                    if (!_toggleEnable)
                        _hotKey = new HotKeyManager(Handle, _appdataDBPath, enable, true);
                    // For example, action Select with KeyDownCtrlAlt and 116 asks the manager for
                    // Ctrl+Alt+F5.
                    _success = _hotKey.SetHotKey(_hotKeyActionID, GetKeyboardModifier(_hotKeyDownEnum), (Keys)_hotKeyDownIntVal);
                    // Handle double checking for already registered callback.
                    _success = _hotKey.IsRegisterSuccess();
                }
                else if (m.Msg == WM_HOTKEY_CUSTOM_MESSAGE_TOGGLE)
                {
                    ////
                    // For Toggle Hotkey from Panel->General page
                    ////
                    var enable = true;
                    // Each toggle builds a new manager, with hot keys on or off according to the
                    // _toggleEnable value that ToggleHotKey has just set.
                    _hotKey = new HotKeyManager(Handle, _appdataDBPath, enable, _toggleEnable);
                    _success = _hotKey.IsRegisterSuccess();
                    // Notify MIVOVEX App of Hotkey State
                    SystrayAppContext.Instance.SendDataToMIVOVEXApp("HotKeyActivated").ConfigureAwait(false);
                }
                //////Allow the base class to process the given message
                base.WndProc(ref m);
                /////
                switch (m.Msg)
                {
                    case WM_POWERBROADCAST:
                        {
                            // wParam carries the power event type. Only PBT_POWERSETTINGCHANGE
                            // (0x8013) leads to reading lParam as a POWERBROADCAST_SETTING.
                            if (m.WParam.ToInt32() == PBT_POWERSETTINGCHANGE)
                            {
                                /*
                                 * Initiated by Clicking the BatteryLife Slider on Windows 10
                                 * , //160:Best Power Efficiency, 165:Balanced, 
                                 * , //170: Best Preferrement
                                 */
                                POWERBROADCAST_SETTING ps = default(POWERBROADCAST_SETTING);
                                try
                                {
                                    ps = Marshal.PtrToStructure<POWERBROADCAST_SETTING>(m.LParam);
                                    // Continues only when the setting data is exactly one GUID of
                                    // 16 bytes. It then asks the system for the active power
                                    // scheme GUID and turns it into a string.
                                    if ((long)ps.DataLength == Marshal.SizeOf(typeof(System.Guid)))
                                    {
                                        string ActiveScheme = string.Empty;
                                        IntPtr pActiveSchemeGuid = IntPtr.Zero;
                                        NativeMethods.PowerGetActiveScheme(IntPtr.Zero, out pActiveSchemeGuid);
                                        ActiveScheme = Marshal.PtrToStructure<Guid>(pActiveSchemeGuid).ToString();
                                        Marshal.FreeHGlobal(pActiveSchemeGuid);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. WM_POWERBROADCAST. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                                }

                            }
                        }
                        break;
                    case WM_DEVICECHANGE:
                        {
                            const int WPARAM_DEVICEARRIVAL = DBT_DEVICEARRIVAL;
                            const int WPARAM_DEVICEREMOVECOMPLETE = DBT_DEVICEREMOVECOMPLETE;
                            // Only arrival (0x8000) and removal complete (0x8004) are acted on;
                            // query, pending and type-specific events fall through.
                            if (m.WParam.ToInt32() == WPARAM_DEVICEARRIVAL || m.WParam.ToInt32() == WPARAM_DEVICEREMOVECOMPLETE)
                            {
                                // The device type is read at offset 4 before a struct layout is
                                // chosen, because the full shape of lParam depends on that type.
                                int devType = Marshal.ReadInt32(m.LParam, 4);
                                
                                if (devType == DBT_DEVTYP_DEVICEINTERFACE)
                                {
                                    DEV_BROADCAST_DEVICEINTERFACE devBroadcast = Marshal.PtrToStructure<DEV_BROADCAST_DEVICEINTERFACE>(m.LParam);
                                    // The constructor registered both of these interface classes.
                                    // A match notifies DisplayHotplug, while the log line below is
                                    // written for every device-interface event.
                                    if (devBroadcast.dbcc_classguid == NativeConstants.GUID_DEVINTERFACE_MONITOR || devBroadcast.dbcc_classguid == NativeConstants.GUID_DEVINTERFACE_DISPLAY_ADAPTER)
                                    {
                                        DisplayHotplug.NotifyHotplugEvent();    
                                    }

                                    LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. Monitor Hotplug Event", LogLevel.Verbose);
                                }

                                // Volume arrivals and removals (type 2) refresh platform
                                // information instead.
                                if (devType == DBT_DEVTYP_VOLUME)
                                {
                                    PlatformInformation.UpdateSystemChange();
                                    
                                }
                            }
                        }
                        break;
                    // KEYMOD_HOTKEY is the system hot key message. wParam holds the id of the
                    // pressed hot key, and ProcessHotKey receives only that id.
                    case KEYMOD_HOTKEY:
                        {
                            var modifierKey = (Keys)(((int)m.LParam >> 16) & 0xFFFF);
                            var key = (int)m.LParam & 0xFFFF;
                            var hotkeyId = m.WParam.ToInt32();
                            _hotKey.ProcessHotKey(hotkeyId);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. WndProc. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }
        }
        #endregion

        #region Private Functions
        private void SystemTrayForm_Load(object sender, EventArgs e)
        {
            
        }
        #endregion

        /// <summary>
        /// Builds a device-interface filter for one class GUID and copies it into an unmanaged
        /// buffer of dbcc_size bytes. It then registers this window for broadcasts of that class.
        /// The buffer is freed in finally whether registration returns or throws.
        /// </summary>
        private IntPtr RegisterHotPlugNotification(IntPtr formHandle, Guid deviceInterface)
        {
            IntPtr devNotificationHandle = IntPtr.Zero;
            DEV_BROADCAST_DEVICEINTERFACE notificationFilter = default(DEV_BROADCAST_DEVICEINTERFACE);
            notificationFilter.dbcc_size = Marshal.SizeOf(notificationFilter);
            notificationFilter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            notificationFilter.dbcc_classguid = deviceInterface;

            IntPtr devNotificationBuf = Marshal.AllocHGlobal(notificationFilter.dbcc_size);
            try
            {
                Marshal.StructureToPtr(notificationFilter, devNotificationBuf, false);
                // notification will be send to all application. Also, can be changed to DEV_BROADCAST_DEVICEINTERFACE on target app
                devNotificationHandle = NativeMethodManager.RegisterDeviceNotification(formHandle, devNotificationBuf, DEVICE_NOTIFY_WINDOW_HANDLE);
            }
            finally
            {
                Marshal.FreeHGlobal(devNotificationBuf);
            }

            return devNotificationHandle;
        }

        /// <summary>
        /// The fields must be filled before the message is sent, because WndProc reads them while
        /// handling it. An exception before the send is logged and marked in result, and no message
        /// goes out.
        /// </summary>
        private void SetHotKeyAsync(HotKeyPayload payload, HotKeyResult result, bool bDefaultKeys = false)
        {
            try
            {
                _hotKeyActionID   = payload.HotKeyAction;
                if (bDefaultKeys)
                { 
                    // The default bindings use Ctrl+Alt, as at the first start.
                    _hotKeyDownEnum   = HotKeyDownEnum.KeyDownCtrlAlt;
                    // For Back this gives 117, so the restored binding is Ctrl+Alt+F6.
                    _hotKeyDownIntVal = GetDefaultKeys(_hotKeyActionID);
                }
                else
                {
                    _hotKeyDownEnum   = payload.HotKeyEnum;
                    _hotKeyDownIntVal = payload.HotKeyIntValue;
                }
                // Start Handling in Message Loop
                NativeMethodManager.SendMessage(Handle, WM_HOTKEY_CUSTOM_MESSAGE, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SystrayAppContext. SetHotKey. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                result.Error = "Exception:" + ex.Message + ex.InnerException;
                result.Success = false;
            }
        }

        #region default hardcoded hotkey controls
        /// <summary>
        /// Returns a Keys value for each action; an action not listed falls back to 112, the same
        /// key as Launch.
        /// </summary>
        private int GetDefaultKeys(HotKeyActionID actionID)
        {
            switch (actionID)
            {
                case HotKeyActionID.Launch:
                    return 112; // F1
                case HotKeyActionID.Up:
                    return 38;  // Up arr
                case HotKeyActionID.Right:
                    return 39;  // right arr
                case HotKeyActionID.Down:
                    return 40;  // down arr
                case HotKeyActionID.Left:
                    return 37;  // left arr
                case HotKeyActionID.Select:
                    return 116; // F5
                case HotKeyActionID.Back:
                    return 117; // F6
            }
            return 112;
        }
        #endregion

        /// <summary>
        /// The window is hidden before the designer container and the base form are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Hide();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SystemTrayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 120);
            this.Name = "SystemTrayForm";
            this.Text = "Intel® Graphics Command Center";
            this.Load += new System.EventHandler(this.SystemTrayForm_Load);
            this.ResumeLayout(false);
        }
        private IContainer components;
        #endregion
    }
}
