/*
 * Turns the platform information the desktop bridge returns for SystemGetPlatformInfo into rows of
 * system information. Info holds the one cached reply. It calls the bridge when nothing is cached
 * or a refresh is asked for, keeps the old reply when a call fails, and returns an empty
 * PlatformInfo when there has never been one. Items and GraphicsItems tag each row with a
 * category, so the public queries can filter by flags. Rows are new objects on every query, and
 * the refresh methods announce changes through the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Update;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Report;
using ML.CommonLibrary.Model.Support;
using Windows.ApplicationModel;

namespace MIVOVEX.Core.Service.SystemInfomation
{
    /// <summary>
    /// The system screen's information: the machine's processor, memory, storage, monitor and
    /// operating system, and per graphics adapter its hardware and software, as the tray collects
    /// them (SystemGetPlatformInfo, with the localized units). Read once and kept until a refresh
    /// or a system change the tray pushes.
    /// </summary>
    public partial class SystemInformationService : ISystemInformationService
    {
        /// <summary>
        /// Null until the first successful bridge reply. IsMobile and IntelAdapterPresent read it
        /// without fetching.
        /// </summary>
        private PlatformInfo _info;

        public async Task<IEnumerable<SystemInformationItem>> GetAvailableSystemItemsAsync(SystemItemCategoryFlags filterCategory, bool forceRefresh = false)
        {
            var info = await Info(forceRefresh);
            // A row is kept when its category is among the filter's flags. A filter of Hardware
            // alone gives the five machine hardware rows but no GraphicsHardware rows.
            var items = Items(info).Where(i => filterCategory.HasFlag(i.Key)).Select(i => i.Value);
            // A reply without a GraphicsInfo dictionary counts as having no adapters.
            var adapters = (info.GraphicsInfo ?? new Dictionary<string, GraphicsPayloadInfo>()).Values;
            return items.Concat(adapters.SelectMany(a => GraphicsItems(info, a)).Where(i => filterCategory.HasFlag(i.Key)).Select(i => i.Value)).ToList();
        }

        /// <summary>
        /// Per adapter, its graphics items of the category's kind (software: drivers and APIs,
        /// hardware: the chip) after the machine's items of that category.
        /// </summary>
        public async Task<List<KeyValuePair<string, List<SystemInformationItem>>>> GetAvailableGraphicsSystemItemsAsync(SystemItemCategoryFlags filterCategory, bool forceRefresh = false)
        {
            var info = await Info(forceRefresh);
            // Adapter rows use their own flags, so Software is widened to GraphicsSoftware and
            // Hardware to GraphicsHardware; machine rows still use the caller's filter. With
            // Software, each adapter list gets its driver and API rows plus the operating system
            // row.
            var graphics = filterCategory;
            if (filterCategory.HasFlag(SystemItemCategoryFlags.Software))
                graphics |= SystemItemCategoryFlags.GraphicsSoftware;
            if (filterCategory.HasFlag(SystemItemCategoryFlags.Hardware))
                graphics |= SystemItemCategoryFlags.GraphicsHardware;
            // machine is built once, so every adapter's list ends with the same row objects,
            // placed after that adapter's own rows.
            var machine = Items(info).Where(i => filterCategory.HasFlag(i.Key)).Select(i => i.Value);
            return (info.GraphicsInfo ?? new Dictionary<string, GraphicsPayloadInfo>())
                .Select(a => new KeyValuePair<string, List<SystemInformationItem>>(a.Key,
                    GraphicsItems(info, a.Value).Where(i => graphics.HasFlag(i.Key)).Select(i => i.Value).Concat(machine).ToList()))
                .ToList();
        }

        /// <summary>Asks the update service again; an update found marks the driver row.</summary>
        public async Task RefreshDriverUpdate()
        {
            var updates = ServiceLocator.GetService<IUpdateService>();
            // The diagnostic message is sent only when the update list is non-empty.
            if ((await updates.GetAvailableUpdatesAsync()).Any())
            {
                ServiceLocator.GetService<IMessenger>().Send(new SystemDiagnosticChangedMessage());
            }
        }

        public async Task RefreshAsync()
        {
            // The re-read happens before the message, so listeners that query on it see the new
            // data. If the bridge call fails, the old data stays and the message is still sent.
            await Info(true);
            ServiceLocator.GetService<IMessenger>().Send(new SystemHardwareChangedMessage());
        }

        /// <summary>
        /// index is 1-based and counts matching rows in order, so index 2 for a graphics row picks
        /// the second adapter's row; 0 or less acts like 1. With no match, waitForData true gives
        /// null and false gives an empty row.
        /// </summary>
        public async Task<SystemInformationItem> GetSystemItemAsync(SystemItemId itemId, int index = 1, bool waitForData = true) =>
            (await GetAvailableSystemItemsAsync(SystemItemCategoryFlags.All)).Where(i => i.ItemId == itemId).Skip(index - 1).FirstOrDefault()
            ?? (waitForData ? null : new SystemInformationItem(itemId));

        public async Task<Dictionary<SystemItemId, SystemInformationItem>> GetSystemInformationAsync()
        {
            var result = new Dictionary<SystemItemId, SystemInformationItem>();
            foreach (var item in await GetAvailableSystemItemsAsync(SystemItemCategoryFlags.All))
            {
                // Each id keeps its first row, so for graphics rows only the first adapter's row
                // is kept.
                if (!result.ContainsKey(item.ItemId))
                    result[item.ItemId] = item;
            }
            return result;
        }

        /// <summary>
        /// Reads only the cache, so this returns false before the first successful read.
        /// </summary>
        public bool IsMobile() => _info?.SysIsMobile ?? false;

        public bool IntelAdapterPresent() => _info?.HasIntelAdapter ?? false;

        public async Task<int> GetMaxSupportedPipes() => (await Info(false)).MaxSupportedPipes;

        public void InitializeComponent()
        {
        }

        private async Task<PlatformInfo> Info(bool forceRefresh)
        {
            if (_info == null || forceRefresh)
            {
                var payload = new PlatformPayload
                {
                    AppFolder = Package.Current.InstalledLocation.Path,
                    LocalizedGB = TranslatedText.FromId(TranslationId.System_Item_GB).Text,
                    LocalizedMB = TranslatedText.FromId(TranslationId.System_Item_MB).Text,
                    LocalizedMHz = TranslatedText.FromId(TranslationId.System_Item_MHz).Text,
                    LocalizedDisplayName = TranslatedText.FromId(TranslationId.Display_Built_In_MonitorName).Text
                };
                var reply = await DesktopBridgeUtil.Call<PlatformInfo>(BridgeCommand.SystemGetPlatformInfo, payload);
                if (reply.IsSuccess)
                    _info = reply.Payload;
            }
            // A failed first read still returns an object, so callers never get null here.
            return _info ?? new PlatformInfo();
        }

        private static IEnumerable<KeyValuePair<SystemItemCategoryFlags, SystemInformationItem>> Items(PlatformInfo info) => new[]
        {
            Item(SystemItemCategoryFlags.Hardware, SystemItemId.Processor, info.SysProcessor),
            Item(SystemItemCategoryFlags.Hardware, SystemItemId.ProcessorSpeed, info.SysProcessorSpeed),
            Item(SystemItemCategoryFlags.Hardware, SystemItemId.SystemMemory, info.SysMemory),
            Item(SystemItemCategoryFlags.Hardware, SystemItemId.StorageDrive, info.SysHardDisk),
            Item(SystemItemCategoryFlags.Hardware, SystemItemId.Monitor, info.DispMonitor),
            Item(SystemItemCategoryFlags.Software, SystemItemId.SoftwareOperatingSystem, info.OSName),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareIntelGraphicsControlPanel, $"{Package.Current.Id.Version.Major}.{Package.Current.Id.Version.Minor}.{Package.Current.Id.Version.Build}.{Package.Current.Id.Version.Revision}"),
        };

        /// <summary>
        /// The driver row reads "version (date)", or the version alone when the date is null or
        /// empty.
        /// </summary>
        private static IEnumerable<KeyValuePair<SystemItemCategoryFlags, SystemInformationItem>> GraphicsItems(PlatformInfo info, GraphicsPayloadInfo gfx) => new[]
        {
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.GraphicsProcessor, gfx.GfxName),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.GraphicsMemory, gfx.GfxMemorySize),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.GraphicsClockSpeed, gfx.GfxMhzFreq),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.VendorID, gfx.GfxVendorID),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.DeviceID, gfx.GfxDeviceID),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.DeviceRevision, gfx.GfxRevisionID),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.GOPRevision, gfx.GfxGOPVersion),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.VideoBios, gfx.GfxVideoBIOS),
            Item(SystemItemCategoryFlags.GraphicsHardware, SystemItemId.MaxSupportedPipes, gfx.MaxSupportedPipes),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareIntelGraphicsDriver, string.IsNullOrEmpty(gfx.GfxDriverDate) ? gfx.GfxDriverVersion : gfx.GfxDriverVersion + " (" + gfx.GfxDriverDate + ")"),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareDirectX, gfx.GfxDirectXVersion),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareShaders, gfx.GfxShaderVersion),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareOpenGL, gfx.GfxOpenGLVersion),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareOpenCL, gfx.GfxOpenCLVersion),
            Item(SystemItemCategoryFlags.GraphicsSoftware, SystemItemId.SoftwareVulkan, gfx.GfxVulkanVersion),
        };

        /// <summary>
        /// Each call makes a new row, so DetailsChanged handlers on rows from an earlier query do
        /// not follow rows built by a later one.
        /// </summary>
        private static KeyValuePair<SystemItemCategoryFlags, SystemInformationItem> Item(SystemItemCategoryFlags category, SystemItemId id, string details) =>
            new KeyValuePair<SystemItemCategoryFlags, SystemInformationItem>(category, new SystemInformationItem(id, details));
    }
}
