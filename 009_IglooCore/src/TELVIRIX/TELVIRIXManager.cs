using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using Igloo.Core.Common;
using Igloo.Core.Data;
using Igloo.Core.Data.Database;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using Igloo.Core.IO;
using Igloo.Core.WIN32;
using Storage = Igloo.Core.IO.Storage;
using Newtonsoft.Json;

namespace Igloo.Core.TELVIRIX
{
    /// <summary>
    /// Facade over the data provider, the detector library and the per-game wrapper libraries.
    /// Every public entry point returns a ReturnCode cast to IntPtr, catches exceptions itself and
    /// maps them to UNKNOWN_ERROR, so callers across a process boundary only ever see status codes.
    /// </summary>
    public class TELVIRIXManager
    {
        private TelvirixConfiguration TELVIRIXConfiguration { get; }
        /// <summary>
        /// Set on construction only for ForceOffline; otherwise it becomes true once any download
        /// or game lookup reports USING_OFFLINE_DATA. It is never reset to false, so one offline
        /// result marks every later result on this instance as offline.
        /// </summary>
        private bool UsingOfflineData { get; set; }

        /// <summary>
        /// TELVIRIXManager construcotr
        /// </summary>
        public TELVIRIXManager()
        {
            TELVIRIXConfiguration = new TelvirixConfiguration();
            CreateBasicStructure();
        }

        public TELVIRIXManager(TelvirixConfiguration telvirixConfiguration)
        {
            TELVIRIXConfiguration = telvirixConfiguration;
            // The parameterless constructor skips this check, so a default instance starts in
            // online mode until a download falls back.
            UsingOfflineData = TELVIRIXConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline;
            CreateBasicStructure();
        }

