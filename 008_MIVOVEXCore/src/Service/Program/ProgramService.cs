/*
 * Keeps the program library in the store and drives the desktop bridge for it. Scanned or picked
 * programs become ProgramMetadata that AddProgramsAsync saves with their profiles.
 * SetActiveProgramSettingsProfileAsync runs the optimiser step, then the driver step, and marks
 * the profile active in the store only when both succeed. Global settings are read from and
 * written to both the store's global row and the bridge. Every store and bridge call is wrapped in
 * Task.Run with ConfigureAwait(false), so continuations, and the messenger messages sent after
 * them, run on pool threads. The class holds no state of its own: each call reads the store
 * afresh, so the lists and metadata it returns are snapshots.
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
using MIVOVEX.Core.Util;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Bridge.Game;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Model.Game;

namespace MIVOVEX.Core.Service.Program
{
    /// <summary>
    /// The library of games and programs in the store (ProgramTable, ProgramProfileTable) and what
    /// the tray does for them: a scan finds the installed games the optimiser knows (InvokeIGLOO),
    /// a profile is activated by the optimiser (optimized: apply, default: restore) and by the
    /// driver's 3D profile of the program (D3DSetGameProfile/D3DRemoveGameProfile); the global
    /// settings are the store's global profile with the driver's integer scaling
    /// (GlobalSettings_Get/Set_IntegerScaling). Bridge and store calls run off the caller's
    /// context: view models wait for some of them on the UI thread.
    /// </summary>
    public class ProgramService : IProgramService
    {
        /// <summary>
        /// Names given to the profiles that AddProgramsAsync and RescanForOptimization create.
        /// </summary>
        private const string DefaultProfileName = "Default";
        private const string OptimizedProfileName = "Optimized";

        /// <summary>
        /// Looked up anew on each use, so every call works with whatever store the database service
        /// holds at that moment.
        /// </summary>
        private static IDataAccess Database => ServiceLocator.GetService<IDatabaseService>().Database;

        #region ISettingsOwner
        /// <summary>
        /// Keeps the container's values in the store; the global ones also go to the driver, a
        /// program's active profile to its 3D profile.
        /// </summary>
        public async Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null)
        {
            // Throws InvalidCastException for any container that is not a ProgramSettings.
            var settings = (ProgramSettings)container;
            // The row keeps the activation the store holds now, which may have changed since it was read.
            int active = await GetActiveProgramSettingsProfileIdentifierAsync(settings.Table.ProgramId).ConfigureAwait(false);
            // Writing back the current flag means this save neither activates nor deactivates the
            // profile; with no active profile the lookup gives -1, which matches no identifier, so
            // IsActive becomes 0.
            settings.Table.IsActive = active == settings.Identifier ? 1 : 0;
            await Task.Run(() => Database.SaveProfileTableAsync(settings.Table)).ConfigureAwait(false);
            // The global row is recognised by its profile name, not by its program id.
            if (settings.Table.ProfileName == PresetProgramSettings.GLOBAL)
            {
                // The global profile is the one row of no program.
                settings.Table.Id = (await Task.Run(() => Database.GetProfileInfoForProgramAsync(0)).ConfigureAwait(false)).First(x => x.Name == PresetProgramSettings.GLOBAL).Identifier;
                // Supported is always sent as true, whatever GlobalSettings_Get_IntegerScaling
                // reported.
                var payload = new GlobalSettingsPayload
                {
                    PixelScaling = new PixelScalingData { Supported = true, ScalingMode = settings.PixelScaling },
                    AdaptiveTessellation = settings.AdaptiveTessellation
                };
                var reply = await Call<GlobalSettingReturnPayload>(BridgeCommand.GlobalSettings_Set_IntegerScaling, payload).ConfigureAwait(false);
                // The changed-setting message goes out whether or not the bridge call succeeded.
                ServiceLocator.GetService<IMessenger>().Send(new OnChangedGlobalSetting());
                // True only when the bridge answered and the driver's status is true.
                return reply.IsSuccess && reply.Payload.status;
            }
            // A user-created profile reaches the driver only while it is the active one; other
            // profile types and inactive profiles stop at the store save and return true.
            if (settings.Type == SettingsProfileType.USER_CREATED && active == settings.Identifier)
            {
                return await SetDriverProfile(settings.Table).ConfigureAwait(false);
            }
            return true;
        }

        /// <summary>
        /// The options come from the setting itself; neither the store nor the bridge is asked.
        /// </summary>
        public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => Task.FromResult(setting.Options);

        // No GPU cost is known for a 3D setting here.
        public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => Task.FromResult(0);

        /// <summary>
        /// Nothing to set up: all state is read from the store on demand.
        /// </summary>
        public void InitializeComponent()
        {
        }
        #endregion

        public async Task<IGlobalSettings> GetGlobalSettingsAsync()
        {
            // Program id 0 holds the global profile, and its row is picked by name.
            var row = (await Task.Run(() => Database.GetProfileInfoForProgramAsync(0)).ConfigureAwait(false)).FirstOrDefault(x => x.Name == PresetProgramSettings.GLOBAL);
            // Without a stored global row, a new table from NewTable is used and not saved here;
            // ApplySettingsAsync saves it later.
            var table = row != null
                ? await Task.Run(() => Database.GetProfileDataForProgramAsync(row.Identifier)).ConfigureAwait(false)
                : ProgramSettings.NewTable(PresetProgramSettings.GLOBAL, SettingsProfileType.CUSTOM_DEFAULT);
            var settings = new ProgramSettings(this, table, global: true);
            // Bridge values override the table's values for pixel scaling and tessellation; when
            // the call fails, those settings keep what the ProgramSettings built from the table
            // gave them.
            var reply = await Call<GlobalSettingsPayload>(BridgeCommand.GlobalSettings_Get_IntegerScaling).ConfigureAwait(false);
            if (reply.IsSuccess)
            {
                // A reply without PixelScaling gives mode 0 and marks the scaling setting
                // unsupported.
                settings.PixelScaling = reply.Payload.PixelScaling?.ScalingMode ?? 0;
                settings.GetSetting(SettingType.Global_Pixel_Scaling_Mode).IsSupported = reply.Payload.PixelScaling?.Supported == true;
                settings.AdaptiveTessellation = reply.Payload.AdaptiveTessellation;
            }
            return settings;
        }

        public async Task<IEnumerable<IProgramMetadata>> GetAvailableProgramsAsync(ProgramType type = ProgramType.Shortcut)
        {
            var programs = await Task.Run(() => Database.GetAllProgramsDataAsync(type)).ConfigureAwait(false);
            var result = new List<IProgramMetadata>();
            foreach (var program in programs)
            {
                // One store read per program, so the cost grows with the size of the library.
                var active = (await Task.Run(() => Database.GetProfileDataForProgramAsync(program.ActiveProfileId)).ConfigureAwait(false));
                // An Id of 0 or below counts as no active profile, and the name is left null.
                result.Add(new ProgramMetadata(program, active.Id > 0 ? active.ProfileName : null));
            }
            return result;
        }

        public async Task<IProgramItem> GetProgramAsync(int programIdentifier)
        {
            // Games are searched before programs, and the first match wins. Each pass reads the
            // whole list again, so one lookup costs up to two full reads. Shortcut entries are
            // never searched.
            foreach (ProgramType type in new[] { ProgramType.Game, ProgramType.Program })
            {
                var meta = (await GetAvailableProgramsAsync(type).ConfigureAwait(false)).FirstOrDefault(x => x.Identifier == programIdentifier);
                if (meta != null)
                {
                    return new ProgramItem(this, meta);
                }
            }
            // Null when neither list holds the id.
            return null;
        }

        public async Task<int> GetActiveProgramSettingsProfileIdentifierAsync(int programIdentifier)
        {
            var profiles = await Task.Run(() => Database.GetProgramProfileDataAsync(programIdentifier)).ConfigureAwait(false);
            // Gives -1 when no profile is flagged active; with several flagged, the first one the
            // store returns wins.
            return profiles.FirstOrDefault(x => x.profileData.IsActive == 1)?.profileData.Id ?? -1;
        }

        /// <summary>
        /// The optimiser applies its settings for the optimized profile and restores the game's own
        /// for another after it; a user's profile becomes the program's 3D profile, which another profile
        /// removes. The store keeps the profile active once that succeeded.
        /// </summary>
        public async Task<GameReturnValues> SetActiveProgramSettingsProfileAsync(int programIdentifier, int profileIdentifier)
        {
            var result = new GameReturnValues();
            var item = (ProgramItem)await GetProgramAsync(programIdentifier).ConfigureAwait(false);
            var table = await Task.Run(() => Database.GetProfileDataForProgramAsync(profileIdentifier)).ConfigureAwait(false);
            // Nothing is changed when the program is unknown, the profile is missing, or the
            // profile belongs to another program.
            if (item == null || table.Id <= 0 || table.ProgramId != programIdentifier)
            {
                return result;
            }
            bool optimized = table.ProfileType == SettingsProfileType.INTEL_OPTIMIZED;
            // Starts true, so programs that skip the optimiser step do not fail on it.
            result.OptimizationSuccess = true;
            // The game's own settings come back only where the optimiser's were applied.
            if (item.Metadata.TELVIRIXGameId != null && (optimized || item.Metadata.IsIntelOptimizationActive))
            {
                var reply = await Igloo(optimized ? TELVIRIX_IGLOO_BridgeType.ApplySettings : TELVIRIX_IGLOO_BridgeType.RestoreSettings, item.Metadata).ConfigureAwait(false);
                result.OptimizationSuccess = reply.IsSuccess && reply.Payload.Success;
                // When the bridge call itself fails, ErrorCode stays 0 and ErrorMessage stays
                // null; only OptimizationSuccess reports the failure.
                result.ErrorCode = reply.IsSuccess ? reply.Payload.ErrorCode : 0;
                result.ErrorMessage = reply.IsSuccess ? reply.Payload.ErrorMessage : null;
            }
            // The driver step runs even after a failed optimiser step. Any profile type other than
            // USER_CREATED, the optimized one included, removes the program's 3D profile.
            bool driver = table.ProfileType == SettingsProfileType.USER_CREATED
                ? await SetDriverProfile(table).ConfigureAwait(false)
                : await RemoveDriverProfile(item.Metadata.ExecutablePath).ConfigureAwait(false);
            // DriverSuccess means both steps succeeded, not only the driver step.
            result.DriverSuccess = driver && result.OptimizationSuccess;
            if (result.DriverSuccess)
            {
                // Only now is the store changed. After a failure the store keeps the previous
                // profile active, even where the optimiser has already applied or restored
                // settings.
                await Task.Run(() => Database.SaveActiveProfileAsync(programIdentifier, profileIdentifier, optimized)).ConfigureAwait(false);
            }
            return result;
        }

        /// <summary>
        /// Not async, so the exception is thrown on the call itself rather than through a returned
        /// task.
        /// </summary>
        public Task<GameReturnValues> SetInitialProgramSettingsProfileAsync(int programIdentifier, int profileIdentifier) => throw new NotSupportedException();

        public Task<SettingInformation> GetCustomSettingInformationAsync(ISetting setting) => throw new NotSupportedException();

        public Task<bool> DemoGamesPresent() => Task.Run(() => Database.DemoGamesPresentAsync());

        /// <summary>The installed games the optimiser detects that the library does not hold yet.</summary>
        public async Task<IEnumerable<IProgramMetadata>> ScanForProgramsAsync(bool bEnableTestGames)
        {
            var reply = await Igloo(TELVIRIX_IGLOO_BridgeType.Detect, null).ConfigureAwait(false);
            // A failed call or a missing list yields no programs rather than an error.
            if (!reply.IsSuccess || reply.Payload.DetectedGameLists == null)
            {
                return Enumerable.Empty<IProgramMetadata>();
            }
            // Ids are compared as text: TitleId 101 matches a stored "101", but a stored "0101"
            // would not.
            var known = (await GetAvailableProgramsAsync(ProgramType.Game).ConfigureAwait(false)).Select(x => x.TELVIRIXGameId).ToList();
            // Only entries flagged Detected are offered. The executable also serves as the icon
            // source. The new table has no Id, so Identifier is set when AddProgramsAsync saves
            // it.
            return reply.Payload.DetectedGameLists
                .Where(x => x.Detected && !known.Contains(x.TitleId.ToString()))
                .Select(x => (IProgramMetadata)new ProgramMetadata(new ProgramTable
                {
                    Name = x.GameName,
                    ProgramType = ProgramType.Game,
                    ExecutablePath = x.EXEPath,
                    IconSourcePath = x.EXEPath,
                    TELVIRIXGameID = x.TitleId.ToString(),
                    IsOptimizable = x.Optimizable ? 1 : 0
                }))
                .ToList();
        }

        /// <summary>The program the user picks; none when the pick is cancelled.</summary>
        public async Task<IEnumerable<IProgramMetadata>> GetManualProgramsToAddAsync(ProgramType programType)
        {
            // Only .exe files are offered. This await keeps the caller's context, unlike the store
            // calls.
            string path = await ServiceLocator.GetService<IStoragePickerLoader>().ManualAddProgram(new[] { ".exe" });
            if (string.IsNullOrEmpty(path))
            {
                return Enumerable.Empty<IProgramMetadata>();
            }
            // The name is the file name without its extension: C:\Games\foo.exe gives foo.
            return new IProgramMetadata[]
            {
                new ProgramMetadata(new ProgramTable { Name = Path.GetFileNameWithoutExtension(path), ProgramType = programType, ExecutablePath = path, IconSourcePath = path })
            };
        }

        /// <summary>
        /// Manual and automatic adds share one path, so duplicates are checked the same way for
        /// both.
        /// </summary>
        public Task AddManualProgramsAsync(IEnumerable<IProgramMetadata> programsToAdd) => AddProgramsAsync(programsToAdd);

        public Task AddAutoProgramsAsync(IEnumerable<IProgramMetadata> programsToAdd, bool scannedForUpdates) => AddProgramsAsync(programsToAdd);

        /// <summary>Each program with its profiles out of the store and its 3D profile out of the driver.</summary>
        public async Task<bool> RemoveProgramsAsync(IEnumerable<IProgramMetadata> programsToRemove)
        {
            // Counts only the program deletes; the results of the driver removal and of each
            // profile delete do not change it.
            bool removed = true;
            foreach (var program in programsToRemove)
            {
                // The driver profile is addressed by the executable's file name alone, so programs
                // in different folders with the same file name reach the same driver profile.
                await RemoveDriverProfile(program.ExecutablePath).ConfigureAwait(false);
                foreach (var profile in await Task.Run(() => Database.GetProfileInfoForProgramAsync(program.Identifier)).ConfigureAwait(false))
                {
                    await Task.Run(() => Database.DeleteProgramProfileAsync(profile.Identifier)).ConfigureAwait(false);
                }
                // With &= the loop goes on after a failed delete; the result is false if any
                // program delete failed.
                removed &= await Task.Run(() => Database.DeleteProgramAsync(program.Identifier)).ConfigureAwait(false);
            }
            return removed;
        }

        /// <summary>Activates the optimized profile of every game that has one.</summary>
        public async Task<bool> OptimizeAllGames()
        {
            bool optimized = true;
            foreach (var game in await GetAvailableProgramsAsync(ProgramType.Game).ConfigureAwait(false))
            {
                // A result of 0 or below counts as no optimized profile.
                int profileId = await new ProgramItem(this, game).GetIntelOptimizedSettingIdAsync().ConfigureAwait(false);
                if (profileId > 0)
                {
                    // Games are switched one at a time, and later games still run after a failure;
                    // the result is false if any switch failed.
                    optimized &= (await SetActiveProgramSettingsProfileAsync(game.Identifier, profileId).ConfigureAwait(false)).DriverSuccess;
                }
            }
            return optimized;
        }

        public Task<bool> ExecuteExternalExecPaths(string path) => throw new NotSupportedException();

        /// <summary>
        /// Asks the optimiser again: a game of the library it can now optimise gets its optimized
        /// profile; the games changed are shown.
        /// </summary>
        public async Task RescanForOptimization()
        {
            var reply = await Igloo(TELVIRIX_IGLOO_BridgeType.ReScan, null).ConfigureAwait(false);
            if (!reply.IsSuccess || reply.Payload.DetectedGameLists == null)
            {
                return;
            }
            var updated = new List<IProgramMetadata>();
            foreach (var game in await GetAvailableProgramsAsync(ProgramType.Game).ConfigureAwait(false))
            {
                // A game matches by its TitleId text, and only while the optimiser now reports it
                // optimisable.
                var found = reply.Payload.DetectedGameLists.FirstOrDefault(x => x.TitleId.ToString() == game.TELVIRIXGameId && x.Optimizable);
                // Games that already have an optimized profile (id 0 or above) are left alone, so
                // a second rescan adds no second profile.
                if (found != null && await new ProgramItem(this, game).GetIntelOptimizedSettingIdAsync().ConfigureAwait(false) < 0)
                {
                    // The row is rebuilt from the metadata, not read from the store, and saved
                    // with IsOptimizable set.
                    var table = await GetProgramTableFromMetaData(game).ConfigureAwait(false);
                    table.IsOptimizable = 1;
                    await Task.Run(() => Database.SaveProgramInfoAsync(table)).ConfigureAwait(false);
                    game.IsOptimizable = true;
                    // Built after game.IsOptimizable is set, so the new ProgramItem sees the
                    // updated flag.
                    await new ProgramItem(this, game).CreateOptimizedProfileAsync(OptimizedProfileName).ConfigureAwait(false);
                    updated.Add(game);
                }
            }
            // No message and no dialog when nothing changed.
            if (updated.Any())
            {
                ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
                await ServiceLocator.GetService<IUIDialogService>().ShowRescanForUpdateDetails(updated).ConfigureAwait(false);
            }
        }

        public Task<bool> GetGlobalSettingsFromDriverAsync() => throw new NotSupportedException();

        public async Task<bool> UpdateGameName(IProgramMetadata data, string name)
        {
            // The table is built from the metadata, not read from the store.
            var table = await GetProgramTableFromMetaData(data).ConfigureAwait(false);
            bool renamed = await Task.Run(() => Database.UpdateGameNameAsync(table, name)).ConfigureAwait(false);
            if (renamed)
            {
                // The metadata is renamed only once the store has accepted the name, so a failure
                // leaves both unchanged.
                data.Name = name;
            }
            return renamed;
        }

        /// <summary>
        /// The tray copies the picked art into the program's folder of the app's data, which the app
        /// makes; the art it replaces there goes.
        /// </summary>
        public async Task<bool> SaveCustomArtToLocalStateAsync(string sourceFile, string targetDir, string targetFile, string oldImage)
        {
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(targetDir);
            // Old art is deleted only when it lies directly in targetDir under another name. With
            // targetFile b.png, targetDir\a.png is deleted and targetDir\b.png is kept. The folder
            // test is plain string equality, so a trailing separator or a different letter case
            // counts as another folder.
            if (oldImage != null && Path.GetDirectoryName(oldImage) == targetDir && Path.GetFileName(oldImage) != targetFile)
            {
                // The old file goes before the bridge copies the new one, so a failed copy leaves
                // neither in place.
                File.Delete(oldImage);
            }
            // targetFile is not sent; the bridge receives only the source and the folder.
            var reply = await Call<ChangeGameArtResult>(BridgeCommand.Game_SaveCustomArt, new ChangeGameArtPayload { SourcePath = sourceFile, Directory = targetDir }).ConfigureAwait(false);
            return reply.IsSuccess && reply.Payload.IsSuccess;
        }

        public async Task<bool> UpdateGameArtInDatabase(IProgramMetadata data, string path)
        {
            var table = await GetProgramTableFromMetaData(data).ConfigureAwait(false);
            bool updated = await Task.Run(() => Database.UpdateGameArtAsync(table, path)).ConfigureAwait(false);
            // Only a ProgramMetadata has its icon path updated; other IProgramMetadata types keep
            // the old path even on success.
            if (updated && data is ProgramMetadata meta)
            {
                meta.IconSourcePath = path;
            }
            return updated;
        }

        /// <summary>
        /// Returns a completed task without reading the store, so the row's fields not set here
        /// keep ProgramTable's defaults.
        /// </summary>
        public Task<ProgramTable> GetProgramTableFromMetaData(IProgramMetadata Metadata) => Task.FromResult(new ProgramTable
        {
            Id = Metadata.Identifier,
            Name = Metadata.Name,
            ProgramType = Metadata.ProgramType,
            ExecutablePath = Metadata.ExecutablePath,
            IconSourcePath = Metadata.IconSourcePath,
            TELVIRIXGameID = Metadata.TELVIRIXGameId,
            IsOptimizable = Metadata.IsOptimizable ? 1 : 0,
            IsIntelOptimized = Metadata.IsIntelOptimizationActive ? 1 : 0,
            IsDemoGame = Metadata.IsDemoGame ? 1 : 0
        });

        /// <summary>
        /// Each program into the store with its default profile, active, and for a game the
        /// optimiser can optimise its optimized profile. One the library holds already (by name
        /// or executable) replaces it only where the user says so, once for all when asked.
        /// </summary>
        private async Task AddProgramsAsync(IEnumerable<IProgramMetadata> programs)
        {
            var known = new List<IProgramMetadata>();
            // Only Game and Program entries are checked for duplicates.
            foreach (ProgramType type in new[] { ProgramType.Game, ProgramType.Program })
            {
                known.AddRange(await GetAvailableProgramsAsync(type).ConfigureAwait(false));
            }
            // A program counts as a duplicate when its name or its executable path equals a stored
            // one. A foo.exe picked from another folder still matches a stored program named foo.
            var twice = programs.Where(x => known.Any(k => k.Name == x.Name || k.ExecutablePath == x.ExecutablePath)).ToList();
            // Null means ask for each duplicate; once the user chooses apply-to-all, it holds that
            // answer for every later duplicate.
            bool? replaceAll = null;
            foreach (var program in programs)
            {
                if (twice.Contains(program))
                {
                    bool replace = replaceAll ?? false;
                    if (replaceAll == null)
                    {
                        // Item1 is whether to replace and Item2 whether to keep that answer for
                        // the rest; twice.Count gives the dialog the number of duplicates.
                        var answer = await ServiceLocator.GetService<IUIDialogService>().ShowReplaceProgramDialog(program, twice.Count).ConfigureAwait(false);
                        replace = answer.Item1;
                        replaceAll = answer.Item2 ? replace : null;
                    }
                    if (!replace)
                    {
                        continue;
                    }
                }
                var table = await GetProgramTableFromMetaData(program).ConfigureAwait(false);
                // The store's identifier is written back to the metadata, so the profiles created
                // next are attached to it.
                program.Identifier = await Task.Run(() => Database.SaveProgramInfoAsync(table)).ConfigureAwait(false);
                var item = new ProgramItem(this, program);
                var initial = (ProgramSettings)await item.CreateProfileAsync(DefaultProfileName, true).ConfigureAwait(false);
                if (program.IsOptimizable)
                {
                    await item.CreateOptimizedProfileAsync(OptimizedProfileName).ConfigureAwait(false);
                }
                // The default profile is made active last, even for an optimisable game, with the
                // optimized flag false.
                await Task.Run(() => Database.SaveActiveProfileAsync(program.Identifier, initial.Identifier, false)).ConfigureAwait(false);
            }
            // Sent once per batch, even when every program was skipped.
            ServiceLocator.GetService<IMessenger>().Send(new ProgramsChangedMessage());
        }

        private static async Task<bool> SetDriverProfile(ProgramProfileTable table)
        {
            // The whole profile row is the payload; false when the bridge fails or the driver
            // reports status false.
            var reply = await Call<D3DDriverPayload>(BridgeCommand.D3DSetGameProfile, table).ConfigureAwait(false);
            return reply.IsSuccess && reply.Payload.Status;
        }

        /// <summary>The driver keeps a program's 3D profile under its executable's file name.</summary>
        private static async Task<bool> RemoveDriverProfile(string executablePath)
        {
            // Without an executable there is nothing to remove, and that counts as success.
            if (string.IsNullOrEmpty(executablePath))
            {
                return true;
            }
            var reply = await Call<D3DDeleteDriverPayload>(BridgeCommand.D3DRemoveGameProfile, new ProgramProfileTable { ProfileName = Path.GetFileName(executablePath) }).ConfigureAwait(false);
            return reply.IsSuccess && reply.Payload.Status;
        }

        /// <summary>
        /// Detect and ReScan pass no game. For a game, TitleId comes from int.Parse of
        /// TELVIRIXGameId, which throws on null or non-numeric text before any bridge call.
        /// </summary>
        private static Task<DesktopBridgeResponse<IGLOOBridgeReturnPayload>> Igloo(TELVIRIX_IGLOO_BridgeType type, IProgramMetadata game) =>
            Call<IGLOOBridgeReturnPayload>(BridgeCommand.InvokeIGLOO, new IGLOORequestPayload
            {
                BridgeType = type,
                GameInfo = game == null ? null : new IGLOOGameInfo { TitleId = int.Parse(game.TELVIRIXGameId), EXEPath = game.ExecutablePath }
            });

        /// <summary>
        /// Every bridge call runs on the thread pool, off the caller's thread.
        /// </summary>
        private static Task<DesktopBridgeResponse<T>> Call<T>(BridgeCommand command, object payload = null) where T : new() =>
            Task.Run(() => DesktopBridgeUtil.Call<T>(command, payload));
    }
}
