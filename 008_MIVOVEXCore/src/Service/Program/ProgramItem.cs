/*
 * Represents one library program and manages its settings profiles in the database. Each profile's
 * ProgramSettings is read once and cached, so a later rename can update the object already shown.
 * New, copied and duplicated profiles all go through Save, which stamps the program's name and
 * path on the table and stores it together with a program row. Database and bridge calls run
 * through Task.Run with ConfigureAwait(false), so the code after them may continue off the calling
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Home;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Model.Game;

namespace MIVOVEX.Core.Service.Program
{
    /// <summary>
    /// One program of the library and its settings profiles (ProgramProfileTable rows of the
    /// store); launching it and its overlay go through the tray.
    /// </summary>
    public class ProgramItem : IProgramItem
    {
        private readonly ProgramService _service;
        // A profile's settings once read, so a rename reaches the screen that shows them.
        private readonly Dictionary<int, ProgramSettings> _profiles = new Dictionary<int, ProgramSettings>();

        public ProgramItem(ProgramService service, IProgramMetadata metadata)
        {
            _service = service;
            Metadata = metadata;
        }

        /// <summary>
        /// Fetched from the service locator on each use rather than held.
        /// </summary>
        private static IDataAccess Database => ServiceLocator.GetService<IDatabaseService>().Database;

        public int Identifier => Metadata.Identifier;
        public IProgramMetadata Metadata { get; }

        public Task<int> GetActiveProfileIdentifierAsync() => _service.GetActiveProgramSettingsProfileIdentifierAsync(Identifier);

        public async Task<IEnumerable<SettingsProfileMetadata>> GetAvailableProfilesAsync() =>
            await Task.Run(() => Database.GetProfileInfoForProgramAsync(Identifier)).ConfigureAwait(false);

        public async Task<IProgramSettings> GetProfileSettingsAsync(int profileIdentifier)
        {
            // Only the first request for an identifier reads the database; later requests return
            // the same object.
            if (!_profiles.TryGetValue(profileIdentifier, out ProgramSettings settings))
            {
                settings = new ProgramSettings(_service, await Task.Run(() => Database.GetProfileDataForProgramAsync(profileIdentifier)).ConfigureAwait(false));
                _profiles[profileIdentifier] = settings;
            }
            return settings;
        }

        /// <summary>
        /// An initial profile is stored as CUSTOM_DEFAULT with IsInitial 1; any other is stored as
        /// USER_CREATED with IsInitial 0.
        /// </summary>
        public Task<IProgramSettings> CreateProfileAsync(string name, bool bInitial = false) =>
            Save(ProgramSettings.NewTable(name, bInitial ? SettingsProfileType.CUSTOM_DEFAULT : SettingsProfileType.USER_CREATED), bInitial);

        /// <summary>
        /// The container must be a ProgramSettings, because its table is cast out and copied.
        /// </summary>
        public Task<IProgramSettings> CreateSaveAsProfileAsync(string name, IProgramSettings container) =>
            Save(Copy(((ProgramSettings)container).Table, name), false);

        /// <summary>The profile the optimiser's settings are activated with.</summary>
        internal Task<IProgramSettings> CreateOptimizedProfileAsync(string name) =>
            Save(ProgramSettings.NewTable(name, SettingsProfileType.INTEL_OPTIMIZED), false);

        /// <summary>
        /// Reads the source profile fresh from the database rather than from the cache, then copies
        /// its 3D values under the new name.
        /// </summary>
        public async Task<IProgramSettings> DuplicateProfileAsync(int profileToDuplicateIdentifier, string newName) =>
            await Save(Copy(await Task.Run(() => Database.GetProfileDataForProgramAsync(profileToDuplicateIdentifier)).ConfigureAwait(false), newName), false).ConfigureAwait(false);

        public async Task<bool> RenameProfileAsync(int profileIdentifier, string newName)
        {
            bool renamed = await Task.Run(() => Database.SaveProfileNameAsync(profileIdentifier, newName)).ConfigureAwait(false);
            // The cached object is renamed only when the database reports success and the profile
            // has been read before.
            if (renamed && _profiles.TryGetValue(profileIdentifier, out ProgramSettings settings))
            {
                settings.Name = newName;
                settings.Table.ProfileName = newName;
            }
            return renamed;
        }

        public Task<bool> DeleteProfileAsync(int profileIdentifier) =>
            Task.Run(() => Database.DeleteProgramProfileAsync(profileIdentifier));

        /// <summary>Starts the program through the tray; its last use is kept (sort by recent).</summary>
        public async Task<bool> GetLaunchGamePathAsync()
        {
            // The executable path goes to the tray's LaunchProcess request; the last-use date is
            // written only when the tray reports that the launch succeeded.
            var reply = await Task.Run(() => DesktopBridgeUtil.Call<bool>(BridgeCommand.LaunchProcess, Metadata.ExecutablePath)).ConfigureAwait(false);
            if (reply.IsSuccess && reply.Payload)
            {
                await Task.Run(() => Database.UpdateProgramTableDateAsync(Identifier)).ConfigureAwait(false);
                return true;
            }
            return false;
        }

        public async Task<bool> LaunchOverwolfAsync()
        {
            var payload = new OverwolfRequestPayload { TELVIRIXBridgePayload = new TELVIRIXBridgePayload { GameEXEPath = Metadata.ExecutablePath } };
            var reply = await Task.Run(() => DesktopBridgeUtil.Call<TELVIRIXBridgeReturnPayload>(BridgeCommand.LaunchOverwolf, payload)).ConfigureAwait(false);
            // Success needs both a bridge reply and its Success flag.
            return reply.IsSuccess && reply.Payload.Success;
        }

        /// <summary>
        /// Gives -1 when no profile has the INTEL_OPTIMIZED type, otherwise the first such
        /// profile's identifier.
        /// </summary>
        public async Task<int> GetIntelOptimizedSettingIdAsync() =>
            (await GetAvailableProfilesAsync().ConfigureAwait(false)).FirstOrDefault(x => x.ProfileType == SettingsProfileType.INTEL_OPTIMIZED)?.Identifier ?? -1;

        // No program here has settings of its own to open (HasExternalGameSettings).
        public Task<bool> OpenExternalGameSettingsAsync() => Task.FromResult(false);

        /// <summary>
        /// The game's own settings back (the optimiser's restore, for a game it knows), the 3D
        /// profile out of the driver, and the default profile active with its first values.
        /// </summary>
        public async Task<bool> ResetToOriginalSettingsAsync()
        {
            var profiles = await GetAvailableProfilesAsync().ConfigureAwait(false);
            // Without a CUSTOM_DEFAULT profile nothing is reset and false is returned.
            var defaultProfile = profiles.FirstOrDefault(x => x.ProfileType == SettingsProfileType.CUSTOM_DEFAULT);
            if (defaultProfile == null)
            {
                return false;
            }
            var table = await Task.Run(() => Database.GetProfileDataForProgramAsync(defaultProfile.Identifier)).ConfigureAwait(false);
            // The fresh table carries only default values. Copying back the identifier, program,
            // initial flag, name and type keeps the default profile's identity while all of its
            // settings return to their defaults.
            var original = ProgramSettings.NewTable(table.ProfileName, table.ProfileType);
            original.Id = table.Id;
            original.ProgramId = table.ProgramId;
            original.IsInitial = table.IsInitial;
            await Task.Run(() => Database.SaveProfileTableAsync(original)).ConfigureAwait(false);
            // The result is the driver's answer to activating the profile; the database save above
            // does not affect it.
            var result = await _service.SetActiveProgramSettingsProfileAsync(Identifier, defaultProfile.Identifier).ConfigureAwait(false);
            return result.DriverSuccess;
        }

        /// <summary>
        /// Counts this program's profiles and blocks the caller until the database read completes.
        /// </summary>
        public int GetProgramCount() => GetAvailableProfilesAsync().GetAwaiter().GetResult().Count();

        public bool HasIntelOptimizedSetting() => Metadata.IsOptimizable;

        public bool IsOptimizable() => Metadata.IsOptimizable;

        /// <summary>
        /// Starts a recording with the active capture profile when none runs (as the tray keeps it),
        /// else stops the one that runs, through the capture screen's service, which then reads the
        /// tray's state again and tells the capture screen; the answer names the command sent.
        /// </summary>
        public async Task<TitanSDKPayload> TitanSDKCommandAsync()
        {
            var capture = ServiceLocator.GetService<ICaptureService>();
            // The capture service is initialized on first use.
            if (!await capture.Initialized())
            {
                await capture.InitializeCaptureItems();
            }
            // The recording state is read before deciding, so the toggle follows the tray's
            // current state rather than an old flag.
            await capture.SetCurrentRecordingState();
            bool start = !capture.IsRecording;
            if (start)
            {
                await capture.StartRecording();
            }
            else
            {
                await capture.StopRecording();
            }
            await capture.SetCurrentRecordingState();
            ServiceLocator.GetService<IMessenger>().Send(new CaptureRecordingChangedMessage());
            // Status tells whether the recording state now matches the request: starting and then
            // recording gives true, as does stopping and then not recording. The command is
            // LoadTitan when starting and TITAN_CMDID_INVALID when stopping.
            return new TitanSDKPayload { sdkCommand = start ? CaptureSDKCommand.LoadTitan : CaptureSDKCommand.TITAN_CMDID_INVALID, Status = capture.IsRecording == start };
        }

        private async Task<IProgramSettings> Save(ProgramProfileTable table, bool initial)
        {
            table.IsInitial = initial ? 1 : 0;
            table.GameName = Metadata.Name;
            table.ExecutableLocation = Metadata.ExecutablePath;
            // The program row is saved together with the profile. The returned profile identifier
            // is written back to the table, so the new ProgramSettings refers to the stored row.
            var ids = await Task.Run(() => Database.SaveSettingsAsync(new ProgramTable { Name = Metadata.Name, ProgramType = Metadata.ProgramType, ExecutablePath = Metadata.ExecutablePath }, table)).ConfigureAwait(false);
            table.Id = ids.ProfileId;
            // The new container is not added to the profile cache.
            return new ProgramSettings(_service, table);
        }

        private static ProgramProfileTable Copy(ProgramProfileTable source, string name)
        {
            // Only the nine 3D values below are carried over; everything else keeps NewTable's
            // values, and the copy is always USER_CREATED.
            var copy = ProgramSettings.NewTable(name, SettingsProfileType.USER_CREATED);
            copy.AntiAliasing = source.AntiAliasing;
            copy.AntiAliasingType = source.AntiAliasingType;
            copy.AntiAliasingSamplingLevel = source.AntiAliasingSamplingLevel;
            copy.AnisotropicFiltering = source.AnisotropicFiltering;
            copy.AnisotropicFilteringLevel = source.AnisotropicFilteringLevel;
            copy.TextureFilteringMode = source.TextureFilteringMode;
            copy.AdaptiveTessellation = source.AdaptiveTessellation;
            copy.VerticalSync = source.VerticalSync;
            copy.FramePacing = source.FramePacing;
            return copy;
        }
    }
}
