/*
 * Keeps the last driver scan in _info, filled either by asking the tray (GetAvailableUpdatesAsync)
 * or by the tray pushing JSON (ProcessDriverUpdateHotplug, then PopulateData). The immediate
 * queries read only this cache, so they reflect the last scan; before any scan they report no
 * updates and NoDSA false. Every change of the cache is announced with HomeUpdateChangedMessage,
 * and pushes and installs also send UpdatesChangedMessage. DownloadUpdate installs the first
 * device that has an update and then scans again, which refreshes the cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;
using Windows.ApplicationModel;
using Windows.ApplicationModel.AppService;
using Windows.Storage;

namespace MIVOVEX.Core.Service.Update
{
    /// <summary>
    /// Driver updates as the tray's driver update assistant scan finds them
    /// (DriverDownloadInformation): the devices with an update are the available updates, the
    /// installed drivers the past ones; an update is installed through the tray
    /// (DriverInstallation). The last scan is kept, so the answers the screens wait on at once
    /// (UpdatesAvailable, GetNoDSAInstalledAsync) come from it. Also takes the tray's update
    /// pushes: localization asked for, driver data, a system change.
    /// </summary>
    public class UpdateService : IUpdateService, IProcessUpdates
    {
        /// <summary>
        /// Last scan result; null until the first successful scan or push, and every reader treats
        /// null as an empty scan.
        /// </summary>
        private DriverUpdateInfo _info;

        public async Task<IEnumerable<IUpdateItem>> GetAvailableUpdatesAsync()
        {
            // The tray gets the UI culture name, the two-letter region and the app's local folder
            // path for its scan.
            var payload = new UpdateRequestPayload
            {
                Language = CultureInfo.CurrentUICulture.Name,
                Country = RegionInfo.CurrentRegion.TwoLetterISORegionName,
                AppDataPath = ApplicationData.Current.LocalFolder.Path
            };
            var reply = await DesktopBridgeUtil.Call<DriverUpdateInfo>(BridgeCommand.DriverDownloadInformation, payload);
            // On a failed call _info keeps the previous scan, so the list below comes from that
            // scan (or is empty if there is none yet), and no home message is sent.
            if (reply.IsSuccess)
            {
                _info = reply.Payload;
                ServiceLocator.GetService<IMessenger>().Send(new HomeUpdateChangedMessage(Available().Any()));
            }
            // Only devices whose AvailableUpdate is set become items, and ToList returns a
            // snapshot rather than a live view of _info.
            return Available().Select(d => (IUpdateItem)new UpdateItem(UpdateType.Driver, d.AvailableUpdate.Name, d.AvailableUpdate.ReleaseDate, d.AvailableUpdate.Version,
                d.AvailableUpdate.Description, d.AvailableUpdate.LongDescription)).ToList();
        }

        /// <summary>
        /// Installed drivers from the inventory; ShortDescription fills both the short and the full
        /// description.
        /// </summary>
        public Task<IEnumerable<IUpdateItem>> GetUpdateHistoryAsync() =>
            Task.FromResult<IEnumerable<IUpdateItem>>((_info?.SystemInventories ?? new List<SystemInventory>())
                .Select(i => new UpdateItem(UpdateType.Driver, i.Name, i.DriverDate, i.DriverVersion, i.ShortDescription, i.ShortDescription)).ToList());

        public Task<bool> UpdatesAvailable() => Task.FromResult(Available().Any());

        public Task<bool> GetNoDSAInstalledAsync() => Task.FromResult(_info?.NoDSA ?? false);

        /// <summary>Installs the first available update, then scans again.</summary>
        public async Task DownloadUpdate()
        {
            // Only the first available update is installed per call; with none available the
            // method returns at once, without a rescan or message.
            var device = Available().FirstOrDefault();
            if (device == null)
                return;
            // SessionId ties the install to the scan that found the device; _info cannot be null
            // here, because Available returned a device.
            var reply = await DesktopBridgeUtil.Call<DriverUpdateResult>(BridgeCommand.DriverInstallation, new DriverInstallRequestPayload { SessionId = _info.SessionId, Id = device.AvailableUpdate.Id });
            // A failed call may carry no payload, so the log text uses ?. and then ends without an
            // error text.
            if (!reply.IsSuccess || !reply.Payload.Success)
            {
                LoggingServices.Instance.WriteLine<UpdateService>("DownloadUpdate. " + reply.Payload?.Error, LogLevel.Error);
            }
            // Rescans so the cache and the home icon reflect the result, then tells listeners that
            // the list changed; this runs whether the install succeeded or not.
            await GetAvailableUpdatesAsync();
            ServiceLocator.GetService<IMessenger>().Send(new UpdatesChangedMessage());
        }

        public Task PopulateData(string data)
        {
            // Replaces the cache with the pushed scan; invalid JSON makes JsonConvert throw here,
            // before any message is sent.
            _info = JsonConvert.DeserializeObject<DriverUpdateInfo>(data);
            ServiceLocator.GetService<IMessenger>().Send(new UpdatesChangedMessage());
            ServiceLocator.GetService<IMessenger>().Send(new HomeUpdateChangedMessage(Available().Any()));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Null when no update is available.
        /// </summary>
        public Task<string> GetDownloadLink() => Task.FromResult(Available().FirstOrDefault()?.DownloadUrl);

        /// <summary>The tray asks for its tray icon's texts in the app's language.</summary>
        public async Task ProcessLocalizationUpdateHotplug(AppServiceRequestReceivedEventArgs args)
        {
            // Tray menu texts in the app's current language; RightToLeft falls back to false when
            // no localization service is registered.
            var payload = new LocalizationPayload
            {
                LocalizedAppName = Package.Current.DisplayName,
                MenuItemOpenApp = TranslatedText.FromId(TranslationId.Systray_menuitem_OpenApp).Text,
                MenuItemExit = TranslatedText.FromId(TranslationId.Systray_menuitem_ExitApp).Text,
                RightToLeft = ServiceLocator.GetService<ILocalizationService>()?.IsCurrentLanguageRightToLeft ?? false
            };
            await DesktopBridgeUtil.Call<LocalizationResult>(BridgeCommand.InitializeLocalization, payload);
        }

        public Task ProcessDriverUpdateHotplug(AppServiceRequestReceivedEventArgs args)
        {
            // The pushed scan arrives under the "Result" key; a missing key or a non-string value
            // is ignored.
            args.Request.Message.TryGetValue("Result", out object data);
            return data is string json ? PopulateData(json) : Task.CompletedTask;
        }

        public Task ProcessUpdateSystemHotplug(AppServiceRequestReceivedEventArgs args) => ServiceLocator.GetService<ISystemInformationService>().RefreshAsync();

        /// <summary>
        /// Devices with a pending update; empty when no scan is cached.
        /// </summary>
        private IEnumerable<Device> Available() => (_info?.Devices ?? new List<Device>()).Where(d => d.AvailableUpdate != null);
    }

    /// <summary>One available or installed driver.</summary>
    public class UpdateItem : IUpdateItem
    {
        public UpdateItem(UpdateType type, string name, string releaseDate, string version, string shortDescription, string fullDescription)
        {
            Type = type;
            Name = name;
            // A null or unparsable date leaves date at DateTime.MinValue, because TryParse sets
            // its out value to the default on failure.
            DateTime.TryParse(releaseDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date);
            ReleaseDate = date;
            Version = version;
            ShortDescription = shortDescription;
            FullDescription = fullDescription;
        }

        public UpdateType Type { get; }
        public string Name { get; }
        public DateTime ReleaseDate { get; }
        public string Version { get; }
        public string ShortDescription { get; }
        public string FullDescription { get; }
    }
}
