/*
 * Keeps an in-memory map of capture profiles built from the store's rows and mirrors every change
 * to the store before or as it changes the map. InitializeCaptureItems has to run first: it
 * guarantees at least one row and exactly one active id, and the other members index the map by
 * that id. Each profile is a CaptureSettings built from a row and turned back into a row with
 * ToRow when saved; its AdvancedCaptureSettings reads and writes the same profile object, so one
 * save carries both screens' values. Recording commands are payloads built from the active profile
 * and sent over the desktop bridge, and IsRecording only changes from their replies or the stored
 * preference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Capture;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Util;
using Windows.ApplicationModel;

namespace MIVOVEX.Core.Service.Home
{
    /// <summary>
    /// Capture profiles kept in the store (CaptureSettingsTable): the built-in Default profile (its
    /// settings can be changed, it can be neither renamed nor removed) and the user's ones, the
    /// active one being the store's active row. A change of a setting is saved
    /// (and told to telemetry unless the screen changed it itself); recording starts and stops
    /// through the tray's TitanSDK_Start_Recording with the active profile, as the tray's capture
    /// hot key does, and the tray keeps the preference EnableScreenRecording.
    /// </summary>
    public class CaptureService : ICaptureService
    {
        /// <summary>
        /// Keyed by the store row's Id; InitializeCaptureItems replaces the whole map, so profile
        /// objects fetched earlier become detached copies after a refresh.
        /// </summary>
        private Dictionary<int, ISettingContainer> _profiles = new Dictionary<int, ISettingContainer>();
        /// <summary>
        /// One-shot suppressions: ApplySettingsAsync consumes an entry the first time that setting
        /// type is applied.
        /// </summary>
        private readonly HashSet<SettingType> _ignoredTelemetry = new HashSet<SettingType>();
        /// <summary>
        /// Stays 0 until initialization has run.
        /// </summary>
        private int _activeId;
        private bool _initialized;

        /// <summary>
        /// Resolved afresh on every use through the service locator rather than cached.
        /// </summary>
        private static ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess Store => ServiceLocator.GetService<IDatabaseService>().Database;

        public bool IsRecording { get; private set; }

        /// <summary>
        /// Reports the flag as it stands now; it does not wait for initialization to finish.
        /// </summary>
        public Task<bool> Initialized() => Task.FromResult(_initialized);

        public async Task InitializeCaptureItems()
        {
            var rows = await Store.GetAllCaptureSettingsAsync();
            if (!rows.Any())
            {
                // An empty store gets the built-in profile, made active, and the rows are read
                // back so the map holds the Id the store assigned.
                var defaults = Defaults(TranslatedText.FromId(TranslationId.Capture_Profile_Default_Video).Text, SettingsProfileType.BuiltIn);
                defaults.IsActive = 1;
                await Store.SaveCaptureSettingsAsync(defaults);
                rows = await Store.GetAllCaptureSettingsAsync();
            }
            // With rows but none active, the first row is activated both in the store and locally,
            // so the First call below cannot fail.
            if (!rows.Any(r => r.IsActive == 1))
            {
                await Store.SaveActiveCaptureSettingAsync(rows[0].Id);
                rows[0].IsActive = 1;
            }
            _profiles = rows.ToDictionary(r => r.Id, r => (ISettingContainer)new CaptureSettings(this, r));
            _activeId = rows.First(r => r.IsActive == 1).Id;
            _initialized = true;
        }

        public int GetActiveSettingsIdentifier() => _activeId;

        /// <summary>
        /// A copy of the map, so callers can add or remove entries freely, but the profile objects
        /// inside are shared.
        /// </summary>
        public Dictionary<int, ISettingContainer> GetAvailableSettingsAsync() => new Dictionary<int, ISettingContainer>(_profiles);

        public Task<ISettingContainer> GetSettingsAsync(int settingContainerIdentifier)
        {
            // An unknown id yields a completed task holding null.
            _profiles.TryGetValue(settingContainerIdentifier, out var settings);
            return Task.FromResult(settings);
        }

        public async Task<bool> SetActiveCaptureSettingsAsync(ICaptureSettings settings)
        {
            // A null profile returns false without touching the store; the local active id moves
            // only after the store accepts the change.
            var activated = settings != null && await Store.SaveActiveCaptureSettingAsync(settings.Identifier);
            if (activated)
            {
                _activeId = settings.Identifier;
            }
            return activated;
        }

        public async Task<ICaptureSettings> CreateProfileAsync(string name, ICaptureSettings basedOn, int id)
        {
            // A copy of basedOn when it is one of this service's profiles, otherwise fresh
            // defaults; either way the row is then forced to a new, inactive, custom profile with
            // the given name. The id argument plays no part.
            var row = (basedOn as CaptureSettings)?.ToRow() ?? Defaults(name, SettingsProfileType.Custom);
            // Id 0 makes the save below create a new row, whose Id is returned and taken over.
            row.Id = 0;
            row.Name = name;
            row.Type = SettingsProfileType.Custom.ToString();
            row.IsActive = 0;
            var url = row.StreamURL;
            row.Id = await Store.SaveCaptureSettingsAsync(row);
            // Name and StreamURL are set back from the values held before the save, so the
            // in-memory profile keeps them as given even if saving altered the row object.
            row.Name = name;
            row.StreamURL = url;
            var settings = new CaptureSettings(this, row);
            _profiles[row.Id] = settings;
            return settings;
        }

        public async Task<bool> DeleteProfileAsync(int profileId)
        {
            var deleted = await Store.DeleteCaptureProfileAsync(profileId);
            if (deleted)
            {
                // The map loses the profile only when the store confirms the delete.
                _profiles.Remove(profileId);
            }
            return deleted;
        }

        public async Task<bool> RenameProfileAsync(int profileId, string newName)
        {
            // An id missing from the map short-circuits to false without a store call.
            var renamed = _profiles.ContainsKey(profileId) && await Store.RenameCaptureProfileSettingNameAsync(profileId, newName);
            if (renamed)
            {
                ((CaptureSettings)_profiles[profileId]).Name = newName;
            }
            return renamed;
        }

        /// <summary>The user's profiles go; Default takes its default values again and is made active.</summary>
        public async Task<bool> RestoreToDefaults()
        {
            if (!await Store.DeleteCaptureCustomProfilesAsync())
            {
                return false;
            }
            // Relies on the built-in row surviving the delete of custom rows; if none is found,
            // First throws.
            var builtIn = (await Store.GetAllCaptureSettingsAsync()).First(r => r.Type == SettingsProfileType.BuiltIn.ToString());
            // The built-in row gets default values but keeps its current name and Id.
            var defaults = Defaults(builtIn.Name, SettingsProfileType.BuiltIn);
            defaults.Id = builtIn.Id;
            await Store.SaveCaptureSettingsAsync(defaults, builtIn.Id);
            await Store.SaveActiveCaptureSettingAsync(builtIn.Id);
            // Reloading rebuilds every profile object, so references held from before the restore
            // no longer reflect the store.
            await InitializeCaptureItems();
            return true;
        }

        public async Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null)
        {
            // The container must be a CaptureSettings from this service, or the cast throws; the
            // whole profile row is saved, not only the listed settings.
            var settings = (CaptureSettings)container;
            await Store.SaveCaptureSettingsAsync(settings.ToRow(), settings.Identifier);
            foreach (var setting in targetSettings ?? Enumerable.Empty<ISetting>())
            {
                // Example: after IgnoreTelemetryForSetting(Titan_FPS), applying FPS and Bitrate
                // writes only the Bitrate event; a later FPS change is reported again.
                if (!_ignoredTelemetry.Remove(setting.Type))
                {
                    await ServiceLocator.GetService<ITelemetryService>().WriteEvent(setting.Type);
                }
            }
            return true;
        }

        public void IgnoreTelemetryForSetting(SettingType setting) => _ignoredTelemetry.Add(setting);

        public async Task<bool> StartRecording()
        {
            // Throws KeyNotFoundException if the active id is not in the map, for example before
            // initialization; creating the folder does nothing if it already exists.
            var settings = (CaptureSettings)_profiles[_activeId];
            Directory.CreateDirectory(settings.FolderPath);
            var payload = new TitanSDKRequestPayload
            {
                Command = CaptureSDKCommand.LoadTitan,
                DllPath = Path.Combine(Package.Current.InstalledLocation.Path, @"Libs\TitanSDK\" + "RTGrab.dll"),
                LocalFilePath = Path.Combine(settings.FolderPath, settings.FileName + settings.SaveFileFormat.Value),
                StreamingURL = settings.StreamURL,
                StreamingType = settings.EnableStreaming ? 1u : 0u,
                CaptureType = settings.EnableScreenCapture ? 1u : 0u,
                DisplayId = (uint)settings.DesktopToCapture,
                OutWidth = (uint)settings.Width,
                OutHeight = (uint)settings.Height,
                FPS = (uint)settings.FPS.Value,
                Bitrate = (uint)settings.Bitrate,
                EnableMouse = settings.EnableMouse ? 1u : 0u,
                EnableAudio = settings.EnableAudioCapture ? 1u : 0u,
                AudioBitrate = (uint)settings.AudioBitrate
            };
            var reply = await DesktopBridgeUtil.Call<TitanSDKPayload>(BridgeCommand.TitanSDK_Start_Recording, payload);
            // Both the bridge call and the reported status must succeed; anything else leaves
            // IsRecording false.
            IsRecording = reply.IsSuccess && reply.Payload.Status;
            return IsRecording;
        }

        public async Task StopRecording()
        {
            // The stop goes through the same bridge command as the start, told apart only by the
            // Command value in the payload.
            var reply = await DesktopBridgeUtil.Call<TitanSDKPayload>(BridgeCommand.TitanSDK_Start_Recording, new TitanSDKRequestPayload { Command = CaptureSDKCommand.TITAN_CMDID_INVALID });
            // IsRecording stays true when the reply does not confirm the stop.
            IsRecording = !(reply.IsSuccess && reply.Payload.Status);
        }

        /// <summary>The recording state the tray keeps (EnableScreenRecording), e.g. after the capture hot key.</summary>
        public async Task SetCurrentRecordingState()
        {
            var preference = await Store.GetPreferencesSettingAsync("EnableScreenRecording");
            // A missing row or a value that does not parse as a bool counts as not recording.
            IsRecording = bool.TryParse(preference?.Value, out var recording) && recording;
        }

        /// <summary>The chosen folder becomes the active profile's, and the capture screen reads its profiles again.</summary>
        public async Task SetFolderPath(string path)
        {
            // Same precondition as StartRecording: the active id must be in the map.
            var settings = (CaptureSettings)_profiles[_activeId];
            settings.FolderPath = path;
            await Store.SaveCaptureSettingsAsync(settings.ToRow(), settings.Identifier);
            // Sent only after the save has finished, so screens that re-read get the new folder.
            ServiceLocator.GetService<IMessenger>().Send(new CaptureRefreshMessage(true));
        }

        /// <summary>
        /// An active id missing from the map gives false rather than throwing.
        /// </summary>
        public Task<bool> IsStreamingEnabled() => Task.FromResult(_profiles.TryGetValue(_activeId, out var settings) && ((ICaptureSettings)settings).EnableStreaming);

        public Task RefreshAsync() => InitializeCaptureItems();

        public Task ToggleRecordingButton(bool isRecording) => throw new NotSupportedException();

        public Task RefreshSettingsOnDisplayChanged() => throw new NotSupportedException();

        public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => throw new NotSupportedException();

        public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => throw new NotSupportedException();

        public void InitializeComponent()
        {
        }

        /// <summary>
        /// The built-in and fallback profile values: 1080p at 60 fps, MP4 named "Capture" in the
        /// user's Videos folder, screen and mouse captured, an empty stream URL. Id stays 0 so
        /// saving creates a new row.
        /// </summary>
        private static CaptureSettingsTable Defaults(string name, SettingsProfileType type) => new CaptureSettingsTable
        {
            Name = name,
            Type = type.ToString(),
            Width = 1920,
            Height = 1080,
            FPS = (int)FPSEnum.e60,
            FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),
            FileName = "Capture",
            Format = (int)VideoFileTypeEnum.MP4,
            EnableScreenCapture = 1,
            EnableMouse = 1,
            AudioBitrate = CaptureConstants.AudioBitrate_128,
            StreamURL = string.Empty
        };
    }

    /// <summary>One capture profile: a store row as settings built with SettingBuilder; its advanced settings are <see cref="AdvancedCaptureSettings"/>.</summary>
    public class CaptureSettings : SettingContainer, ICaptureSettings
    {
        /// <summary>
        /// Both the choices offered for resolution and the list a stored row's height is matched
        /// against.
        /// </summary>
        private static readonly VideoResolutionEnum[] Resolutions = { VideoResolutionEnum.e720, VideoResolutionEnum.e1080, VideoResolutionEnum.e1440, VideoResolutionEnum.e2160 };
        private CaptureEnumConverter<VideoResolutionEnum> _resolution;
        private TypeofCapture _captureType;

        public CaptureSettings(ISettingsOwner owner, CaptureSettingsTable row) : base(owner, row.Id, row.Name)
        {
            Type = Enum.TryParse(row.Type, out SettingsProfileType type) ? type : SettingsProfileType.Custom;
            // Resolution is found by height alone; a height not in the list gives the enum's
            // default value. Assigning it runs UpdateHeightAndWidthFromRes, so Width and Height
            // come from the resolution, not from row.Width.
            VideoResolution = new CaptureEnumConverter<VideoResolutionEnum>(Resolutions.FirstOrDefault(r => ((CustomTuple<int, int>)new CaptureEnumConverter<VideoResolutionEnum>(r).Value).Height == row.Height));
            // The CaptureType setter sets EnableStreaming from the type; the next line then
            // overwrites it with the stored flag, so the row's flag wins.
            CaptureType = (TypeofCapture)row.CaptureType;
            EnableStreaming = row.EnableStreaming == 1;
            StreamURL = row.StreamURL ?? string.Empty;
            FolderPath = row.FolderPath;
            FileName = row.FileName;
            SaveFileFormat = new CaptureEnumConverter<VideoFileTypeEnum>((VideoFileTypeEnum)row.Format);
            EnableScreenCapture = row.EnableScreenCapture == 1;
            DesktopToCapture = row.DesktopToCapture;
            FPS = new CaptureEnumConverter<FPSEnum>((FPSEnum)row.FPS);
            EnableMouse = row.EnableMouse == 1;
            Bitrate = row.Bitrate;
            EnableAudioCapture = row.EnableAudioCapture == 1;
            AudioDeviceName = row.AudioDeviceName;
            AudioBitrate = row.AudioBitrate;

            Setting<CaptureEnumConverter<VideoResolutionEnum>>(nameof(VideoResolution), SettingType.Titan_VideoResolution).Category(SettingCategory.TitanSDK)
                .Option(Resolutions.Select(r => OptionValue<CaptureEnumConverter<VideoResolutionEnum>>.Create(new CaptureEnumConverter<VideoResolutionEnum>(r), r.ToString().Substring(1) + "p"))).Create();
            var captureType = Setting<TypeofCapture>(nameof(CaptureType), SettingType.Titan_TypeOfCapture).Category(SettingCategory.TitanSDK)
                .Option(OptionValue<TypeofCapture>.Create(TypeofCapture.Local, TranslatedText.FromId(TranslationId.SettingInfo_Capture_StreamToLocation_Local)))
                .Option(OptionValue<TypeofCapture>.Create((TypeofCapture)1, TranslatedText.FromId(TranslationId.SettingInfo_Capture_StreamToLocation_StreamingProvider))).Create();
            // StreamURL is tied inversely, and folder, file name and format directly, to the
            // capture-type setting created just above.
            Setting<string>(nameof(StreamURL), SettingType.Titan_StreamURL).Category(SettingCategory.TitanSDK).InverseDependsOn(captureType).Create();
            Setting<string>(nameof(FolderPath), SettingType.Titan_FolderPath).Category(SettingCategory.TitanSDK).DependsOn(captureType).Create();
            Setting<string>(nameof(FileName), SettingType.Titan_FileName).Category(SettingCategory.TitanSDK).DependsOn(captureType).Create();
            Setting<CaptureEnumConverter<VideoFileTypeEnum>>(nameof(SaveFileFormat), SettingType.Titan_FileType).Category(SettingCategory.TitanSDK).DependsOn(captureType)
                .Option(OptionValue<CaptureEnumConverter<VideoFileTypeEnum>>.Create(new CaptureEnumConverter<VideoFileTypeEnum>(VideoFileTypeEnum.MP4), TranslatedText.FromId(TranslationId.Capture_VideoFileTypes_MP4)))
                .Option(OptionValue<CaptureEnumConverter<VideoFileTypeEnum>>.Create(new CaptureEnumConverter<VideoFileTypeEnum>(VideoFileTypeEnum.FLV), TranslatedText.FromId(TranslationId.Capture_VideoFileTypes_FLV))).Create();
            Setting<bool>(nameof(EnableScreenCapture), SettingType.Titan_EnableScreenCapture).Category(SettingCategory.TitanSDK).Create();
            // Built last because the advanced settings read this profile's resolution, capture
            // type, identifier and type.
            AdvancedSettings = new AdvancedCaptureSettings(owner, this);
        }

        public CaptureEnumConverter<FPSEnum> FPS { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public bool EnableMouse { get; set; }
        public int Bitrate { get; set; }
        public bool EnableStreaming { get; set; }
        public string StreamURL { get; set; }
        public string FolderPath { get; set; }
        public string FileName { get; set; }
        public CaptureEnumConverter<VideoFileTypeEnum> SaveFileFormat { get; set; }
        public bool EnableScreenCapture { get; set; }
        public int DesktopToCapture { get; set; }
        public bool EnableAudioCapture { get; set; }
        public string AudioDeviceName { get; set; }
        public int AudioBitrate { get; set; }

        public CaptureEnumConverter<VideoResolutionEnum> VideoResolution
        {
            get => _resolution;
            set
            {
                _resolution = value;
                UpdateHeightAndWidthFromRes();
            }
        }

        /// <summary>Anything but a local recording streams.</summary>
        public TypeofCapture CaptureType
        {
            get => _captureType;
            set
            {
                _captureType = value;
                EnableStreaming = value != TypeofCapture.Local;
            }
        }

        public void UpdateHeightAndWidthFromRes()
        {
            // Throws if no resolution has been set, since the cast and the Value read need one.
            var size = (CustomTuple<int, int>)_resolution.Value;
            Width = size.Width;
            Height = size.Height;
        }

        /// <summary>The store's row with this profile's values (a new object: the store encrypts what it saves in place).</summary>
        internal CaptureSettingsTable ToRow() => new CaptureSettingsTable
        {
            Id = Identifier,
            Name = Name,
            Type = Type.ToString(),
            IsActive = ((CaptureService)Owner).GetActiveSettingsIdentifier() == Identifier ? 1 : 0,
            EnableMouse = EnableMouse ? 1 : 0,
            Width = Width,
            Height = Height,
            Bitrate = Bitrate,
            FPS = (int)FPS.Key,
            EnableStreaming = EnableStreaming ? 1 : 0,
            StreamURL = StreamURL,
            FolderPath = FolderPath,
            FileName = FileName,
            Format = (int)SaveFileFormat.Key,
            EnableScreenCapture = EnableScreenCapture ? 1 : 0,
            DesktopToCapture = DesktopToCapture,
            EnableAudioCapture = EnableAudioCapture ? 1 : 0,
            AudioDeviceName = AudioDeviceName,
            AudioBitrate = AudioBitrate,
            CaptureType = (int)CaptureType
        };
    }

    /// <summary>A capture profile's advanced settings: frame rate, mouse, bitrates and audio, kept by the profile itself.</summary>
    public class AdvancedCaptureSettings : SettingContainer, IAdvancedCaptureSettings
    {
        private readonly CaptureSettings _profile;

        /// <summary>
        /// Shares the profile's identifier and name, so both containers refer to the same store
        /// row.
        /// </summary>
        public AdvancedCaptureSettings(ISettingsOwner owner, CaptureSettings profile) : base(owner, profile.Identifier, profile.Name)
        {
            _profile = profile;
            IsReadOnly = profile.IsReadOnly;
            Type = profile.Type;
            // Resolution is read once, so the bitrate choices below match the resolution the
            // profile had at construction, computed for 60 fps.
            var size = (CustomTuple<int, int>)profile.VideoResolution.Value;
            Setting<CaptureEnumConverter<FPSEnum>>(nameof(FPS), SettingType.Titan_FPS).Category(SettingCategory.TitanSDK)
                .Option(new[] { FPSEnum.e30, FPSEnum.e60 }.Select(f => new CaptureEnumConverter<FPSEnum>(f)).Select(f => OptionValue<CaptureEnumConverter<FPSEnum>>.Create(f, f.Value.ToString()))).Create();
            Setting<bool>(nameof(EnableMouse), SettingType.Titan_EnableMouse).Category(SettingCategory.TitanSDK).Create();
            Setting<int>(nameof(Bitrate), SettingType.Titan_Bitrate).Category(SettingCategory.TitanSDK)
                .StickyPoint(CaptureBitrate.GetBitrateList(CaptureBitrate.GetBitrateValues((uint)size.Width, (uint)size.Height, 60))).Create();
            var audio = Setting<bool>(nameof(EnableAudioCapture), SettingType.Titan_EnableAudioCapture).Category(SettingCategory.TitanSDK).Create();
            // Audio bitrate depends on the audio toggle, and its list is picked by capture type
            // once, at construction.
            Setting<int>(nameof(AudioBitrate), SettingType.Titan_AudioBitrate).Category(SettingCategory.TitanSDK).DependsOn(audio)
                .StickyPoint(profile.CaptureType == TypeofCapture.Local ? CaptureConstants.LocalAudioBitrateList : CaptureConstants.StreamingAudioBitrateList).Create();
        }

        /// <summary>
        /// Each property reads and writes the profile itself, so changes here reach the profile's
        /// ToRow and are saved with it.
        /// </summary>
        public CaptureEnumConverter<FPSEnum> FPS { get => _profile.FPS; set => _profile.FPS = value; }
        public bool EnableMouse { get => _profile.EnableMouse; set => _profile.EnableMouse = value; }
        public int Bitrate { get => _profile.Bitrate; set => _profile.Bitrate = value; }
        public bool EnableAudioCapture { get => _profile.EnableAudioCapture; set => _profile.EnableAudioCapture = value; }
        public string AudioDeviceName { get => _profile.AudioDeviceName; set => _profile.AudioDeviceName = value; }
        public int AudioBitrate { get => _profile.AudioBitrate; set => _profile.AudioBitrate = value; }
    }
}
