/*
 * Runs a Windows Forms tray companion for a packaged app and exchanges messages with that app over
 * an AppService connection. Instance builds the single context and its data access object, and
 * CreateTrayIcon then creates the config window and a tray icon whose visibility comes from a
 * stored preference. Outgoing messages (data, notifications, quit) go through SendToUWP, which
 * opens the connection on first use. Incoming requests arrive at Connection_RequestReceived, which
 * dispatches on a parsed BridgeCommand and replies with a Status plus an optional JSON response.
 * The static bUISuspended flag is shared by both directions and gates some outgoing sends.
 */
using Windows.ApplicationModel;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;
using Windows.Storage;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using MIVOVEX.DataAccessLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MIVOVEX.ML.BackgroundSysTray.HotKey;
using MIVOVEX.ML.BackgroundSysTray.RequestHandlers;
using MIVOVEX.ML.BackgroundSysTray.Properties;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public partial class SystrayAppContext : ApplicationContext
    {
        #region  Public Methods
        private static SystrayAppContext _instance;
        private static object _sync = new object();
        /// <summary>
        /// Static and shared by all paths. Incoming UI_SUSPENDED sets it and UI_RESUMED clears it,
        /// every other request clears it, and SendDataToMIVOVEXApp overwrites it from local
        /// settings.
        /// </summary>
        private static bool bUISuspended = false;
        /// <summary>
        /// Static, but assigned only in the private constructor, so Database returns null until
        /// Instance has been read once.
        /// </summary>
        private static IDataAccess _db;
        private AppServiceConnection _connection;
        private NotifyIcon _notifyIcon;
        private SystemTrayForm _configWindow;
        /// <summary>
        /// Local folder path, set by CreateTrayIcon; SetupTrayIcon builds the preferences database
        /// path from it.
        /// </summary>
        private string _appDataPath;
        private MenuItem _openMenuItem;
        private MenuItem _exitMenuItem;
        private SystrayAppContext()
        {
            _db = new DataAccess();
        }

        public static IDataAccess Database
        {
            get
            {
                return _db;
            }
        }
        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the second test inside the lock keeps two racing threads from both constructing it.
        /// </summary>
        public static SystrayAppContext Instance    //Singleton pattern
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sync)
                    {
                        if (_instance == null)
                        {
                            _instance = new SystrayAppContext();
                        }
                    }
                }
                return _instance;
            }
        }
        internal SystemTrayForm ConfigWindow => _configWindow;

        public async Task UpdateLocalization()
        {
            LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(SystrayAppContext)}: intializing localization.", LogLevel.Trace);

            // Goes through SendDataToMIVOVEXApp, so nothing is sent while the app is recorded as
            // suspended. ConfigureAwait(false) lets any continuation run off the UI thread.
            await SendDataToMIVOVEXApp("UpdateLocalization", null).ConfigureAwait(false);
        }
        public void CreateTrayIcon()
        {
            try
            {
                _appDataPath = ApplicationData.Current.LocalFolder.Path;
                // The window and _appDataPath must exist before SetupTrayIcon runs, and request
                // handlers that touch _configWindow depend on this call having happened.
                _configWindow = new SystemTrayForm(_appDataPath);
                // The returned task is not awaited, so this method returns before the preference
                // lookup finishes. Errors from that lookup are logged inside SetupTrayIcon, not in
                // the catch below.
                SetupTrayIcon();                
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(CreateTrayIcon)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        public async Task OpenMIVOVEXApp()
        {
            try
            {
                IEnumerable<AppListEntry> entries = await Package.Current.GetAppListEntriesAsync();
                // Launches the first entry of the current package. If the list is empty, First
                // throws and the catch below logs it.
                await entries.First().LaunchAsync();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(OpenMIVOVEXApp)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        #endregion
        #region Event Handling methods

        /// <summary>
        /// This is an async void event handler. OpenMIVOVEXApp catches and logs its own exceptions, so
        /// nothing escapes to the message loop.
        /// </summary>
        public async void OpenApp(object sender, EventArgs e)
        {
            await OpenMIVOVEXApp();
        }
        public async Task SendDataToMIVOVEXApp(string action, object data = null)
        {
            try
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(SendDataToMIVOVEXApp)}: Hotplug Action:{action}. Data: {data?.ToString()}");

                ApplicationDataContainer localSettings = ApplicationData.Current.LocalSettings;
                // A message is sent only when the key exists, its value is non-null, it parses as
                // a bool, and that bool is false. For example, "False" sends {IGEData: action,
                // Result: data} and "True" sends nothing but logs. A missing key sends nothing and
                // leaves bUISuspended as it was.
                if (localSettings.Values.TryGetValue("AppSuspendedKey", out object value))
                {
                    if (value != null)
                    {
                        value = value.ToString();
                        // TryParse writes the static flag directly. An unparsable value such as
                        // "yes" sets it to false without sending or logging.
                        if (Boolean.TryParse(value.ToString(), out bUISuspended))
                        {
                            if (!bUISuspended)      //app is not suspended
                            {
                                var valueSet = new ValueSet
                                {
                                    { "IGEData", action},
                                    { "Result", data }
                                };
                                await SendToUWP(valueSet);
                            }
                        }
                    }
                }
                // This can also report a value left over from an earlier call or an incoming
                // UI_SUSPENDED request when the settings key is absent.
                if (bUISuspended)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(SendDataToMIVOVEXApp)}: UI App is suspended. Hotplug Action:{ action} not required.");
                }

            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(SendDataToMIVOVEXApp)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        public async Task PopupMIVOVEXNotification(string message, bool bOverride = false)
        {
            try
            {
                // The IGENotification key says whether the message is a normal popup ("OK") or an
                // "Override" one. Unlike SendDataToMIVOVEXApp, this path does not check the
                // suspended flag.
                var valueSet = new ValueSet();
                if (!bOverride)
                {
                    valueSet.Add("IGENotification", "OK");
                }
                else
                {
                    valueSet.Add("IGENotification", "Override");
                }
                valueSet.Add("Result", message);
                await SendToUWP(valueSet);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(PopupMIVOVEXNotification)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        public async Task<bool> InitializeAppServiceConnection()
        {
            try
            {
                // An existing connection is reused as-is. It is cleared only by a failed open,
                // Connection_ServiceClosed, TerminateApp or Dispose.
                if (_connection == null)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(InitializeAppServiceConnection)}: ConnectionStatus - is null");
                    _connection = new AppServiceConnection();
                    _connection.PackageFamilyName = Package.Current.Id.FamilyName;
                    // The package family name plus this service name identify the endpoint in the
                    // packaged app that OpenAsync connects to.
                    _connection.AppServiceName = "SystemTraybackgroundmanager";
                    // Handlers are attached before OpenAsync so no close or request event can be
                    // missed once the connection is live.
                    _connection.ServiceClosed += Connection_ServiceClosed;
                    _connection.RequestReceived += Connection_RequestReceived;

                    AppServiceConnectionStatus status = await _connection.OpenAsync();
                    if (status != AppServiceConnectionStatus.Success)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(InitializeAppServiceConnection)}: ConnectionStatus {status.ToString()}", LogLevel.Error);
                        // A connection that failed to open is dropped, so the next send or a
                        // second launch tries again.
                        _connection = null;
                        // This is the only path that returns false; SendToUWP then skips sending.
                        return await Task.FromResult(default(bool));
                    }
                }
                else
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(InitializeAppServiceConnection)}: ConnectionStatus - not null");
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(InitializeAppServiceConnection)}: {e.Message}{e.InnerException?.ToString()}", LogLevel.Error);
            }
            return await Task.FromResult(true);
        }
        #endregion
        #region Private methods
        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases everything the tray context owns: menu items, config window, tray icon
                // and connection. Clearing _connection also lets a later send reopen it.
                _exitMenuItem?.Dispose();
                _openMenuItem?.Dispose();
                _configWindow?.Dispose();
                _notifyIcon?.Dispose();
                _connection?.Dispose();
                _connection = null;
            }
        }
        #endregion
        private async Task SetupTrayIcon(bool bShowIcon = false)
        {
            try
            {
                // Any previous icon and menu items are disposed first, so calling this again
                // replaces them instead of leaving a second icon in the tray.
                _notifyIcon?.Dispose();
                _notifyIcon = null;
                _openMenuItem?.Dispose();
                _openMenuItem = null;
                _exitMenuItem?.Dispose();
                _exitMenuItem = null;
                _openMenuItem = new MenuItem("Open App", OpenApp);
                _exitMenuItem = new MenuItem("Exit", Exit);
                _openMenuItem.DefaultItem = true;

                _notifyIcon = new NotifyIcon()
                {
                    BalloonTipText = "Intel® Graphics Command Center",
                    Text = "Intel® Graphics Command Center"
                };
                // Double-clicking the icon and choosing the default "Open App" item both lead to
                // OpenApp.
                _notifyIcon.DoubleClick += OpenApp;
                _notifyIcon.Icon = Resources._64x64_systray;
                _notifyIcon.ContextMenu = new ContextMenu(new MenuItem[] { _openMenuItem, _exitMenuItem });
                var dbFilePath = _appDataPath + @"\MIVOVEXApp.db";
                // The icon starts visible only if a stored row has Id > 0 and its Value parses as
                // a bool. For example, Id 3 with "True" shows it, "1" fails parsing and hides it,
                // and a missing row hides it.
                var _trayIcon = await SystrayAppContext.Database.GetPreferencesSettingAsync("EnableTrayIcon", dbFilePath);
                bool showTrayIcon = false;
                if (_trayIcon != null && _trayIcon.Id > 0)
                {
                    if (!Boolean.TryParse(_trayIcon.Value, out showTrayIcon))
                    {
                        showTrayIcon = false;
                    }
                }
                else
                {
                    showTrayIcon = false;
                }
                _notifyIcon.Visible = showTrayIcon;
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(SetupTrayIcon)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        /// <summary>
        /// Nothing happens until SetupTrayIcon has created the icon. It runs synchronously even
        /// though it is declared async.
        /// </summary>
        private async Task ToggleTrayIcon(bool bShowIcon = false)
        {
            if (_notifyIcon != null)
            {
                _notifyIcon.Visible = bShowIcon;
            }
        }
        #region Event Handlers

        /// <summary>
        /// Sends a fixed text as an "OK" notification through PopupMIVOVEXNotification.
        /// </summary>
        private async void SendToUWP(object sender, EventArgs e)     //Handler (not currently used)
        {
            await PopupMIVOVEXNotification("Message from Systray Extension");
        }
        private void OpenLegacy(object sender, EventArgs e)
        {           
            // Requires CreateTrayIcon to have run first, since _configWindow is only created
            // there.
            _configWindow.Show();
        }
        private async void Exit(object sender, EventArgs e)         //Handler
        {
            await TerminateApp();
            await Task.CompletedTask;
        }
        private async Task TerminateApp()
        {
            try
            {
                // The quit message is skipped when the packaged app is recorded as suspended.
                if (!bUISuspended)      //app is not suspended
                {
                    var valueSet = new ValueSet
                    {
                        { "IGEQuit", string.Empty}
                    };
                    // The send is started without being awaited, so the connection below may be
                    // disposed before it completes.
                    SendToUWP(valueSet);
                }
                _connection?.Dispose();
                _connection = null;
                // Processes pending window messages before Application.Exit ends the message loop
                // that keeps this context alive.
                Application.DoEvents();
                Application.Exit();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(TerminateApp)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }

        /// <summary>
        /// The app closed the service: the connection is dropped, so the next send or a second
        /// launch opens a new one.
        /// </summary>
        private void Connection_ServiceClosed(AppServiceConnection sender, AppServiceClosedEventArgs args)
        {
            LoggingServices.Instance.WriteLine<SystrayAppContext>($"{nameof(Connection_ServiceClosed)}: {args.Status}");
            // Only clears the field when the closing connection is the current one, so a close
            // event from an older connection does not drop a newer one.
            if (_connection == sender)
            {
                _connection = null;
            }
            sender.Dispose();
        }

        private async void Connection_RequestReceived(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            // Any request counts as the UI being active. Only UI_SUSPENDED, handled below, sets
            // the flag back to true.
            bUISuspended = false;
            try
            {
                string inputValue = string.Empty;
                args.Request.Message.TryGetValue("request", out object value);
                // A missing or non-string "request" value becomes null. Enum.TryParse then fails
                // and the reply carries Status "Failed".
                inputValue = value as string;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"request Value: {inputValue}");
                BridgeCommand command = BridgeCommand.None;
                object responseValue = null;
                
                var valueSet = new ValueSet();
                try
                {
                    if (Enum.TryParse(inputValue, out command))
                    {
                        // Status is set to "OK" before dispatching. The catch below replaces it
                        // with "Failed" through the indexer if a handler throws.
                        valueSet.Add("Status", "OK");
                        var requestHandler = new RequestHandler();
                        
                        switch (command)
                        {
                            case BridgeCommand.UI_SUSPENDED:
                                bUISuspended = true;
                                responseValue = new AppStatus(true);
                                LoggingServices.Instance.WriteLine<SystrayAppContext>("UI_SUSPENDED ", LogLevel.Info);
                                break;
                            case BridgeCommand.UI_RESUMED:
                                bUISuspended = false;
                                responseValue = new AppStatus(true);
                                LoggingServices.Instance.WriteLine<SystrayAppContext>("UI_RESUMED ", LogLevel.Info);
                                break;
                            case BridgeCommand.InitializeLocalization:
                                // Needs the tray icon and menu items from CreateTrayIcon;
                                // otherwise SetTrayIconLocalization throws and the reply is marked
                                // Failed.
                                var localizationPayload = requestHandler.GetRequestPayload<LocalizationPayload>(args.Request.Message);
                                responseValue = SetTrayIconLocalization(localizationPayload);
                                break;
                            #region HotKey Management
                            case BridgeCommand.SetHotKey:
                                var hotkeyParameters = requestHandler.GetRequestPayload<HotKeyPayload>(args.Request.Message);
                                responseValue = await _configWindow.SetHotKey(hotkeyParameters);
                                break;
                            case BridgeCommand.GetHotKeys:
                                var hotkeyCollection = _configWindow.HotKeyManager;
                                var collectionPayload = await hotkeyCollection.GetHotKeyCollection();
                                responseValue = collectionPayload;
                                break;
                            case BridgeCommand.ToggleHotKeys:
                                var hotKeyTogglePayload = requestHandler.GetRequestPayload<HotKeyTogglePayload>(args.Request.Message);
                                responseValue = await _configWindow.ToggleHotKey(hotKeyTogglePayload);
                                break;
                            case BridgeCommand.RestoreDefaultHotKeys:
                                responseValue = await _configWindow.RestoreHotKeysToDefault();
                                break;
                            #endregion
                            case BridgeCommand.TerminateApp:
                                // Shuts down the message loop before the response to this request
                                // is sent below.
                                await TerminateApp();
                                break;
                            case BridgeCommand.TrayIcon:
                                var systrayIconRequest = requestHandler.GetRequestPayload<TrayIconPayload>(args.Request.Message);
                                await ToggleTrayIcon(systrayIconRequest.Value);
                                responseValue = new TrayIconReturnPayload(true);
                                break;
                                #region RequestHandler
                            default:
                                // Commands without their own case, including the display and game
                                // commands named in the helpers below, are answered by a fresh
                                // RequestHandler.
                                responseValue = await new RequestHandler().GetResponse(command, args.Request.Message);
                                break;
                                #endregion
                        }
                    }
                    else
                    {
                        valueSet.Add("Status", "Failed");
                    }
                }
                catch (Exception e)
                {
                    valueSet.Add("response", e.Message);
                    valueSet.Add("exception", e);
                    valueSet["Status"] = "Failed";
                }
                // Commands that set no response value, such as TerminateApp, reply with Status
                // only.
                if (responseValue != null)
                {
                    AddSerializedResponse(valueSet, responseValue, command);
                }
                // The response is started but not awaited; the empty Completed handler ignores its
                // result.
                var sendOperation = args.Request.SendResponseAsync(valueSet);
                sendOperation.Completed += (operation, status) => { };
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(Connection_RequestReceived)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        private LocalizationResult SetTrayIconLocalization(LocalizationPayload payload)
        {
            
            LocalizationResult result = new LocalizationResult();
            _notifyIcon.BalloonTipText = payload.LocalizedAppName;
            _notifyIcon.Text = payload.LocalizedAppName;
            // Right-to-left layout is only switched on here. A later payload with RightToLeft
            // false leaves the earlier setting in place.
            if (payload.RightToLeft)
            {
                _configWindow.RightToLeftLayout = true;
                _notifyIcon.ContextMenu.RightToLeft = RightToLeft.Yes;               
            }
            _openMenuItem.Text = payload.MenuItemOpenApp;
            _exitMenuItem.Text = payload.MenuItemExit;
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Returns true only for the resolution, refresh-rate, rotation and scaling commands.
        /// </summary>
        private bool DisplayModeChange(BridgeCommand command)
        {
            switch (command)
            {
                case BridgeCommand.SetResolution:
                case BridgeCommand.SetRefreshRate:
                case BridgeCommand.SetRotation:
                case BridgeCommand.SetScaling:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false for the game and icon list commands, so AddSerializedResponse skips
        /// writing their serialized responses to the log.
        /// </summary>
        private bool LogMessage(BridgeCommand command)
        {
            switch (command)
            {
                case BridgeCommand.GetGames:
                case BridgeCommand.GetGameIcons:
                case BridgeCommand.GetAppIcons:
                    return false;
                default:
                    return true;
            }
        }

        private void AddSerializedResponse(ValueSet valueSet, object value, BridgeCommand command)
        {
            try
            {
                // Replies carry "format" = "json" and the serialized value under "response". On
                // the logged path the value is serialized a second time for the log line.
                valueSet.Add("format", "json");
                valueSet.Add("response", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                if (LogMessage(command))
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("serializing response." + Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
            }
            catch (Exception e)
            {
                // Serialization failures land here before "response" was added, so the error text
                // takes its place and Status becomes "Failed".
                valueSet.Add("response", e.Message);
                valueSet.Add("exception", e);
                valueSet["Status"] = "Failed";
            }
        }
        #endregion

        private async Task SendToUWP(ValueSet message)
        {
            try
            {
                // Opens the connection on first use. Errors while opening or sending are only
                // logged here, so callers cannot tell whether the message was delivered.
                if (await InitializeAppServiceConnection())
                {
                    await _connection?.SendMessageAsync(message);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(
                    $"{nameof(SendToUWP)}: {e.Message}{e.InnerException?.ToString()}",
                    LogLevel.Error);
            }
        }
        #endregion
    }
}