        /// <summary>
        /// Exposes method to list supported games to external process
        /// </summary>
        /// <param name="supportedGames"></param>
        /// <returns></returns>
        public IntPtr ListSupportedGames(out List<object> supportedGames)
        {
            supportedGames = new List<object>();
            try
            {
                DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
                IntPtr result = dataProvider.GetAllGames(out var games);
                if (result.IsError()) return result;
                // Games are boxed to object so every list-returning entry point has the same shape
                // for the external caller and for JSON serialisation.
                supportedGames = games.Select(s => (object) s).ToList();

                // Any non-error code from GetAllGames, including USING_OFFLINE_DATA, is flattened
                // to OK here.
                return (IntPtr) (int) ReturnCode.OK;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to list supported games to external process
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <returns></returns>
        public IntPtr ListSupportedGames(string cacheFilePath)
        {
            IntPtr ret = ListSupportedGames(out var games);
            // The cache file is written even when the lookup failed; in that case it holds the
            // empty list set at the start, so callers must check the return code before trusting
            // the file.
            SaveToCacheFile(cacheFilePath, games);

            return ret;
        }

        /// <summary>
        /// Exposes method to run an external exe
        /// </summary>
        /// <param name="executablePath"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public IntPtr RunExternalExecutable(string executablePath, string arguments) =>
            Windows.RunExternalExecutable(executablePath, arguments);

        /// <summary>
        /// Exposes method to run an external exe with no arguments (the runner drops a blank one)
        /// </summary>
        public IntPtr RunExternalExecutable(string executablePath) => RunExternalExecutable(executablePath, null);

        /// <summary>
        /// Exposes method to initialize offline package to external process
        /// </summary>
        /// <param name="offlinePackageZipPath">Offline package zip file path</param>
        /// <returns></returns>
        public IntPtr InitializeOfflinePackage(string offlinePackageZipPath)
        {
            if (!File.Exists(offlinePackageZipPath))
            {
                Logger.Error($"Can't find zip file in location: {offlinePackageZipPath}");
                return (IntPtr) (int) ReturnCode.OFFLINE_PACKAGE_FILE_NOT_FOUND;
            }

            // A fresh GUID folder per call keeps concurrent or leftover extractions from mixing
            // files.
            string tempDir = Path.Combine(TELVIRIXConfiguration.TempDirPath, Guid.NewGuid().ToString());
            Logger.Info($"Extracting offline package zip file");
            try
            {
                Zip.Extract(offlinePackageZipPath, tempDir, false);
            }
            catch (IOException ioException)
            {
                Logger.Error("I/O error while extracting offline package:");
                Logger.Error(ioException.Message);
                // The partial extraction is removed on every failure path so no half-written
                // package stays under the temp folder.
                Storage.ClearDirectory(tempDir, true);

                return (IntPtr) (int) ReturnCode.EXTRACTION_OFFLINE_PACKAGE_IO_EXCEPTION;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Logger.Error($"Unauthorized access while extracting offline package:");
                Logger.Error(unauthorizedAccessException.Message);
                Storage.ClearDirectory(tempDir, true);

                return (IntPtr) (int) ReturnCode.EXTRACTION_OFFLINE_PACKAGE_UNAUTHORIZED_EXCEPTION;
            }
            catch (Exception ex)
            {
                Logger.Error($"Unknown error while extracting offline package:");
                Logger.Error(ex.Message);
                Storage.ClearDirectory(tempDir, true);

                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }

            // The detector is copied before the database; if the detector copy fails, the database
            // step never runs.
            IntPtr detectorCopyResult = CopyOfflineFile(tempDir, TELVIRIXConfiguration.DetectorPath);
            // On a copy failure the method returns before the cleanup below, so the extracted
            // folder stays in the temp directory.
            if (detectorCopyResult.IsError()) return detectorCopyResult;

            // The zip must contain files whose names match the file names of DetectorPath and
            // DbLocation, because CopyOfflineFile looks up the source by the destination's file
            // name.
            IntPtr dbCopyResult = CopyOfflineFile(tempDir, TELVIRIXConfiguration.CredentialManager.DbLocation);
            if (dbCopyResult.IsError()) return dbCopyResult;

            Logger.Verbose("Cleaning temporary directory");
            Storage.ClearDirectory(tempDir, true);

            return (IntPtr) (int) ReturnCode.OK;
        }

        /// <summary>
        /// Exposes method to get local core package version to external process
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public IntPtr GetLocalCorePackageVersion(out int version)
        {
            // Zero is what the caller and the cache file receive when the lookup throws.
            version = 0;
            try
            {
                DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
                return dataProvider.GetLocalCorePackageVersion(out version);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to get local core package version to external process
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <returns></returns>
        public IntPtr GetLocalCorePackageVersion(string cacheFilePath)
        {
            IntPtr ret = GetLocalCorePackageVersion(out var version);
            SaveToCacheFile(cacheFilePath, version);

            return ret;
        }

        /// <summary>
        /// Exposes method to set local core package version to external process
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public IntPtr SetLocalCorePackageVersion(int version)
        {
            try
            {
                DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
                return dataProvider.SetLocalCorePackageVersion(version);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to set local core package version to external process
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public IntPtr SetLocalCorePackageVersion(string version) => SetLocalCorePackageVersion(Convert.ToInt32(version));

        /// <summary>
        /// Exposes method to get current core package version to external process
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public IntPtr GetCurrentCorePackageVersion(out int version)
        {
            version = 0;
            try
            {
                DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
                return dataProvider.GetCurrentCorePackageVersion(out version);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to get current core package version to external process
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <returns></returns>
        public IntPtr GetCurrentCorePackageVersion(string cacheFilePath)
        {
            IntPtr ret = GetCurrentCorePackageVersion(out var version);
            SaveToCacheFile(cacheFilePath, version);

            return ret;
        }

        private void SaveToCacheFile(string cacheFilePath, object supportedGames)
        {
            // Overwrites any existing file. Serialising a null value writes the JSON literal null.
            File.WriteAllText(cacheFilePath, JsonConvert.SerializeObject(supportedGames));
        }

        /// <summary>
        /// Logs the outcome and switches the instance into offline mode when the provider fell back
        /// to offline data. Error results do not change the flag.
        /// </summary>
        private void CheckDownloadResult(IntPtr result)
        {
            if (result.IsError()) Logger.Error($"Update unsuccessful, exited with code: {result}");
            else if (result.Is(ReturnCode.USING_OFFLINE_DATA))
            {
                Logger.Warning("Using offline data");
                UsingOfflineData = true;
            }
            else Logger.Info("Download successful");
        }

        /// <summary>
        /// The destinationDir parameter is a full destination file path, not a directory; its file
        /// name is also the name looked up inside the extracted package.
        /// </summary>
        private IntPtr CopyOfflineFile(string tempDir, string destinationDir)
        {
            string fileName = Path.GetFileName(destinationDir);
            // An existing file is kept and counted as success, so an offline package never
            // overwrites a detector or database that is already installed.
            if (File.Exists(destinationDir))
            {
                Logger.Warning($"{fileName} already exist. File won't be overriden");
                return (IntPtr) (int) ReturnCode.OK;
            }

            Logger.Verbose($"Moving {fileName} to {destinationDir}");
            try
            {
                Storage.MoveFile(Path.Combine(tempDir, fileName), destinationDir, false);
            }
            catch (IOException ioException)
            {
                Logger.Error($"I/O error while copying {fileName}:");
                Logger.Error(ioException.Message);
                return (IntPtr) (int) ReturnCode.EXTRACTION_OFFLINE_PACKAGE_IO_EXCEPTION;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Logger.Error($"Unauthorized access while extracting {fileName}:");
                Logger.Error(unauthorizedAccessException.Message);

                return (IntPtr) (int) ReturnCode.EXTRACTION_OFFLINE_PACKAGE_UNAUTHORIZED_EXCEPTION;
            }
            catch (Exception ex)
            {
                Logger.Error($"Unknown error while extracting {fileName}:");
                Logger.Error(ex.Message);

                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }

            Logger.Info($"{fileName} moved successfully");
            return (IntPtr) (int) ReturnCode.OK;
        }

        /// <summary>
        /// Creates neccessary directories structure
        /// </summary>
        private void CreateBasicStructure()
        {
            // Runs in both constructors, so every folder later used for downloads, temp extraction
            // and cache files exists before any entry point runs.
            Storage.CreateDirIfNotExists(TELVIRIXConfiguration.StorageDirPath);

            Storage.CreateDirIfNotExists(TELVIRIXConfiguration.WrappersDirPath);

            Storage.CreateDirIfNotExists(TELVIRIXConfiguration.ProfilesDirPath);

            Storage.CreateDirIfNotExists(TELVIRIXConfiguration.DetectorDirPath);

            Storage.CreateDirIfNotExists(TELVIRIXConfiguration.TempDirPath);

            Storage.CreateDirIfNotExists(TELVIRIXConfiguration.CacheDirPath);
        }

        /// <summary>
        /// Verifies status of all games provided in the list of games
        /// and saves the verification result in <see cref="Game"/> model
        /// </summary>
        /// <param name="games">List of games to verify</param>
        /// <returns></returns>
        private IntPtr VerifyTelvirixStatus(ref List<Game> games)
        {
            DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
            // The simulated platform id, when set, takes priority over the detected processor, so
            // profile availability can be checked for another platform.
            string platformId = TELVIRIXConfiguration.SimulatedPlatformId ?? SystemInfo.GetProcessorData().ApiPlatformId;

            // availableList is indexed by TitleId below. It must hold an entry for every game
            // passed in, or the indexer throws and the exception propagates to the caller.
            IntPtr profileAvailabilityResult = dataProvider.CheckAllGamesProfileAvailability(out var availableList, games, platformId);
            if (profileAvailabilityResult.IsError()) return profileAvailabilityResult;

            foreach (Game game in games)
                game.TelvirixStatus = (int) (availableList[game.TitleId] ? TelvirixStatus.Optimizable : TelvirixStatus.NotOptimizable);

            // In offline mode the new statuses are not written back to the database; only online
            // results are persisted.
            if (profileAvailabilityResult.Is(ReturnCode.USING_OFFLINE_DATA)) return profileAvailabilityResult;

            return dataProvider.UpdateGames(games);
        }

        /// <summary>
        /// Exposes method to find a single game to external process
        /// </summary>
        /// <param name="id">titleId of the game</param>
        /// <returns>Status code</returns>
        public IntPtr DetectGame(int id)
        {
            IntPtr result = InvokeDetectionMethod(id, "DetectGame");
            return DetermineDetectionReturnCode(result);
        }

        /// <summary>
        /// Exposes method to find a single game to external process
        /// </summary>
        /// <param name="id">titleId of the game</param>
        /// <returns>Status code</returns>
        public IntPtr DetectGame(string id) => DetectGame(Convert.ToInt32(id));

        /// <summary>
        /// Exposes method to confirm a single game exists on user system 
        /// </summary>
        /// <param name="id">titleId of the game</param>
        /// <returns></returns>
        public IntPtr ConfirmGameDetection(int id)
        {
            IntPtr result = InvokeDetectionMethod(id, "ConfirmGameDetection");
            return DetermineDetectionReturnCode(result);
        }

        /// <summary>
        /// Exposes method to confirm a single game exists on user system 
        /// </summary>
        /// <returns></returns>
        public IntPtr ConfirmGameDetection(string id) => ConfirmGameDetection(Convert.ToInt32(id));

        /// <summary>
        /// Exposes method to detect all games to external process
        /// </summary>
        /// <param name="detectedGames">Parsed result of detection library's result</param>
        /// <returns></returns>
        public IntPtr DetectGames(out List<object> detectedGames)
        {
            detectedGames = new List<object>();
            bool usingOfflineData = false;

            try
            {
                IntPtr preparationResult = PrepareDetector(out var detectorLibLoader);
                if (preparationResult.IsError()) return preparationResult;

                // The offline flag is kept in a local variable and returned as
                // GAME_DETECTED_USING_OFFLINE_DATA; it does not set UsingOfflineData.
                if (preparationResult.Is(ReturnCode.USING_OFFLINE_DATA)) usingOfflineData = true;

                DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
                IntPtr getAllGamesResult = dataProvider.GetAllGames(out var games);
                if (getAllGamesResult.IsError()) return getAllGamesResult;

                if (getAllGamesResult.Is(ReturnCode.USING_OFFLINE_DATA)) usingOfflineData = true;

                foreach (Game game in games)
                {
                    // An exact type check, so instances of types derived from Game are not passed
                    // to the detector.
                    if (game.GetType() != typeof(Game)) continue;
                    // Per-game detection results are ignored; the outcome is read back afterwards
                    // through ListDetectedGames, presumably from what the detector stored.
                    LibLoader.InvokeMethod(detectorLibLoader, "DetectGame", game.TitleId);
                }

                // On an error, detectedGames keeps the empty list from ListDetectedGames and the
                // detection work is not reported.
                IntPtr listResult = ListDetectedGames(out detectedGames);
                if (listResult.IsError()) return listResult;

                return (IntPtr) (int) (usingOfflineData ? ReturnCode.GAME_DETECTED_USING_OFFLINE_DATA : ReturnCode.OK);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to detect all games to external process
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <returns></returns>
        public IntPtr DetectGames(string cacheFilePath)
        {
            IntPtr ret = DetectGames(out var games);
            SaveToCacheFile(cacheFilePath, games);

            return ret;
        }

        /// <summary>
        /// Exposes method to list all detected games to external process
        /// </summary>
        /// <param name="detectedGames">Parsed result of detection library's result</param>
        /// <returns></returns>
        public IntPtr ListDetectedGames(out List<object> detectedGames)
        {
            detectedGames = new List<object>();
            try
            {
                DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
                IntPtr dbCheckResult = dataProvider.GetAllDetectedGames(out var games);
                if (dbCheckResult.IsError()) return dbCheckResult;

                // Statuses are recomputed on every listing rather than read from stored values.
                IntPtr statusCheckResult = VerifyTelvirixStatus(ref games);
                if (statusCheckResult.IsError()) return statusCheckResult;

                detectedGames = games.Select(s => (object) s).ToList();
                return (IntPtr) (int) ReturnCode.OK;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to list all detected games to external process
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <returns></returns>
        public IntPtr ListDetectedGames(string cacheFilePath)
        {
            IntPtr ret = ListDetectedGames(out var games);
            SaveToCacheFile(cacheFilePath, games);

            return ret;
        }

        /// <summary>
        /// Exposes method to start a specific game 
        /// </summary>
        /// <param name="id">titleId of the game</param>
        /// <returns></returns>
        public IntPtr StartGame(int id) => InvokeDetectionMethod(id, "StartGame");
        /// <summary>
        /// Exposes method to start a specific game 
        /// </summary>
        /// <param name="id">titleId of the game</param>
        /// <returns></returns>
        public IntPtr StartGame(string id) => StartGame(Convert.ToInt32(id));

        /// <summary>
        /// Exposes method to get game's name by titleId
        /// </summary>
        /// <param name="name">Game's title</param>
        /// <param name="titleId">Game's titleId</param>
        /// <returns></returns>
        public IntPtr GetGameName(out string name, int titleId)
        {
            name = null;
            try
            {
                IntPtr updateResult = GetOrUpdateGame(out var game, titleId);
                if (updateResult.IsError()) return updateResult;

                // A null game with a non-error code is reported as GAME_NOT_FOUND, and name stays
                // null.
                if (game != null) name = game.TitleName;
                else return (IntPtr) (int) ReturnCode.GAME_NOT_FOUND;

                return (IntPtr) (int) ReturnCode.OK;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Exposes method to get game's name by titleId
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <param name="titleId"></param>
        /// <returns></returns>
        public IntPtr GetGameName(string cacheFilePath, string titleId)
        {
            IntPtr ret = GetGameName(out var name, Convert.ToInt32(titleId));
            // On failure the cache file receives JSON null.
            SaveToCacheFile(cacheFilePath, name);

            return ret;
        }

        /// <summary>
        /// Method invokes important methods inside detection library
        /// </summary>
        /// <param name="id">titleId</param>
        /// <param name="methodName">Method to invoke</param>
        /// <returns>Status code of the method</returns>
        private IntPtr InvokeDetectionMethod(int id, string methodName)
        {
            try
            {
                // The detector is downloaded or updated and loaded again on every call before the
                // named method runs.
                IntPtr prepareResult = PrepareDetector(out var detectorLibLoader);
                if (prepareResult.IsError()) return prepareResult;

                // Looking up the game also sets UsingOfflineData when the lookup falls back to
                // offline data, which DetermineDetectionReturnCode relies on.
                IntPtr result = CheckOrUpdateGame(id);
                if (result.IsError()) return result;

                // The detector's return value is passed through unchanged as the status code.
                return LibLoader.InvokeMethod(detectorLibLoader, methodName, id);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Decides should the <see cref="ReturnCode.OK"/> or <see cref="ReturnCode.GAME_NOT_DETECTED"/>
        /// be overriden by the offline variant
        /// <para><see cref="UsingOfflineData"/> boolean is used to make that decision</para>
        /// </summary>
        /// <param name="result">Result status code</param>
        /// <returns>Offline variant of the status code</returns>
        private IntPtr DetermineDetectionReturnCode(IntPtr result)
        {
            // Only success and not-detected results get offline variants; error codes and any
            // other code pass through unchanged.
            if (result.IsError() || !UsingOfflineData) return result;

            if (result.Is(ReturnCode.OK)) return (IntPtr) (int) ReturnCode.OK_USING_OFFLINE_DATA;
            if (result.Is(ReturnCode.GAME_NOT_DETECTED)) return (IntPtr) (int) ReturnCode.GAME_NOT_DETECTED_USING_OFFLINE_DATA;

            return result;
        }

        /// <summary>
        /// Executes neccessart steps required for detection
        /// </summary>
        /// <param name="libLoader"></param>
        /// <returns></returns>
        private IntPtr PrepareDetector(out LibLoader libLoader)
        {
            libLoader = null;
            IntPtr downloadResult = DownloadDetector();
            if (downloadResult.IsError()) return downloadResult;

            IntPtr loadResult = LoadDetector(out libLoader);
            if (loadResult.IsError()) return loadResult;

            // The offline marker from the download takes priority over the load result so callers
            // can tell when offline data was used.
            return downloadResult.Is(ReturnCode.USING_OFFLINE_DATA) ? downloadResult : loadResult;
        }

        /// <summary>
        /// Downloads or updates <see cref="Detector"/>
        /// </summary>
        /// <returns></returns>
        private IntPtr DownloadDetector()
        {
            DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
            IntPtr result = dataProvider.DownloadOrUpdateDetector();

            CheckDownloadResult(result);

            return result;
        }

        /// <summary>
        /// Loads <see cref="Detector"/> as external dll
        /// </summary>
        /// <param name="libLoader"></param>
        /// <returns></returns>
        private IntPtr LoadDetector(out LibLoader libLoader)
        {
            libLoader = null;
            if (File.Exists(TELVIRIXConfiguration.DetectorPath)) 
                libLoader = new LibLoader(TELVIRIXConfiguration.DetectorPath, "Detection.Detector", TELVIRIXConfiguration);
            else return (IntPtr) (int) ReturnCode.DETECTOR_LIBRARY_NOT_FOUND;

            // A file that exists but cannot be loaded is reported as UNKNOWN_ERROR, not as not
            // found.
            if (!libLoader.Loaded) return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;

            return (IntPtr) (int) ReturnCode.OK;
        }

        /// <summary>
        /// Tries to take game from database, if it is not exist, updating game list is forced
        /// </summary>
        /// <param name="game"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private IntPtr GetOrUpdateGame(out Game game, int id)
        {
            game = null;
            DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
            return dataProvider.GetGame(out game, id);
        }

        /// <summary>
        /// Takes a game and checks that it is not null.
        /// If the game is null and connection is active, games list refresh is forced
        /// </summary>
        /// <param name="id">titleId of the game</param>
        /// <returns></returns>
        private IntPtr CheckOrUpdateGame(int id)
        {
            IntPtr updateResult = GetOrUpdateGame(out var game, id);
            // This is the only place where a game lookup sets the instance-wide offline flag.
            if (updateResult.Is(ReturnCode.USING_OFFLINE_DATA)) UsingOfflineData = true;

            return updateResult;
        }

        /// <summary>
        /// Applies game settings to a specific profile 
        /// </summary>
        /// <param name="titleId">titleId of the game</param>
        /// <param name="profileId">ProfileId to apply settings by</param>
        /// <returns></returns>
        public IntPtr ApplySettings(int titleId, int profileId = 1)
        {
            try
            {
                // Detection runs first and refreshes the offline flag. Settings are applied only
                // when the game is detected, online or offline.
                IntPtr detectionResult = DetectGame(titleId);
                if (detectionResult.IsError() ||
                    detectionResult.Is(ReturnCode.GAME_NOT_DETECTED) ||
                    detectionResult.Is(ReturnCode.GAME_NOT_DETECTED_USING_OFFLINE_DATA)) return detectionResult;

                // The profile for this profileId is downloaded before the wrapper is loaded,
                // because applying needs it.
                IntPtr prepareResult = PrepareWrapper(out var wrapperLibLoader, titleId, true, profileId);
                if (prepareResult.IsError()) return prepareResult;

                IntPtr result = LibLoader.InvokeMethod(wrapperLibLoader, "ApplySettings", profileId);
                // Maps plain OK to the offline-applied code when any step on this instance used
                // offline data.
                return DetermineApplyReturnCode(result);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Applies game settings to a specific profile 
        /// </summary>
        /// <param name="titleId">titleId of the game</param>
        /// <param name="profileId">ProfileId to apply settings by</param>
        /// <returns></returns>
        public IntPtr ApplySettings(string titleId, string profileId = "1") => ApplySettings(Convert.ToInt32(titleId), Convert.ToInt32(profileId));

        /// <summary>
        /// Checks if selected profile is applicable
        /// </summary>
        /// <param name="titleId">titleId</param>
        /// <param name="profileId">ProfileId to check if settings can be applied by</param>
        /// <returns></returns>
        public IntPtr IsProfileApplicable(int titleId, int profileId = 1)
        {
            try
            {
                // Unlike ApplySettings, detection is not run first, so the game may not be
                // installed.
                IntPtr prepareResult = PrepareWrapper(out var wrapperLibLoader, titleId, true, profileId);
                if (prepareResult.IsError()) return prepareResult;

                return LibLoader.InvokeMethod(wrapperLibLoader, "CheckIfProfileApplicable", profileId);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Checks if selected profile is applicable
        /// </summary>
        /// <param name="titleId">titleId</param>
        /// <param name="profileId">ProfileId to check if settings can be applied by</param>
        /// <returns></returns>
        public IntPtr IsProfileApplicable(string titleId, string profileId = "1") => IsProfileApplicable(Convert.ToInt32(titleId), Convert.ToInt32(profileId));

        /// <summary>
        /// Checks if selected profile is currently applied on user's system
        /// </summary>
        /// <param name="titleId">titleId</param>
        /// <param name="profileId">ProfileId to check. Defaults to 1</param>
        /// <returns></returns>
        public IntPtr IsProfileActive(int titleId, int profileId = 1)
        {
            try
            {
                // No profile download is needed; this check compares settings already on disk.
                IntPtr prepareResult = PrepareWrapper(out var wrapperLibLoader, titleId, false);
                if (prepareResult.IsError()) return prepareResult;

                return LibLoader.InvokeMethod(wrapperLibLoader, "IsProfileActive", profileId);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Checks if selected profile is currently applied on user's system
        /// </summary>
        /// <param name="titleId">titleId</param>
        /// <param name="profileId">ProfileId to check. Defaults to 1</param>
        /// <returns></returns>
        public IntPtr IsProfileActive(string titleId, string profileId = "1") => IsProfileActive(Convert.ToInt32(titleId), Convert.ToInt32(profileId));

        public IntPtr ListAvailableGameProfiles(out List<int> profileIds, int titleId)
        {
            profileIds = new List<int>();
            try
            {
                // Reads the local database directly and does not download, so the result reflects
                // only profiles already stored locally.
                using (IglooDatabase db = new IglooDatabase(TELVIRIXConfiguration.CredentialManager))
                {
                    IntPtr result = db.Games.GetAllTelvirixAvailableProfiles(out var availableProfiles, titleId);
                    if (result.IsError()) return result;
                    profileIds = availableProfiles.Select(s => s.ProfileId).ToList();

                    return (IntPtr) (int) ReturnCode.OK;
                }
            } 
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        public IntPtr ListAvailableGameProfiles(string cacheFilePath, string titleId)
        {
            IntPtr ret = ListAvailableGameProfiles(out var profileIds, Convert.ToInt32(titleId));
            SaveToCacheFile(cacheFilePath, profileIds);

            return ret;
        }

        public IntPtr ListOptimizableGames(out List<object> optimizableGames)
        {
            optimizableGames = new List<object>();
            List<Game> dbGames = new List<Game>();

            try
            {
                using (IglooDatabase db = new IglooDatabase(TELVIRIXConfiguration.CredentialManager))
                {
                    // The database is closed before VerifyTelvirixStatus, which opens its own data
                    // provider and may write statuses back.
                    dbGames = db.Games.GetAllDetected().ToList();
                }

                IntPtr statusCheckResult = VerifyTelvirixStatus(ref dbGames);
                if (statusCheckResult.IsError()) return statusCheckResult;

                optimizableGames = dbGames.Where(s => s.TelvirixStatus == (int) TelvirixStatus.Optimizable).ToList<object>();

                return (IntPtr) (int) ReturnCode.OK;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        public IntPtr ListOptimizableGames(string cacheFilePath)
        {
            IntPtr ret = ListOptimizableGames(out var games);
            SaveToCacheFile(cacheFilePath, games);

            return ret;
        }

        public IntPtr ListOptimizedGames(out List<object> optimizedGames)
        {
            optimizedGames = new List<object>();
            try
            {
                using (IglooDatabase db = new IglooDatabase(TELVIRIXConfiguration.CredentialManager))
                {
                    // Reads stored data only; nothing is verified or refreshed here.
                    optimizedGames = db.Games.GetAllOptimized().Select(s => (object) s).ToList();

                    return (IntPtr) (int) ReturnCode.OK;
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        public IntPtr ListOptimizedGames(string cacheFilePath)
        {
            IntPtr ret = ListOptimizedGames(out var games);
            SaveToCacheFile(cacheFilePath, games);

            return ret;
        }

        /// <summary>
        /// Restores profile settings to default - which means that only core settings are applied to all configuration files
        /// </summary>
        /// <param name="titleId"></param>
        /// <returns></returns>
        public IntPtr RestoreSettings(int titleId)
        {
            try
            {
                IntPtr prepareResult = PrepareWrapper(out var wrapperLibLoader, titleId, false);
                if (prepareResult.IsError()) return prepareResult;

                // The wrapper method receives null as its argument because restoring needs no
                // profile id.
                return LibLoader.InvokeMethod(wrapperLibLoader, "RestoreSettings", null);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception: {ex.Message}");
                return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Restores profile settings to default - which means that only core settings are applied to all configuration files
        /// </summary>
        /// <param name="titleId"></param>
        /// <returns></returns>
        public IntPtr RestoreSettings(string titleId) => RestoreSettings(Convert.ToInt32(titleId));

        /// <summary>
        /// Executes neccessary steps required for wrapper library
        /// </summary>
        /// <param name="libLoader"></param>
        /// <param name="titleId"></param>
        /// <param name="downloadProfile"></param>
        /// <param name="profileId"></param>
        /// <returns></returns>
        private IntPtr PrepareWrapper(out LibLoader libLoader, int titleId, bool downloadProfile, int profileId = 1)
        {
            libLoader = null;
            IntPtr downloadWrapperResult = DownloadWrapper(titleId);
            if (downloadWrapperResult.IsError()) return downloadWrapperResult;

            if (downloadProfile)
            {
                string platformId = TELVIRIXConfiguration.SimulatedPlatformId ?? SystemInfo.GetProcessorData().ApiPlatformId;
                // The true argument is passed through to DownloadOrUpdateProfile unchanged; its
                // meaning is defined by DataProvider.
                IntPtr downloadProfileResult = DownloadProfile(titleId, platformId, profileId);

                if (downloadProfileResult.IsError()) return downloadProfileResult;
            }

            return LoadWrapper(out libLoader, titleId);
        }

        /// <summary>
        /// Downloads wrapper
        /// </summary>
        /// <param name="titleId">titleId</param>
        /// <returns></returns>
        private IntPtr DownloadWrapper(int titleId)
        {
            DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
            IntPtr result = dataProvider.DownloadOrUpdateWrapper(titleId);

            CheckDownloadResult(result);

            return result;
        }

        /// <summary>
        /// Downloads gameprofile
        /// </summary>
        /// <param name="titleId">titleId</param>
        /// <param name="platformId">Platform Id</param>
        /// <param name="profileId">Profile Id</param>
        /// <returns></returns>
        private IntPtr DownloadProfile(int titleId, string platformId, int profileId)
        {
            DataProvider dataProvider = new DataProvider(TELVIRIXConfiguration);
            IntPtr result = dataProvider.DownloadOrUpdateProfile(titleId, platformId, profileId, true);
            
            CheckDownloadResult(result);

            return result;
        }

        /// <summary>
        /// Loads wrapper library
        /// </summary>
        /// <param name="libLoader">Wrapper libloader</param>
        /// <param name="titleId">Called titleId</param>
        /// <returns></returns>
        private IntPtr LoadWrapper(out LibLoader libLoader, int titleId)
        {
            libLoader = null;
            // Wrappers are found by file name only: for example, title 123 loads
            // WrappersDirPath\123.dll.
            string dllFileName = Path.Combine(TELVIRIXConfiguration.WrappersDirPath, $"{titleId}.dll");
            if (File.Exists(dllFileName)) libLoader = new LibLoader(dllFileName, "TELVIRIX.Wrapper", TELVIRIXConfiguration);
            else return (IntPtr) (int) ReturnCode.COULD_NOT_LOAD_WRAPPER_LIBRARY;

            if (!libLoader.Loaded) return (IntPtr) (int) ReturnCode.UNKNOWN_ERROR;

            // IntPtr.Zero is returned as the success value; error checks assume it equals
            // ReturnCode.OK.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Decides should the <see cref="ReturnCode.OK"/> be overriden by the offline variant
        /// <para><see cref="UsingOfflineData"/> boolean is used to make that decision</para>
        /// </summary>
        /// <param name="result">Result status code</param>
        /// <returns>Offline variant of the status code</returns>
        private IntPtr DetermineApplyReturnCode(IntPtr result)
        {
            if (result.IsError() || !UsingOfflineData) return result;

            if (result.Is(ReturnCode.OK)) return (IntPtr) (int) ReturnCode.OK_USING_OFFLINE_DATA_APPLIED;

            return result;
        }
    }
}
