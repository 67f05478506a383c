/*
 * Keeps the tray's view of the displays. ReadDisplaysAsync asks the tray for them and rebuilds
 * three maps keyed by device id: the payloads, a general container per display, and a colour
 * container per display filled from the database. It replaces all three maps at the end.
 * RefreshAsync also fetches the EDID information behind the capability and information rows.
 * Applying a setting maps each setting type to one tray request; that request and each display
 * action go through Done, which counts a reply as done only when its Result is 0. A display
 * hotplug rereads everything and then notifies the screens with messenger messages on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Video;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Display;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using Windows.ApplicationModel.AppService;
using Windows.Storage;
using static ML.CommonLibrary.Model.Bridge.Display.DisplayEDIDPayload;

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// The displays as the tray reports them (Display_Info, and Display_GeneralInfo for their EDID
    /// information), each with its general and colour settings; every change and action goes to the
    /// tray's display request for it, and the displays are read again after it. A display change
    /// the tray pushes (UpdateDisplay) reads them again and refreshes the display screen.
    /// </summary>
    public class DisplayService : IDisplayService, IProcessDisplay
    {
        /// <summary>
        /// Payloads by device id; ReadDisplaysAsync replaces this map and the next two with new
        /// dictionaries instead of changing them in place.
        /// </summary>
        private Dictionary<int, DisplayPayload> _displays = new Dictionary<int, DisplayPayload>();
        private Dictionary<int, DisplayGeneralSettings> _general = new Dictionary<int, DisplayGeneralSettings>();
        /// <summary>
        /// Keyed by the device id as an invariant-culture string; GetColorSettingsAsync and
        /// RestoreToDefaultColorSettingAsync look up with that string.
        /// </summary>
        private Dictionary<string, DisplayColorSettings> _colors = new Dictionary<string, DisplayColorSettings>();
        /// <summary>
        /// EDID information by display id, replaced only when a Display_GeneralInfo call succeeds
        /// with data.
        /// </summary>
        private Dictionary<int, GeneralInformation> _information = new Dictionary<int, GeneralInformation>();
        private bool _initialized;
        /// <summary>
        /// While true, ProcessDisplayHotplug drops the hotplug.
        /// </summary>
        private bool _ignoreHotplug;
        private bool _previousIgnoreHotplug;
        /// <summary>
        /// Only stored here; the capture screen reads it through GetShouldCaptureResfresh.
        /// </summary>
        private bool _captureRefresh;

        /// <summary>
        /// Resolved from the ServiceLocator on each use.
        /// </summary>
        private static ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess Store => ServiceLocator.GetService<IDatabaseService>().Database;

        public bool CollageEnabled => _displays.Values.Any(d => d.CollageMode?.Enabled == true);

        public bool IgnoreHotplug => _ignoreHotplug;

        public bool Initialized() => _initialized;

        public Task Initialize() => RefreshAsync();

        /// <summary>
        /// The displays are read first, and the EDID request, which forces a new enumeration, runs
        /// even when that read failed.
        /// </summary>
        public async Task RefreshAsync()
        {
            await ReadDisplaysAsync();
            var information = await DesktopBridgeUtil.Call<DisplayEDIDPayloadCollection>(BridgeCommand.Display_GeneralInfo, new DisplayEDIDRequestPayload { ForceEnumeration = true });
            if (information.IsSuccess && information.Payload.DisplayInformation != null)
            {
                // Duplicate display ids keep their first entry, as in ReadDisplaysAsync.
                _information = information.Payload.DisplayInformation.GroupBy(i => i.DisplayId).ToDictionary(g => g.Key, g => g.First());
            }
        }

        public async Task<IEnumerable<DisplayInformation>> GetDisplaysAsync()
        {
            // Rereads the displays; null, not an empty list, tells the caller that the tray call
            // failed.
            if (!await ReadDisplaysAsync())
            {
                return null;
            }
            // Each entry gets 0 as its second argument and the device id as an invariant-culture
            // string.
            return _displays.Values.Select(d => new DisplayInformation(d.DeviceId, 0, d.MonitorName, d.DeviceId.ToString(CultureInfo.InvariantCulture),
                d.OSDeviceName, d.OpMode, d.CollageMode?.Enabled == true, d.CollageMode?.Available == true, d.IntelAdapter)).ToList();
        }

        /// <summary>
        /// The ids of the general containers from the last successful read, copied into a list.
        /// </summary>
        public Task<IEnumerable<int>> GetAvailableSettingsAsync() => Task.FromResult<IEnumerable<int>>(_general.Keys.ToList());

        public Task<ISettingContainer> GetSettingsAsync(int settingContainerIdentifier)
        {
            // An unknown id leaves settings null, so the task carries null.
            _general.TryGetValue(settingContainerIdentifier, out var settings);
            return Task.FromResult<ISettingContainer>(settings);
        }

        public Task<Dictionary<int, IDisplayGeneralSettings>> GetAllDisplaySettings() =>
            Task.FromResult(_general.ToDictionary(g => g.Key, g => (IDisplayGeneralSettings)g.Value));

        public Task<ISettingContainer> GetColorSettingsAsync(string monitorName)
        {
            _colors.TryGetValue(monitorName, out var settings);
            return Task.FromResult<ISettingContainer>(settings);
        }

        /// <summary>
        /// Sends each changed setting (the whole container when none is named) to the tray; where
        /// the tray refuses one, the container takes the display's values again.
        /// </summary>
        public async Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null)
        {
            // No targets, or an empty target list, means every supported property of the
            // container; named targets are sent whether supported or not.
            var settings = targetSettings == null || !targetSettings.Any() ? container.Properties.Where(p => p.IsSupported) : targetSettings;
            // Several colour types build the same request: every brightness and contrast type
            // builds Display_ColorBrightness, and hue and saturation build one shared request.
            // Grouping by command then sends each command once. For example, changing red
            // brightness, green brightness and hue gives two requests.
            if (container is DisplayColorSettings color)
            {
                var colorDone = true;
                foreach (var request in settings.Select(s => ColorRequest(color, s.Type)).Where(r => r.Item2 != null).GroupBy(r => r.Item1).Select(g => g.First()))
                {
                    // &= keeps going after a refusal, so every request is still sent and one
                    // refusal makes the result false.
                    colorDone &= await Done(request.Item1, request.Item2);
                }
                // The row is saved whatever the tray answered, through two store calls that each
                // get a new row; colour values are never read back from the tray.
                await Store.SaveDisplayColorSettingsAsync(color.ToRow());
                await Store.SaveDisplayColorAccuracySettingsAsync(color.ToRow());
                return colorDone;
            }
            // Any container that is not a colour container must be a DisplayGeneralSettings, or
            // this cast throws InvalidCastException.
            var general = (DisplayGeneralSettings)container;
            var done = true;
            foreach (var setting in settings)
            {
                // Unlike colour, each general setting is sent on its own in the order given; a
                // type with no request has a null payload and is skipped.
                var (command, payload) = GeneralRequest(general, setting.Type);
                if (payload != null)
                {
                    done &= await Done(command, payload);
                }
            }
            if (!done)
            {
                // On any refusal, every property goes back to the payload the container last read,
                // including properties whose own request succeeded.
                general.Read(general.Payload);
            }
            return done;
        }

        /// <summary>
        /// Sends all new positions in one request; Done's result is not returned and the displays
        /// are not reread afterwards.
        /// </summary>
        public async Task ApplySettings(List<DisplaySetNewPosition> newPositionList) =>
            await Done(BridgeCommand.Display_Apply_New_Display_Positions, new DisplaySetNewPositionPayload { NewPositions = newPositionList });

        public async Task<bool> DetectDisplays()
        {
            var reply = await DesktopBridgeUtil.Call<DisplayResultPayload>(BridgeCommand.Display_Detect);
            // True only for a successful call whose payload reports Success; the displays are not
            // reread here.
            return reply.IsSuccess && reply.HasPayload && reply.Payload.Success;
        }

        /// <summary>The custom resolution dialog; its content adds the mode (AddCustomSettings).</summary>
        public Task ShowCustomDialog(ISettingContainer container) => ServiceLocator.GetService<IUIDialogService>().ShowCustomSettingDialog(container);

        /// <summary>
        /// This action and those below send one request each and return once it is answered; none
        /// of them rereads the displays.
        /// </summary>
        public async Task IdentifyDisplays(List<IdentifyDisplaysItem> identifyDisplayItems) =>
            await Done(BridgeCommand.Identify_Monitors, new IdentifyDisplaysPayload { IdentifyPayloadItems = identifyDisplayItems });

        public async Task MakePrimaryDisplay(string displayName) =>
            await Done(BridgeCommand.Display_Make_Primary, new GenericDeviceNamePayload { DeviceName = displayName });

        public async Task MirrorPrimaryDisplay(string source, string destination) =>
            await Done(BridgeCommand.Display_Mirror_Primary, new CloneMonitorDeviceNamePayload { DeviceName = source, Destination = destination });

        public async Task CollageDisplayHorizontal(string source, string destination) =>
            await Done(BridgeCommand.Display_CollageModeYangra, new CollageMonitorDeviceNamePayload());

        public async Task CollageDisplayVertical(string source, string destination) =>
            await Done(BridgeCommand.Display_CollageModeYangra, new CollageMonitorDeviceNamePayload());

        public async Task UnCollageAllDisplays() =>
            await Done(BridgeCommand.Display_CollageMode, new CollageModePayload(false));

        public async Task ExtendDisplays(string source, string destination) =>
            await Done(BridgeCommand.Display_Extend_Primary, new ExtendMonitorDeviceNamePayload { Destination = destination });

        public async Task DoNotShowMonitor(string displayName) =>
            await Done(BridgeCommand.Display_Toggle_Active_InActive, new GenericDeviceNamePayload { DeviceName = displayName });

        /// <summary>
        /// A custom resolution: a BasicCustomDisplayPayload (width, height, refresh rate) or an
        /// AdvancedCustomDisplayPayload (timings), for the display named.
        /// </summary>
        public async Task AddCustomSettings(string displayName, object newSetting)
        {
            // The advanced payload is checked first. The device name is written into the caller's
            // object before it is sent. Any other object type sends nothing, but the displays are
            // still reread.
            if (newSetting is AdvancedCustomDisplayPayload advanced)
            {
                advanced.DeviceName = displayName;
                await Done(BridgeCommand.Create_Custom_Settings, advanced);
            }
            else if (newSetting is BasicCustomDisplayPayload basic)
            {
                basic.DeviceName = displayName;
                await Done(BridgeCommand.Add_Custom_Settings, basic);
            }
            // Rereads whatever the tray answered, so the containers list the modes the tray now
            // reports.
            await ReadDisplaysAsync();
        }

        public async Task RemoveCustomSetting(string osName, int width, int height)
        {
            await Done(BridgeCommand.Delete_Custom_Settings, new DeleteCustomResolutionPayLoad { DeviceName = osName, Width = width, Height = height });
            await ReadDisplaysAsync();
        }

        /// <summary>
        /// The swatch the colour page shows first: colour and grey bars, drawn once into the app's
        /// local folder.
        /// </summary>
        public async Task<string> GetDefaultSwatchImage()
        {
            // Drawn only when the file is missing; an existing file is reused as it is.
            var path = Path.Combine(ApplicationData.Current.LocalFolder.Path, "Swatch", "DefaultSwatch.png");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Eight bars, each 80 pixels wide, fill the top 240 rows of the 640 by 360 image.
                var bars = new[] { Color.White, Color.Yellow, Color.Cyan, Color.Lime, Color.Magenta, Color.Red, Color.Blue, Color.Black };
                using (var image = new Bitmap(640, 360))
                using (var graphics = Graphics.FromImage(image))
                {
                    for (var i = 0; i < bars.Length; i++)
                    {
                        using (var brush = new SolidBrush(bars[i]))
                            graphics.FillRectangle(brush, i * 80, 0, 80, 240);
                    }
                    // The bottom 120 rows form a grey ramp: column x gets level x*255/639, from 0
                    // at x=0 to 255 at x=639; for example, x=320 gives 127.
                    for (var x = 0; x < 640; x++)
                    {
                        using (var pen = new Pen(Color.FromArgb(x * 255 / 639, x * 255 / 639, x * 255 / 639)))
                            graphics.DrawLine(pen, x, 240, x, 359);
                    }
                    image.Save(path, ImageFormat.Png);
                }
            }
            // The drawing runs synchronously; the path is only wrapped in a completed task.
            return await Task.FromResult(path);
        }

        public Task<string> GetCustomSwatchImagePreview() => throw new NotSupportedException();

        /// <summary>Colour settings back to the driver's defaults, applied and stored.</summary>
        public async Task RestoreToDefaultColorSettingAsync(string currentDisplay)
        {
            // An unknown key does nothing.
            if (_colors.TryGetValue(currentDisplay, out var color))
            {
                // Read(null) resets the values to their defaults, both toggles to off and the id
                // to 0; Read leaves YCbCr alone, so it is set to false separately.
                color.Read(null);
                color.YCbCr = false;
                // Applying with no targets sends every supported colour request and saves the
                // default row.
                await ApplySettingsAsync(color);
            }
        }

        public void SetCaptureRefresh(bool v) => _captureRefresh = v;

        public bool GetShouldCaptureResfresh() => _captureRefresh;

        public void ResetIgnoreHotplug() => _ignoreHotplug = _previousIgnoreHotplug;

        /// <summary>The display's capabilities: the UHD classes its modes reach, HDCP.</summary>
        public Task<List<CapabilityItemViewModel>> GetDisplayCapabilityAsync(int displayId)
        {
            var items = new List<CapabilityItemViewModel>();
            if (_displays.TryGetValue(displayId, out var display))
            {
                // The widest mode width, or the current mode's width when the display has no
                // modes, or 0 when it has neither. For example, a widest width of 5120 lists 4K as
                // available and adds a 5K entry, but no 8K entry.
                var widest = (display.Modes ?? new List<DisplayModePayload>()).Select(m => m.Width).DefaultIfEmpty(display.CurrentDisplayMode?.Width ?? 0).Max();
                // The 4K entry is always listed, as available or not; the 5K and 8K entries appear
                // only when their width is reached.
                items.Add(Capability(TranslationId.Display_GeneralInfo_4K_Title, widest >= 3840 ? TranslationId.Display_GeneralInfo_4k_Desc : TranslationId.Display_GeneralInfo_4k_Desc_Unavailable, widest >= 3840));
                if (widest >= 5120)
                    items.Add(Capability(TranslationId.Display_GeneralInfo_5K_Title, TranslationId.Display_GeneralInfo_5k_Desc, true));
                if (widest >= 7680)
                    items.Add(Capability(TranslationId.Display_GeneralInfo_8K_Title, TranslationId.Display_GeneralInfo_8k_Desc, true));
                // HDCP counts as available when EDID information exists for the display and its
                // HDCP value is not the invalid constant.
                var hdcp = _information.TryGetValue(displayId, out var info) && info.HDCPEnabled != HDCPConstants.INVALIDHDCPVERSION;
                items.Add(Capability(TranslationId.Display_GeneralInfo_HDCP_Title, TranslationId.Display_GeneralInfo_HDCP_Desc, hdcp));
            }
            return Task.FromResult(items);
        }

        /// <summary>The display's EDID information, one row each.</summary>
        public Task<List<DisplayInfoItemViewModel>> GetDisplayInfoItemViewModelsAsync(int displayId)
        {
            var items = new List<DisplayInfoItemViewModel>();
            // Without EDID information for the display, the list stays empty.
            if (_information.TryGetValue(displayId, out var info))
            {
                string Text(TranslationId id) => TranslatedText.FromId(id).Text;
                string Supported(bool value) => Text(value ? TranslationId.Display_GeneralInfo_Supported_Title : TranslationId.Display_GeneralInfo_UnSupported_Title);
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_DisplayName_Title), info.DisplayName, DisplayInfoType.DisplayName));
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_DisplayType_Title),
                    Text(info.DisplayType == DisplayType.DisplayType_AnalogSync ? TranslationId.Display_GeneralInfo_DisplayType_Analog : TranslationId.Display_GeneralInfo_DisplayType_Digital), DisplayInfoType.DisplayType));
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_DDC2Protocol_Title), Supported(info.DDC2Protocol), DisplayInfoType.DDC2Protocol));
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_Gamma_Title), info.Gamma.ToString(CultureInfo.CurrentCulture), DisplayInfoType.Gamma));
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_ConnectorType_Title), info.ConnectorType.ToString(), DisplayInfoType.ConnectorType));
                string With(TranslationId id, object value) => new TranslatedText(id, value).Text;
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_MaximumImageSize_Title),
                    With(TranslationId.Display_GeneralInfo_MaximumImageSizeHorizontal_Title, info.HorizontalSize) + ", " +
                    With(TranslationId.Display_GeneralInfo_MaximumImageSizeVertical_Title, info.VerticalSize), DisplayInfoType.MaximumImageSize));
                // Only the supported DPMS modes are named; if none is supported, the row shows the
                // unsupported text.
                var power = new[] { (info.DPMSStandby_Supported, TranslationId.Display_GeneralInfo_StandbyMode_Title), (info.DPMSSuspend_Supported, TranslationId.Display_GeneralInfo_SuspendMode_Title),
                    (info.DPMSActiveOff_Supported, TranslationId.Display_GeneralInfo_ActiveOffMode_Title) }.Where(m => m.Item1).Select(m => Text(m.Item2)).ToList();
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_PowerManagement_Title), power.Count > 0 ? string.Join(", ", power) : Supported(false), DisplayInfoType.PowerManagement));
                // The serial number is trimmed; null stays null.
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_SerialNumber_Title), info.SerialNo?.Trim(), DisplayInfoType.SerialNo));
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_AdaptiveSync_Title), info.AdaptiveSyncInfo?.Supported == true
                    ? With(TranslationId.Display_GeneralInfo_AdaptiveSync_Min_Title, info.AdaptiveSyncInfo.MinRefreshRate) + ", " + With(TranslationId.Display_GeneralInfo_AdaptiveSync_Max_Title, info.AdaptiveSyncInfo.MaxRefreshRate)
                    : Supported(false), DisplayInfoType.AdaptiveSync));
                items.Add(new DisplayInfoItemViewModel(Text(TranslationId.Display_GeneralInfo_HDCP_Title), info.HDCPEnabled.ToString(), DisplayInfoType.HDCP));
                items.Add(new DisplayInfoItemViewModel("EDID", info.FullEDID, DisplayInfoType.RawEDID, false));
            }
            return Task.FromResult(items);
        }

        public async Task<Dictionary<int, List<DisplayInfoItemViewModel>>> GetAllDisplayGeneralInfoAsync()
        {
            var all = new Dictionary<int, List<DisplayInfoItemViewModel>>();
            // Builds one list per known display in turn; a display without EDID information gets
            // an empty list.
            foreach (var id in _displays.Keys)
            {
                all[id] = await GetDisplayInfoItemViewModelsAsync(id);
            }
            return all;
        }

        /// <summary>The EDID's modes, one line each ("1920 x 1080 60Hz").</summary>
        public Task<string> GetDisplayInfoSupportedModessAsync(int displayId)
        {
            // No information, or no supported modes, gives an empty string.
            var modes = _information.TryGetValue(displayId, out var info) && info.SupportedModes != null ? info.SupportedModes : new List<SupportedMode>();
            return Task.FromResult(string.Join(Environment.NewLine, modes.Select(m =>
                m.Width + " x " + m.Height + " " + m.RefreshRate + TranslatedText.FromId(TranslationId.Display_GeneralInfo_Hz).Text)));
        }

        /// <summary>
        /// The largest height across all primary displays' modes; 0 when there is no primary
        /// display or it has no modes.
        /// </summary>
        public int GetMaximumHeightForPrimaryMonitor() => PrimaryModes().Select(m => m.Height).DefaultIfEmpty(0).Max();

        public int GetMaximumRefreshRateForPrimaryMonitor() => PrimaryModes().Select(m => m.RefreshRate).DefaultIfEmpty(0).Max();

        /// <summary>
        /// True when any display from the last read reports LACE on.
        /// </summary>
        public Task<bool> GetLaceEnabled() => Task.FromResult(_displays.Values.Any(d => d.ColorFeatures?.LACEValue == true));

        public async Task SetLace(bool newLace)
        {
            // Sent as a power request; the reply is only logged, and the displays are reread
            // either way so that GetLaceEnabled reflects the tray.
            var reply = await DesktopBridgeUtil.Call<PowerResultPayload>(BridgeCommand.Power_Set_Lace, new AllPowerSettings.PowerLace(newLace));
            LoggingServices.Instance.WriteLine<DisplayService>("SetLace. " + newLace + " answered " + reply.IsSuccess, LogLevel.Debug);
            await ReadDisplaysAsync();
        }

        /// <summary>
        /// False for an unknown id.
        /// </summary>
        public bool GetDisplayInternalStatus(int displayId) =>
            _displays.TryGetValue(displayId, out var display) && DisplayGeneralSettings.IsInternal(display.MonitorType);

        public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => throw new NotSupportedException();

        public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => throw new NotSupportedException();

        public void InitializeComponent()
        {
        }

        /// <summary>
        /// A hotplug is dropped while _ignoreHotplug is set; otherwise everything is reread.
        /// </summary>
        public Task ProcessDisplayHotplug(AppServiceRequestReceivedEventArgs args) => _ignoreHotplug ? Task.CompletedTask : RefreshDisplaysOnHotplugAsync();

        /// <summary>Reads the displays again and has the display screen show them; the video and capture screens refresh too.</summary>
        public async Task RefreshDisplaysOnHotplugAsync()
        {
            await RefreshAsync();
            // The messages go out on the UI thread only after the reread finishes, so their
            // receivers find the new containers.
            ServiceLocator.GetService<IDispatcherHelper>().InvokeOnUi(() =>
            {
                var messenger = ServiceLocator.GetService<IMessenger>();
                messenger.Send(new RefreshDisplays());
                messenger.Send(new RefreshVideoMessage());
                messenger.Send(new DisplayChangedCaptureRefreshMessage());
            });
        }

        private IEnumerable<DisplayModePayload> PrimaryModes() =>
            _displays.Values.Where(d => d.Primary).SelectMany(d => d.Modes ?? new List<DisplayModePayload>());

        /// <summary>Display_Info: the displays, each with new setting containers.</summary>
        private async Task<bool> ReadDisplaysAsync()
        {
            var reply = await DesktopBridgeUtil.Call<DisplayPayloadCollection>(BridgeCommand.Display_Info, new OverwritePayload { Overwrite = true });
            // On failure, the previous maps stay as they were and _initialized does not change.
            if (!reply.IsSuccess || reply.Payload.DisplayPayloads == null)
            {
                return false;
            }
            // Duplicate device ids keep their first payload.
            var displays = reply.Payload.DisplayPayloads.GroupBy(d => d.DeviceId).ToDictionary(g => g.Key, g => g.First());
            var colors = new Dictionary<string, DisplayColorSettings>();
            foreach (var display in displays.Values)
            {
                var uid = display.DeviceId.ToString(CultureInfo.InvariantCulture);
                // Each colour container awaits its stored row, so the store is read once per
                // display, one display after another.
                colors[uid] = new DisplayColorSettings(this, display, await Store.GetDisplayColorSettingsAsync(uid, DisplayColorSettings.SubTypeColor));
            }
            // The maps are swapped only after every container is built, so an exception while
            // building leaves the old maps in place.
            _general = displays.ToDictionary(d => d.Key, d => new DisplayGeneralSettings(this, d.Value));
            _colors = colors;
            _displays = displays;
            _initialized = true;
            return true;
        }

        /// <summary>
        /// Maps a general setting type to its request, built from the container's current
        /// properties; an unmapped type returns a null payload, which ApplySettingsAsync skips.
        /// </summary>
        private static (BridgeCommand, object) GeneralRequest(DisplayGeneralSettings s, SettingType type)
        {
            switch (type)
            {
                case SettingType.Display_resolution:
                    // The resolution is sent with the current refresh rate Id, which is the rate
                    // itself.
                    return (BridgeCommand.Display_Set_Mode_Resolution, new DisplaySetModeResolutionPayload(s.OSName, s.Resolution.Width, s.Resolution.Height, s.RefreshRate.Id));
                case SettingType.Display_refresh_rate:
                    return (BridgeCommand.Display_Set_Mode_RefreshRate, new DisplaySetModeRefreshRatePayload(s.OSName, s.RefreshRate.Id, false));
                case SettingType.Display_rotation:
                    return (BridgeCommand.Display_Set_Mode_Rotation, new DisplaySetModeOrientationPayload(s.OSName, s.Rotation));
                case SettingType.Display_scale:
                    return (BridgeCommand.Display_Set_Scaling, new DisplaySetScalingPayload(s.OSName, s.Scale));
                case SettingType.Display_Aspect_Ratio:
                    return (BridgeCommand.Display_Set_Aspect_Ratio, new DisplaySetAspectRatioPayload(s.OSName, s.AspectRatio));
                case SettingType.Display_Quantization_Range:
                    return (BridgeCommand.Display_Set_Quantization_Range, new DisplaySetQuantizationRangePayload(s.OSName, s.CurrentQRange));
                case SettingType.Display_Display_Processing:
                    return (BridgeCommand.Display_Set_Display_Processing, new DisplaySetDisplayProcessingPayload(s.OSName, s.DisplayProcessing));
                case SettingType.Display_AdaptiveSync:
                    return (BridgeCommand.Display_Set_Adaptive_Sync, new DisplaySetAdaptiveSyncPayload(DiplayPayloadType.AdaptiveSync, s.OSName, new AdaptiveSync { VRREnable = s.AdaptiveSync }));
                case SettingType.Display_AdaptiveSyncHighFPS:
                    return (BridgeCommand.Display_Set_Adaptive_Sync_HighFPS, new DisplaySetAdaptiveSyncPayload(DiplayPayloadType.AdaptiveSyncHighFPS, s.OSName, new AdaptiveSync { VRREnable = s.AdaptiveSyncHighFPS }));
                case SettingType.Display_AdaptiveSyncLowFPS:
                    return (BridgeCommand.Display_Set_Adaptive_Sync_LowFPS, new DisplaySetAdaptiveSyncPayload(DiplayPayloadType.AdaptiveSyncLowFPS, s.OSName, new AdaptiveSync { VRREnable = s.AdaptiveSyncLowFPS }));
                default:
                    return (BridgeCommand.None, null);
            }
        }

        /// <summary>
        /// Every brightness and contrast type, toggles included, returns the same request, carrying
        /// both the brightness and the contrast elements from Elements.
        /// </summary>
        private static (BridgeCommand, object) ColorRequest(DisplayColorSettings s, SettingType type)
        {
            switch (type)
            {
                case SettingType.DisplayColor_BrightnessLevelToggle:
                case SettingType.DisplayColor_BrightnessLevel_All:
                case SettingType.DisplayColor_BrightnessLevel_Red:
                case SettingType.DisplayColor_BrightnessLevel_Green:
                case SettingType.DisplayColor_BrightnessLevel_Blue:
                case SettingType.DisplayColor_ContrastLevelToggle:
                case SettingType.DisplayColor_Contrast_All:
                case SettingType.DisplayColor_ContrastLevel_Red:
                case SettingType.DisplayColor_ContrastLevel_Green:
                case SettingType.DisplayColor_ContrastLevel_Blue:
                    return (BridgeCommand.Display_ColorBrightness, new DisplaySetColorPayload(DiplayPayloadType.Brightness, s.OSName, s.Elements()));
                case SettingType.DisplayColor_Hue:
                case SettingType.DisplayColor_Saturation:
                    // Hue and saturation are sent together, so changing one also sends the other's
                    // current value.
                    return (BridgeCommand.Display_ColorHueSaturation, new DisplayHueSaturationPayload(s.OSName, s.Hue, s.Saturation));
                case SettingType.DisplayColor_YCbCr:
                    return (BridgeCommand.Display_ColorYCbCr, new DisplayYCbCrPayload(s.OSName, s.YCbCr));
                case SettingType.DisplayColor_ColorAccuracy:
                    return (BridgeCommand.Display_ColorAccuracy, new DisplayColorAccuracyPayload(s.OSName, s.ColorAccuracy));
                default:
                    return (BridgeCommand.None, null);
            }
        }

        /// <summary>Sends one request; done when the tray answers Result 0.</summary>
        private static async Task<bool> Done(BridgeCommand command, object payload)
        {
            // A failed, refused or empty reply is logged as a warning with its Result, or "none"
            // when there is no payload.
            var reply = await DesktopBridgeUtil.Call<DisplayResultPayload>(command, payload);
            var done = reply.IsSuccess && reply.HasPayload && reply.Payload.Result == 0;
            if (!done)
            {
                LoggingServices.Instance.WriteLine<DisplayService>(command + ". Result " + (reply.HasPayload ? reply.Payload.Result.ToString(CultureInfo.InvariantCulture) : "none"), LogLevel.Warning);
            }
            return done;
        }

        private static CapabilityItemViewModel Capability(TranslationId title, TranslationId detail, bool available) =>
            new CapabilityItemViewModel(TranslatedText.FromId(title).Text, TranslatedText.FromId(detail).Text, available ? CapabilityItemStatus.Available : CapabilityItemStatus.UnAvailable);
    }
}
