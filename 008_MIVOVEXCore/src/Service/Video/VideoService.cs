/*
 * Holds the video colour profiles in memory as VideoSettings keyed by store row id.
 * InitializeVideoItems loads them and must run before the other profile calls. A change is written
 * to the store first and then sent to the tray, either whole (VideoAllSettingsSet) or per feature
 * group through Request. The active id is kept both in _activeId and in the store, and
 * VideoSettings.ToRow reads it back to set isActive. Preview videos are listed fresh from the
 * Videos folder on each call and numbered from 1 in ordinal file-name order, so identifiers shift
 * when files are added or removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Common;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Settings;
using Windows.Storage;

namespace MIVOVEX.Core.Service.Video
{
    /// <summary>
    /// Video colour profiles kept in the store (VideoSettingsTable): the presets Default, Brighten
    /// and Darken (read-only, IsIntelOptimized) and the user's profiles. The active one is the
    /// store's active row, which the tray applies at its start; a change of a setting goes to the
    /// tray's Video_Set_* request, a selected profile as a whole to VideoAllSettingsSet, and is
    /// saved. The preview videos are the files in the app's Videos folder.
    /// </summary>
    public class VideoService : IVideoService
    {
        /// <summary>
        /// Profiles by store row id; empty until InitializeVideoItems runs. Create, delete and
        /// rename keep this map in step with the store.
        /// </summary>
        private Dictionary<int, VideoSettings> _profiles = new Dictionary<int, VideoSettings>();
        /// <summary>
        /// Id of the active profile; 0 before initialization.
        /// </summary>
        private int _activeId;
        private bool _initialized;
        /// <summary>
        /// Set from the tray's autoplay status by RefreshDisplayStatus; false when that call fails.
        /// </summary>
        private bool _intelAdapter;

        /// <summary>
        /// Resolved through the service locator on each use.
        /// </summary>
        private static ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess Store => ServiceLocator.GetService<IDatabaseService>().Database;

        private static string VideosFolder => Path.Combine(ApplicationData.Current.LocalFolder.Path, "Videos");

        public Task<bool> Initialized() => Task.FromResult(_initialized);

        /// <summary>
        /// Seeds the three presets when the store has none and makes Default active when no row is
        /// active. It then builds the profile map and asks the tray for the adapter status.
        /// </summary>
        public async Task InitializeVideoItems()
        {
            var rows = await Store.GetAllVideoSettingsAsync();
            // Presets are seeded only when no preset row exists at all, so a store holding just
            // some of them is not completed.
            if (!rows.Any(r => r.IsIntelOptimized == 1))
            {
                foreach (var preset in Presets())
                {
                    await Store.SaveIntelVideoSettingAsync(preset);
                }
                // Read again so the seeded rows carry their store-assigned ids.
                rows = await Store.GetAllVideoSettingsAsync();
            }
            if (!rows.Any(r => r.isActive == 1))
            {
                // First throws when no row is named Default.
                var defaultRow = rows.First(r => r.Name == PresetVideoSettings.DEFAULT_NAME);
                await Store.SaveActiveSettingAsync(defaultRow.Id);
                // Mirrors the store change in the in-memory row so the active lookup below finds
                // it.
                defaultRow.isActive = 1;
            }
            // ToDictionary throws on duplicate ids.
            _profiles = rows.ToDictionary(r => r.Id, r => new VideoSettings(this, r));
            // If the store holds several active rows, the first one found becomes the active id.
            _activeId = rows.First(r => r.isActive == 1).Id;
            await RefreshDisplayStatus();
            // Set last, so Initialized stays false if any step above throws.
            _initialized = true;
        }

        public int GetActiveSettingsIdentifier() => _activeId;

        public Task<IEnumerable<int>> GetAvailableSettingsAsync() => Task.FromResult<IEnumerable<int>>(_profiles.Keys.ToList());

        /// <summary>
        /// An unknown id yields null, not an exception.
        /// </summary>
        public Task<ISettingContainer> GetSettingsAsync(int settingContainerIdentifier)
        {
            _profiles.TryGetValue(settingContainerIdentifier, out var settings);
            return Task.FromResult<ISettingContainer>(settings);
        }

        public async Task<bool> SetActiveVideoSettingsAsync(IVideoSettings settings)
        {
            // Both a null argument and a failed store write leave the active id unchanged and send
            // nothing to the tray.
            if (settings == null || !await Store.SaveActiveSettingAsync(settings.Identifier))
            {
                return false;
            }
            // The in-memory active id changes only after the store has accepted it, and ToRow
            // marks isActive from this value.
            _activeId = settings.Identifier;
            var reply = await DesktopBridgeUtil.Call<VideoSettingsReturnPayload>(BridgeCommand.VideoAllSettingsSet, ((VideoSettings)settings).ToPayload());
            // The store already records the new active profile even if the tray rejects it; false
            // then means only that the tray did not apply it.
            return reply.IsSuccess && reply.Payload.Status;
        }

        public async Task<IVideoSettings> CreateProfileAsync(string name, IVideoSettings basedOn, int id)
        {
            // Copies the values of basedOn, or of the Default preset when basedOn is null or not a
            // VideoSettings; ToRow builds a fresh object, so the source profile is untouched.
            var row = (basedOn as VideoSettings)?.ToRow() ?? Presets().First();
            // Id 0 makes the store insert a new row; the copy is never a preset and never active
            // when created.
            row.Id = 0;
            row.Name = name;
            // Custom type and IsIntelOptimized 0 make the copy editable even when it is based on a
            // read-only preset.
            row.Type = SettingsProfileType.Custom.ToString();
            row.IsIntelOptimized = 0;
            row.isActive = 0;
            // The id argument is not used: the new profile gets the id the store returns.
            var newId = await Store.SaveVideoSettingsAsync(row);
            row.Id = newId;
            // Name and Type are set again after the save because the store alters the object it
            // saves.
            row.Name = name;
            row.Type = SettingsProfileType.Custom.ToString();
            var settings = new VideoSettings(this, row);
            _profiles[newId] = settings;
            return settings;
        }

        public async Task<bool> DeleteProfileAsync(int profileId)
        {
            // The map entry is dropped only after the store confirms the delete; _activeId is not
            // changed here, even for the active profile.
            var deleted = await Store.DeleteVideoProfileAsync(profileId);
            if (deleted)
            {
                _profiles.Remove(profileId);
            }
            return deleted;
        }

        public async Task<bool> RenameProfileAsync(int profileId, string newName)
        {
            // An unknown id fails without calling the store.
            var renamed = _profiles.ContainsKey(profileId) && await Store.RenameProfileSettingNameAsync(profileId, newName);
            if (renamed)
            {
                // Renames the cached object too, so its next ToRow carries the new name.
                _profiles[profileId].Name = newName;
            }
            return renamed;
        }

        /// <summary>
        /// The user's profiles go, the presets take their preset values again and Default is made
        /// active.
        /// </summary>
        public async Task<bool> RestoreToDefaults()
        {
            // Returns before touching the presets if the custom profiles could not be deleted.
            if (!await Store.DeleteCustomVideoProfilesAsync())
            {
                return false;
            }
            var rows = await Store.GetAllVideoSettingsAsync();
            // Each fresh preset is written over the stored row with the same name, which restores
            // its values. A preset missing from the store is not re-created here, though
            // InitializeVideoItems below seeds all three when none remain.
            foreach (var preset in Presets())
            {
                var row = rows.FirstOrDefault(r => r.Name == preset.Name);
                if (row != null)
                {
                    preset.Id = row.Id;
                    await Store.SaveVideoSettingsAsync(preset, row.Id);
                }
            }
            // Rebuilds the map and the active id from the store, replacing any VideoSettings
            // objects that callers still hold.
            await InitializeVideoItems();
            // First throws if no profile is named Default.
            var defaultSettings = _profiles.Values.First(p => p.Name == PresetVideoSettings.DEFAULT_NAME);
            return await SetActiveVideoSettingsAsync(defaultSettings);
        }

        public async Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null)
        {
            // Only a VideoSettings container is accepted; any other type throws
            // InvalidCastException.
            var settings = (VideoSettings)container;
            // Saved before sending, so the store keeps the values even when the tray rejects them;
            // the result reflects only the tray.
            await Store.SaveVideoSettingsAsync(settings.ToRow(), settings.Identifier);
            var payload = settings.ToPayload();
            // With no targets the whole profile goes in one request. Otherwise each setting maps
            // to its group's command, and Distinct merges same-group settings, since they share
            // the same command and payload object: red and blue intensity give one Video_Set_TCC
            // request.
            var commands = targetSettings == null || !targetSettings.Any()
                ? new[] { (BridgeCommand.VideoAllSettingsSet, (object)payload) }
                : targetSettings.Select(s => Request(s.Type, payload)).Distinct().ToArray();
            var success = true;
            // Every request is sent even after a failure; the result is false if any call failed
            // or any reply reported Status false.
            foreach (var (command, request) in commands)
            {
                var reply = await DesktopBridgeUtil.Call<VideoSettingsReturnPayload>(command, request);
                success &= reply.IsSuccess && reply.Payload.Status;
            }
            return success;
        }

        public Task<bool> GetVideoIntelAdapterStatusAsync() => Task.FromResult(_intelAdapter);

        public async Task RefreshDisplayStatus()
        {
            var reply = await DesktopBridgeUtil.Call<VideoAutoplayPayload>(BridgeCommand.Video_GetAutoplayStatus);
            // A failed call counts as no Intel adapter.
            _intelAdapter = reply.IsSuccess && reply.Payload.Enabled;
        }

        /// <summary>
        /// Ids run from 1 to the number of files in the Videos folder; three files give 1, 2 and 3,
        /// and an empty or missing folder gives none.
        /// </summary>
        public Task<IEnumerable<int>> GetAvailableVideosAsync() => Task.FromResult(Enumerable.Range(1, Videos().Count));

        /// <summary>
        /// 1 (the first video) when any video exists, 0 when the folder is empty or missing.
        /// </summary>
        public int GetActiveVideoMediaPlayer() => Videos().Count > 0 ? 1 : 0;

        public Task<IVideoMediaPlayers> GetVideoMediaPlayerAsync(int videoId)
        {
            var videos = Videos();
            IVideoMediaPlayers player = null;
            // Out-of-range ids, including 0, give null.
            if (videoId >= 1 && videoId <= videos.Count)
            {
                // The video file itself stands for its still: no still is made from it here.
                var image = new FeatureImage(videos[videoId - 1]);
                player = new VideoMediaPlayer
                {
                    Identifier = videoId,
                    Name = Path.GetFileNameWithoutExtension(videos[videoId - 1]),
                    VideoSource = videos[videoId - 1],
                    PackageVideoSource = videos[videoId - 1],
                    ImageSource = image,
                    StaticImageSource = image,
                    bshowOnLoad = true
                };
            }
            return Task.FromResult(player);
        }

        /// <summary>The picker has copied the video into the Videos folder; it is listed from there.</summary>
        public Task AddNewVideo(string name, string path)
        {
            // Only logs a warning for a missing name or file; a video is listed as soon as its
            // file is in the Videos folder.
            if (string.IsNullOrEmpty(name) || !File.Exists(path))
            {
                LoggingServices.Instance.WriteLine<VideoService>("AddNewVideo. No video at " + path, LogLevel.Warning);
            }
            return Task.CompletedTask;
        }

        public Task RemoveVideo(int identifier)
        {
            var videos = Videos();
            // The id is the file's place in the sorted listing, so removing one renumbers every
            // later video.
            if (identifier >= 1 && identifier <= videos.Count)
            {
                File.Delete(videos[identifier - 1]);
            }
            return Task.CompletedTask;
        }

        public Task<bool> SetActiveVideoMediaPlayerAsync(IVideoMediaPlayers players) => throw new NotSupportedException();

        public Task<bool> GetCustomVideoPreview() => throw new NotSupportedException();

        public Task SetContrastEnhancement(bool value) => throw new NotSupportedException();

        public bool GetContrastEnhancementEnabled() => throw new NotSupportedException();

        public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => throw new NotSupportedException();

        public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => throw new NotSupportedException();

        public void InitializeComponent()
        {
        }

        /// <summary>
        /// Ordinal sorting keeps the numbering stable across calls while the folder is unchanged;
        /// every file in the folder counts, whatever its type.
        /// </summary>
        private static List<string> Videos() =>
            Directory.Exists(VideosFolder) ? Directory.GetFiles(VideosFolder).OrderBy(f => f, StringComparer.Ordinal).ToList() : new List<string>();

        /// <summary>
        /// Maps a setting to its feature group's tray command and the matching part of one full
        /// payload. Every type not listed, including the standard colour correction settings, falls
        /// to Video_Set_SCC.
        /// </summary>
        private static (BridgeCommand, object) Request(SettingType type, AllVideoSettings all)
        {
            switch (type)
            {
                case SettingType.Video_total_color_correction_enabled:
                case SettingType.Video_red_intensity:
                case SettingType.Video_green_intensity:
                case SettingType.Video_blue_intensity:
                case SettingType.Video_cyan_intensity:
                case SettingType.Video_magenta_intensity:
                case SettingType.Video_yellow_intensity:
                    return (BridgeCommand.Video_Set_TCC, all.TCC);
                case SettingType.Video_sharpness_enabled:
                case SettingType.Video_sharpness:
                    return (BridgeCommand.Video_Set_Sharpness, all.Sharpness);
                case SettingType.Video_skin_tone_enhance_enabled:
                case SettingType.Video_skin_tone_enhance:
                    return (BridgeCommand.Video_Set_SkinToneEnhancement, all.SkinTone);
                case SettingType.Video_noise_enabled:
                case SettingType.Video_noise:
                    return (BridgeCommand.Video_Set_NoiseReduction, all.NoiseReduction);
                case SettingType.Video_contrast_enhancement_enabled:
                case SettingType.Video_contrast_enhancement:
                    return (BridgeCommand.Video_Set_ContrastEnhancement, all.ContrastEnhancement);
                case SettingType.Video_film_detection:
                    return (BridgeCommand.Video_Set_FilmModeDetection, all.FilmModeDetection);
                case SettingType.Video_input_range:
                    return (BridgeCommand.Video_Set_InputRange, all.InputRange);
                default:
                    return (BridgeCommand.Video_Set_SCC, all.SCC);
            }
        }

        /// <summary>
        /// Builds a new list on each call, so callers such as RestoreToDefaults can set the rows'
        /// ids without affecting later calls.
        /// </summary>
        private static List<VideoSettingsTable> Presets() => new List<VideoSettingsTable>
        {
            Preset(PresetVideoSettings.DEFAULT_NAME, 0),
            Preset(PresetVideoSettings.BRIGHT_NAME, 15),
            Preset(PresetVideoSettings.DARK_NAME, -15)
        };

        /// <summary>
        /// The presets differ only in brightness: Default has 0 with standard colour correction
        /// off, while the others have +15 and -15 with it on; all other values are shared.
        /// </summary>
        private static VideoSettingsTable Preset(string name, float brightness) => new VideoSettingsTable
        {
            Name = name,
            Type = SettingsProfileType.IntelOptimized.ToString(),
            IsIntelOptimized = 1,
            StandardColorCorrectionEnabled = brightness == 0 ? 0 : 1,
            StandardColorCorrectionBrighntess = brightness,
            StandardColorCorrectionContrast = 1,
            StandardColorCorrectionSaturation = 1,
            InputRange = 1,
            SharpnessValue = 44,
            SkinToneEnhancementValue = 3,
            ContrastEnhancementValue = 5
        };
    }

    /// <summary>
    /// One video colour profile: a store row as settings built with SettingBuilder, with the
    /// ranges of the tray's VideoColor.
    /// </summary>
    public class VideoSettings : SettingContainer, IVideoSettings
    {
        /// <summary>
        /// The row this profile was built from; ToRow takes only IsIntelOptimized and CreatedDate
        /// from it and everything else from the properties.
        /// </summary>
        private readonly VideoSettingsTable _row;

        public VideoSettings(ISettingsOwner owner, VideoSettingsTable row) : base(owner, row.Id, row.Name)
        {
            _row = row;
            // Preset rows are read-only.
            IsReadOnly = row.IsIntelOptimized == 1;
            // A null or unknown Type string makes the profile Custom.
            Type = Enum.TryParse(row.Type, out SettingsProfileType type) ? type : SettingsProfileType.Custom;
            StandardColorCorrectionEnabled = row.StandardColorCorrectionEnabled == 1;
            Brightness = row.StandardColorCorrectionBrighntess;
            Contrast = row.StandardColorCorrectionContrast;
            Hue = row.StandardColorCorrectionHue;
            Saturation = row.StandardColorCorrectionSaturation;
            SharpnessEnabled = row.SharpnessEnabled == 1;
            Sharpness = row.SharpnessValue;
            NoiseReductionEnabled = row.NoiseReductionEnabled == 1;
            NoiseReduction = row.NoiseReductionValue;
            SkinToneEnhancementEnabled = row.SkinToneEnhancementEnabled == 1;
            SkinToneEnhancement = row.SkinToneEnhancementValue;
            TotalColorCorrectionEnabled = row.TotalColorCorrectionEnabled == 1;
            RedIntensity = row.TotalColorCorrectionRed;
            GreenIntensity = row.TotalColorCorrectionGreen;
            BlueIntensity = row.TotalColorCorrectionBlue;
            CyanIntensity = row.TotalColorCorrectionCyan;
            MagentaIntensity = row.TotalColorCorrectionMagenta;
            YellowIntensity = row.TotalColorCorrectionYellow;
            FilmDetection = row.FilmModeDetectionEnabled == 1;
            ContrastEnhancementEnabled = row.ContrastEnhancementEnabled == 1;
            ContrastEnhancement = row.ContrastEnhancementValue;
            // Stored input range codes: 0 is Limited, 2 is FullBlackAndWhite, and any other value
            // is Full; ToRow writes the same codes back.
            InputRange = row.InputRange == 0 ? VideoInputRangeEnum.Limited : row.InputRange == 2 ? VideoInputRangeEnum.FullBlackAndWhite : VideoInputRangeEnum.Full;

            // Each switch setting is kept in a local so the value settings after it can be made
            // dependent on it.
            var scc = Setting<bool>(nameof(StandardColorCorrectionEnabled), SettingType.Video_color_correction_enabled).Create();
            Setting<float>(nameof(Brightness), SettingType.Video_brightness).Range(-100, 100, 1).DependsOn(scc).Create();
            Setting<float>(nameof(Contrast), SettingType.Video_contrast).Range(0, 10, 1).DependsOn(scc).Create();
            Setting<float>(nameof(Hue), SettingType.Video_hue).Range(-180, 180, 1).DependsOn(scc).Create();
            Setting<float>(nameof(Saturation), SettingType.Video_saturation).Range(0, 10, 1).DependsOn(scc).Create();
            var sharpness = Setting<bool>(nameof(SharpnessEnabled), SettingType.Video_sharpness_enabled).Create();
            Setting<float>(nameof(Sharpness), SettingType.Video_sharpness).Range(0, 64, 1).DependsOn(sharpness).Create();
            var noise = Setting<bool>(nameof(NoiseReductionEnabled), SettingType.Video_noise_enabled).Create();
            Setting<float>(nameof(NoiseReduction), SettingType.Video_noise).Range(0, 64, 1).DependsOn(noise).Create();
            var skin = Setting<bool>(nameof(SkinToneEnhancementEnabled), SettingType.Video_skin_tone_enhance_enabled).Create();
            Setting<float>(nameof(SkinToneEnhancement), SettingType.Video_skin_tone_enhance).Range(0, 9, 1).DependsOn(skin).Create();
            var tcc = Setting<bool>(nameof(TotalColorCorrectionEnabled), SettingType.Video_total_color_correction_enabled).Create();
            Setting<float>(nameof(RedIntensity), SettingType.Video_red_intensity).Range(0, 255, 1).DependsOn(tcc).Create();
            Setting<float>(nameof(GreenIntensity), SettingType.Video_green_intensity).Range(0, 255, 1).DependsOn(tcc).Create();
            Setting<float>(nameof(BlueIntensity), SettingType.Video_blue_intensity).Range(0, 255, 1).DependsOn(tcc).Create();
            Setting<float>(nameof(CyanIntensity), SettingType.Video_cyan_intensity).Range(0, 255, 1).DependsOn(tcc).Create();
            Setting<float>(nameof(MagentaIntensity), SettingType.Video_magenta_intensity).Range(0, 255, 1).DependsOn(tcc).Create();
            Setting<float>(nameof(YellowIntensity), SettingType.Video_yellow_intensity).Range(0, 255, 1).DependsOn(tcc).Create();
            var ace = Setting<bool>(nameof(ContrastEnhancementEnabled), SettingType.Video_contrast_enhancement_enabled).Create();
            Setting<float>(nameof(ContrastEnhancement), SettingType.Video_contrast_enhancement).Range(0, 9, 1).DependsOn(ace).Create();
            Setting<bool>(nameof(FilmDetection), SettingType.Video_film_detection).Create();
            // Only Limited and Full are offered as options, though a stored code of 2 loads as
            // FullBlackAndWhite.
            Setting<VideoInputRangeEnum>(nameof(InputRange), SettingType.Video_input_range)
                .Option(OptionValue<VideoInputRangeEnum>.Create(VideoInputRangeEnum.Limited, "Limited (16-235)"))
                .Option(OptionValue<VideoInputRangeEnum>.Create(VideoInputRangeEnum.Full, "Full (0-255)"))
                .Create();
        }

        public bool StandardColorCorrectionEnabled { get; set; }
        public float Brightness { get; set; }
        public float Contrast { get; set; }
        public float Hue { get; set; }
        public float Saturation { get; set; }
        public bool SharpnessEnabled { get; set; }
        public float Sharpness { get; set; }
        public bool NoiseReductionEnabled { get; set; }
        public float NoiseReduction { get; set; }
        public bool SkinToneEnhancementEnabled { get; set; }
        public float SkinToneEnhancement { get; set; }
        public bool TotalColorCorrectionEnabled { get; set; }
        public float RedIntensity { get; set; }
        public float CyanIntensity { get; set; }
        public float MagentaIntensity { get; set; }
        public float YellowIntensity { get; set; }
        public float BlueIntensity { get; set; }
        public float GreenIntensity { get; set; }
        public bool FilmDetection { get; set; }
        public bool ContrastEnhancementEnabled { get; set; }
        public float ContrastEnhancement { get; set; }
        public VideoInputRangeEnum InputRange { get; set; }

        /// <summary>
        /// Float values are truncated toward zero when sent: a brightness of 15.7 goes to the tray
        /// as 15.
        /// </summary>
        internal AllVideoSettings ToPayload() => new AllVideoSettings
        {
            SCC = new VideoStandardColorCorrectionPayload(StandardColorCorrectionEnabled, (int)Brightness, (int)Contrast, (int)Hue, (int)Saturation),
            TCC = new VideoTotalColorCorrectionPayload(TotalColorCorrectionEnabled, (int)RedIntensity, (int)GreenIntensity, (int)BlueIntensity, (int)CyanIntensity, (int)MagentaIntensity, (int)YellowIntensity),
            Sharpness = new VideoSharpnessPayload(SharpnessEnabled, (int)Sharpness),
            SkinTone = new VideoSkinToneEnhancementPayload(SkinToneEnhancementEnabled, (int)SkinToneEnhancement),
            NoiseReduction = new VideoNoiseReductionPayload(NoiseReductionEnabled, (int)NoiseReduction),
            ContrastEnhancement = new VideoContrastEnhancementPayload(ContrastEnhancementEnabled, (int)ContrastEnhancement),
            FilmModeDetection = new VideoFilmModeDetectionPayload(FilmDetection),
            InputRange = new VideoInputRangePayload(InputRange)
        };

        /// <summary>The store's row with this profile's values (a new object: the store encrypts what it saves in place).</summary>
        internal VideoSettingsTable ToRow() => new VideoSettingsTable
        {
            Id = Identifier,
            Name = Name,
            Type = Type.ToString(),
            IsIntelOptimized = _row.IsIntelOptimized,
            isActive = ((VideoService)Owner).GetActiveSettingsIdentifier() == Identifier ? 1 : 0,
            CreatedDate = _row.CreatedDate,
            StandardColorCorrectionEnabled = StandardColorCorrectionEnabled ? 1 : 0,
            StandardColorCorrectionBrighntess = Brightness,
            StandardColorCorrectionContrast = Contrast,
            StandardColorCorrectionHue = Hue,
            StandardColorCorrectionSaturation = Saturation,
            InputRange = InputRange == VideoInputRangeEnum.Limited ? 0 : InputRange == VideoInputRangeEnum.FullBlackAndWhite ? 2 : 1,
            TotalColorCorrectionEnabled = TotalColorCorrectionEnabled ? 1 : 0,
            TotalColorCorrectionRed = RedIntensity,
            TotalColorCorrectionGreen = GreenIntensity,
            TotalColorCorrectionBlue = BlueIntensity,
            TotalColorCorrectionCyan = CyanIntensity,
            TotalColorCorrectionMagenta = MagentaIntensity,
            TotalColorCorrectionYellow = YellowIntensity,
            SharpnessEnabled = SharpnessEnabled ? 1 : 0,
            SharpnessValue = Sharpness,
            SkinToneEnhancementEnabled = SkinToneEnhancementEnabled ? 1 : 0,
            SkinToneEnhancementValue = SkinToneEnhancement,
            NoiseReductionEnabled = NoiseReductionEnabled ? 1 : 0,
            NoiseReductionValue = NoiseReduction,
            ContrastEnhancementEnabled = ContrastEnhancementEnabled ? 1 : 0,
            ContrastEnhancementValue = ContrastEnhancement,
            FilmModeDetectionEnabled = FilmDetection ? 1 : 0
        };
    }

    /// <summary>A preview video in the app's Videos folder.</summary>
    public class VideoMediaPlayer : IVideoMediaPlayers
    {
        public int Identifier { get; set; }
        public string Name { get; set; }
        public string VideoSource { get; set; }
        public string PackageVideoSource { get; set; }
        public IFeatureImage ImageSource { get; set; }
        public IFeatureImage StaticImageSource { get; set; }
        public FeatureImageViewModel FeatureImageView { get; set; }
        public bool bshowOnLoad { get; set; }
    }
}
