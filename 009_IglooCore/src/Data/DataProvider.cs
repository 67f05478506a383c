/*
 * Keeps local copies of a wrapper DLL per title, per-title profile archives, a detector DLL and a
 * master game-list JSON in step with a remote gameplay API, and records each file's version in a
 * local database. Each download method follows the same pattern: honour the configured
 * DownloadMode, compare the stored database version with the API version, download into a
 * GUID-named temp folder, extract, clean up and then write the new version back. Game records are
 * merged from API data models into database rows, with the stored MasterJson used when the API
 * cannot be reached. Every method reports its outcome as an IntPtr code, where IntPtr.Zero means
 * success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Igloo.Core.Common;
using Igloo.Core.Data.ApiConnection;
using Igloo.Core.Data.Database;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using Igloo.Core.IO;
using Newtonsoft.Json;

namespace Igloo.Core.Data
{
    /// <summary>
    /// Shares one API client and one configuration across all calls; every database access opens
    /// its own short-lived IglooDatabase and disposes it inside a using block.
    /// </summary>
    internal class DataProvider
    {
        /// <summary>
        /// Client for the gameplay API, built once from the configured base address; every remote
        /// call goes through it.
        /// </summary>
        private GameplayApi Api { get; }

        /// <summary>
        /// Supplies the directories, file paths, credentials and DownloadMode that decide whether
        /// each method goes online, stays offline or forces a download.
        /// </summary>
        private TelvirixConfiguration TelvirixConfiguration { get; }

        internal DataProvider(TelvirixConfiguration telvirixConfiguration)
        {
            // Sets the log file before anything else runs, so the constructor and every later call
            // log to the same file.
            Logger.SetLogFile("log.log", true);
            TelvirixConfiguration = telvirixConfiguration;
            Api = new GameplayApi(telvirixConfiguration.APIBaseAddress);
        }

        #region Wrapper

        /// <summary>
        /// Returns IntPtr.Zero when the installed wrapper matches the API version or a new one was
        /// installed. Otherwise it returns the offline-detected code, a download error or the
        /// database result.
        /// </summary>
        internal IntPtr DownloadOrUpdateWrapper(int titleId)
        {
            Logger.Info($"Looking for installed wrapper {titleId}.dll");
            var newWrapperLocation = Path.Combine(TelvirixConfiguration.WrappersDirPath, $"{titleId}.dll");
            // Stays 0 unless the API reports a version; this value is later stored with the file.
            var currentVersion = 0;
            // ForceOffline never contacts the API or the database; only the presence of the DLL
            // decides between the offline status and the missing-wrapper code.
            if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
            {
                if (File.Exists(newWrapperLocation))
                {
                    Logger.Info("Offline wrapper forced");
                    return (IntPtr)(int)ReturnCode.DOWNLOAD_WRAPPER_OFFLINE_DETECTED;
                }
                Logger.Error("Wrapper not found");
                return (IntPtr)(int)ReturnCode.SERVER_WRAPPER_MISSING;
            }

            // Each block below reassigns this, so only the last step's code reaches the caller.
            var returnCode = IntPtr.Zero;
            // The version check runs only when a DLL is already on disk and the download is not
            // forced; the other two cases go straight to download.
            if (File.Exists(newWrapperLocation) &&
                TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("Wrapper found, checking version");

                // May stay null when the database has no row for this path; the later null-lifted
                // comparisons then both evaluate to false.
                TelvirixFile oldWrapper;

                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    Logger.Verbose("Getting Wrapper version from DB");
                    returnCode = db.TELVIRIXFiles.Get(out oldWrapper, newWrapperLocation);
                }

                // A failed database read is only logged. The code goes on to the API, and a
                // missing row leads to a fresh download.
                if (returnCode.IsError())
                {
                    Logger.Warning("Unable to get version from DB");
                }

                // Rate-limited responses are handled by Retry.OnExpectedValue, which is given
                // API_TOO_MANY_REQUESTS as the expected value. If the API still fails, the
                // existing DLL is kept and the caller gets the offline-detected status.
                returnCode = Retry.OnExpectedValue(()=> Api.GetWrapperVersion(out currentVersion, titleId),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
                if (returnCode.IsError())
                {
                    Logger.Warning("Unable to get Wrapper version from API. Using offline detector");
                    return (IntPtr)(int)ReturnCode.DOWNLOAD_WRAPPER_OFFLINE_DETECTED;
                }

                // Example: stored 3 and API 5 logs out of date and falls through to download;
                // stored 5 and API 5 returns early. A null row, or a stored version above the
                // API's, matches neither branch and also downloads.
                if (returnCode.IsOk() && oldWrapper?.Version < currentVersion)
                {
                    Logger.Info("Wrapper is out of date");
                }
                else if (returnCode.IsOk() && oldWrapper?.Version == currentVersion)
                {
                    Logger.Info("Wrapper is up to date");
                    return IntPtr.Zero;
                }
            }
            else if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("Wrapper download forced");
            }
            else
            {
                Logger.Info("Wrapper is missing");
            }

            // The result of this second lookup is not checked; if it fails, currentVersion stays 0
            // and that 0 is what gets recorded in the database.
            if (currentVersion == 0) // not read above for a missing or forced download: stored with the file
                Retry.OnExpectedValue(() => Api.GetWrapperVersion(out currentVersion, titleId),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

            // A fresh GUID folder gives each download its own temp directory, so the later
            // ClearDirectory only removes this download's files.
            var tempDir = Path.Combine(TelvirixConfiguration.TempDirPath, Guid.NewGuid().ToString());
            var tempZipPath = Path.Combine(tempDir, $"{titleId}.zip");
            Logger.Info($"Downloading wrapper to {tempZipPath}");
            // On failure the code returns before anything on disk is touched, so the old DLL stays
            // in place.
            returnCode = Retry.OnExpectedValue(() => Api.DownloadWrapperZip(titleId, tempZipPath),
            (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

            if (returnCode.IsError())
            {
                return returnCode;
            }

            Logger.Info("Wrapper downloaded successfully");

            // Removes the old DLL before extraction. File.Delete does nothing when the file does
            // not exist.
            File.Delete(Path.Combine(TelvirixConfiguration.WrappersDirPath, $"{titleId}.dll"));

            Zip.Extract(tempZipPath, TelvirixConfiguration.WrappersDirPath, true);

            // The temp folder is cleared only after extraction succeeds; an exception from
            // Zip.Extract propagates to the caller.
            Storage.ClearDirectory(tempDir, true);

            Logger.Info($"Wrapper extracted to {TelvirixConfiguration.WrappersDirPath}");

            // The version is recorded last, so the database only shows the new version once the
            // DLL has been extracted.
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                returnCode = db.TELVIRIXFiles.AddOrUpdate(new TelvirixFile(newWrapperLocation, currentVersion, titleId));
            }

            return returnCode;
        }

        #endregion Wrapper

        #region Profiles

        /// <summary>
        /// Profiles live at ProfilesDirPath/titleId/profileId/Settings.zip; for example, title 42
        /// with profile 1 resolves to ProfilesDirPath/42/1/Settings.zip. Every successful path also
        /// refreshes the database entry for the profile.
        /// </summary>
        internal IntPtr DownloadOrUpdateProfile(int titleId, string platformId, int profileId = 1, bool overwrite = true)
        {
            Logger.Info($"Looking for installed profile {titleId} - {profileId}");
            var currentVersion = 0;

            var profileName = "Settings.zip";
            var profilePath = Path.Combine(TelvirixConfiguration.ProfilesDirPath, titleId.ToString(), profileId.ToString(), profileName);

            // Unlike the wrapper path, ForceOffline is checked inside this branch, so an existing
            // profile is still registered in the database before the offline status is returned.
            if (File.Exists(profilePath) &&
                TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("Profile found, checking version");

                TelvirixFile oldProfile;

                IntPtr returnCode;
                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    Logger.Verbose("Getting profile version from DB");
                    returnCode = db.TELVIRIXFiles.GetProfile(out oldProfile, titleId, profileId);
                }

                if (returnCode.IsError())
                {
                    Logger.Warning("Unable to get version from DB");
                }

                if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
                {
                    Logger.Verbose("Offline profile forced");

                    // currentVersion is still 0 here, so a profile with no database row is
                    // registered with version 0.
                    returnCode = UpdateProfileDbEntry(titleId, profileId, profilePath, oldProfile?.Version ?? currentVersion);
                    if (returnCode.IsError())
                    {
                        return returnCode;
                    }

                    // This status code also serves as the offline marker for profiles; the caller
                    // cannot tell it apart from the case where the API fails below.
                    return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
                }

                // The API version is fetched only for an existing file in a non-offline mode; a
                // failure keeps the local profile and reports the offline marker.
                returnCode = Retry.OnExpectedValue(() => Api.GetGameProfileVersion(out currentVersion, platformId, titleId, profileId),
                            (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

                if (returnCode.IsError())
                {
                    Logger.Warning("Unable to get Profile version from API. Using offline detector");
                    return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
                }

                if (returnCode.IsOk() && oldProfile?.Version < currentVersion)
                {
                    Logger.Info("Profile is out of date");
                }
                else if (returnCode.IsOk() && oldProfile?.Version == currentVersion)
                {
                    Logger.Info("Profile is up to date");
                    returnCode = UpdateProfileDbEntry(titleId, profileId, profilePath, currentVersion);
                    if (returnCode.IsError())
                    {
                        return returnCode;
                    }
                    return IntPtr.Zero;
                }
            }
            else if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("Profile download forced");
            }
            else
            {
                // A missing profile under ForceOffline cannot be recovered, so it gets its own
                // error code instead of an attempted download.
                if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
                {
                    Logger.Error("Profile not found");
                    return (IntPtr)(int)ReturnCode.SERVER_PROFILE_FORCE_OFFLINE;
                }

                Logger.Info("Profile is missing");
            }

            if (currentVersion == 0) // not read above for a missing or forced download: stored with the file
                Retry.OnExpectedValue(() => Api.GetGameProfileVersion(out currentVersion, platformId, titleId, profileId),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

            // The archive goes to TempDirPath/GUID/Settings.zip; DownloadProfile takes the temp
            // folder from this path and clears it.
            var tempProfilePath = Path.Combine(TelvirixConfiguration.TempDirPath, Guid.NewGuid().ToString(), profileName);
            var returnCodee = DownloadProfile(titleId, platformId, profileId, profilePath, tempProfilePath);
            if (returnCodee.IsError())
            {
                return returnCodee;
            }

            // The database is updated only after the download and extraction succeed, so a failed
            // download leaves the previous entry as it was.
            returnCodee = UpdateProfileDbEntry(titleId, profileId, profilePath, currentVersion);
            if (returnCodee.IsError())
            {
                return returnCodee;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Downloads the archive to the temp path and extracts it into the folder that holds
        /// profilePath. The outcome is Zero on success, the download error, one of two extract
        /// codes, or -1 for any other exception.
        /// </summary>
        private IntPtr DownloadProfile(int titleId, string platformId, int profileId, string profilePath, string tempProfilePath)
        {
            var tempDir = Path.GetDirectoryName(tempProfilePath);
            Logger.Info($"Downloading config files to {tempDir}");
            var returnCode = Retry.OnExpectedValue(() => Api.DownloadGameProfile(platformId, titleId, profileId, tempProfilePath),
                (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

            if (returnCode.IsError())
            {
                return returnCode;
            }

            Logger.Info("Config files downloaded successfully");

            Logger.Info("Extracting profile from zip");
            // The extraction target is the profile folder itself, for example
            // ProfilesDirPath/42/1, and it is created if it does not yet exist.
            var customAglPath = Path.GetDirectoryName(profilePath);
            Storage.CreateDirIfNotExists(customAglPath);
            try
            {
                // The old archive is deleted before extraction so that an old Settings.zip is not
                // left in the folder when the new one is extracted.
                if (File.Exists(profilePath))
                {
                    File.Delete(profilePath);
                }
                Zip.ExtractProfile(tempProfilePath, customAglPath);
            }
            catch (IOException e)
            {
                Logger.Error("I/O error while extracting profiles:");
                Logger.Error(e.Message);
                Storage.ClearDirectory(tempDir, true);
                return (IntPtr)(int)ReturnCode.DOWNLOAD_PROFILE_EXTRACT_IO_ERROR;
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.Error("Unauthorized access while extracting profiles:");
                Logger.Error(e.Message);
                Storage.ClearDirectory(tempDir, true);
                return (IntPtr)(int)ReturnCode.DOWNLOAD_PROFILE_EXTRACT_UNAU_ACC_ERROR;
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error while extracting profiles:");
                Logger.Error(e.Message);
                Storage.ClearDirectory(tempDir, true);
                // IntPtr.Zero - 1 is -1, used in this class as the generic failure code for
                // unexpected exceptions.
                return IntPtr.Zero - 1;
            }
            Storage.ClearDirectory(tempDir, true);

            Logger.Info("Profile extracted successfully");
            return IntPtr.Zero;
        }

        /// <summary>
        /// Writes two records in order: first the game's available-profile location, then the file
        /// version row. If the first write fails, the second is skipped.
        /// </summary>
        private IntPtr UpdateProfileDbEntry(int titleId, int profileId, string profilePath, int currentVersion)
        {
            IntPtr returnCode;
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                // The stored location is the profile's folder, not the archive path; for example,
                // ProfilesDirPath/42/1 for title 42, profile 1.
                var telvirixAvailableProfile = new TelvirixGameAvailableProfile
                {
                    LocationPath = Path.GetDirectoryName(profilePath),
                    ProfileId = profileId
                };
                returnCode = db.Games.UpdateTelvirixGameAvailableProfile(telvirixAvailableProfile, titleId);
                if (returnCode.IsError())
                {
                    return returnCode;
                }
            }

            // A second database context is opened for the file row, so the two writes are not made
            // inside one shared context.
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                returnCode = db.TELVIRIXFiles.AddOrUpdate(new TelvirixFile(profilePath, currentVersion, titleId, profileId));
            }

            return returnCode;
        }

        /// <summary>
        /// profileAvailable is true only when the API call succeeds and returns a non-null info
        /// object. On an API error it stays false and the error code is returned.
        /// </summary>
        internal IntPtr CheckGameProfileAvailability(out bool profileAvailable, int titleId, string platformId)
        {
            profileAvailable = false;
            dynamic profileInfo = null;
            var returnCode = Retry.OnExpectedValue(() => Api.GetGameProfileInfo(out profileInfo, titleId, platformId),
                (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
            if (returnCode.IsError())
            {
                return returnCode;
            }

            if (profileInfo != null)
            {
                profileAvailable = true;
            }

            return IntPtr.Zero;
        }

        #endregion


        #region AllProfiles

        /// <summary>
        /// Fills one entry per game, keyed by TitleId. Because Dictionary.Add throws on a duplicate
        /// key, games must not repeat a TitleId.
        /// </summary>
        internal IntPtr CheckAllGamesProfileAvailability(out Dictionary<int, bool> profileAvailable, List<Game> games, string platformId)
        {
            profileAvailable = new Dictionary<int, bool>();
            // ForceOffline reports every game as unavailable without reading the database.
            if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
            {
                foreach (var game in games)
                {
                    profileAvailable.Add(game.TitleId, false);
                }

                return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
            }

            List<dynamic> profilesInfo = null;
            var returnCode = Retry.OnExpectedValue(() => Api.GetAllGamesProfileInfo(out profilesInfo, platformId),
                (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
            // Under ForceDownload an API failure is returned as is, and the dictionary stays
            // empty.
            if (returnCode.IsError() && TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                return returnCode;
            }

            // In other modes an API failure falls back to the database: a game counts as available
            // only if its profile list was read and is not empty.
            if (returnCode.IsError())
            {
                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    foreach (var game in games)
                    {
                        var profilesReturnCode = db.Games.GetAllTelvirixAvailableProfiles(out var profiles, game.TitleId);
                        if (profilesReturnCode.IsError() || profiles.Count <= 0)
                        {
                            profileAvailable.Add(game.TitleId, false);
                        }
                        else
                        {
                            profileAvailable.Add(game.TitleId, true);
                        }
                    }
                }

                return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
            }
            // Online, availability means the API list contains an entry with the same TitleId; the
            // match is made on dynamic objects, so it is resolved at runtime.
            foreach (var game in games)
            {
                if (profilesInfo.Find(s => s.TitleId == game.TitleId) != null)
                {
                    profileAvailable.Add(game.TitleId, true);
                }
                else
                {
                    profileAvailable.Add(game.TitleId, false);
                }
            }

            return IntPtr.Zero;
        }

        #endregion AllProfiles


        /// <summary>
        /// Follows the same steps as the wrapper update, but the detector has one fixed path from
        /// the configuration and no title id.
        /// </summary>
        internal IntPtr DownloadOrUpdateDetector()
        {
            Logger.Info("Looking for installed detector");
            var currentVersion = 0;

            if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
            {
                if (File.Exists(TelvirixConfiguration.DetectorPath))
                {
                    Logger.Verbose("Offline detector forced");
                    return (IntPtr)(int)ReturnCode.DOWNLOAD_DETECTOR_OFFLINE_DETECTED;
                }
                Logger.Error("Detector.dll not found");
                return (IntPtr)(int)ReturnCode.SERVER_DETECTOR_MISSING;
            }

            var returnCode = IntPtr.Zero;

            // The version check runs only for an existing file when the download is not forced;
            // for a missing or forced file it goes straight to download.
            if (File.Exists(TelvirixConfiguration.DetectorPath) &&
                TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("Detector found, checking version");

                TelvirixFile detector;

                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    Logger.Verbose("Getting Detector version from DB");
                    returnCode = db.TELVIRIXFiles.GetDetector(out detector);
                }

                if (returnCode.IsError())
                {
                    Logger.Warning("Unable to get version from DB");
                }

                returnCode = Retry.OnExpectedValue(() => Api.GetDetectorVersion(out currentVersion),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

                // An unreachable API keeps the installed Detector.dll and returns the
                // offline-detected status.
                if (returnCode.IsError())
                {
                    Logger.Warning("Unable to get Detector version from API. Using offline detector");
                    return (IntPtr)(int)ReturnCode.DOWNLOAD_DETECTOR_OFFLINE_DETECTED;
                }

                // A null database row makes both comparisons false, so the code falls through and
                // downloads again, just as it does when the stored version is newer than the
                // API's.
                if (returnCode.IsOk() && detector?.Version < currentVersion)
                {
                    Logger.Info("Detector is out of date");
                }
                else if (returnCode.IsOk() && detector?.Version == currentVersion)
                {
                    Logger.Info("Detector is up to date");
                    return IntPtr.Zero;
                }
            }
            else if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("Detector download forced");
            }
            else
            {
                Logger.Info("Detector is missing");
            }

            // If this lookup fails, its result is ignored and the detector is recorded with
            // version 0.
            if (currentVersion == 0) // not read above for a missing or forced download: stored with the file
                Retry.OnExpectedValue(() => Api.GetDetectorVersion(out currentVersion),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

            var tempDir = Path.Combine(TelvirixConfiguration.TempDirPath, Guid.NewGuid().ToString());
            var tempZipLocation = Path.Combine(tempDir, "Detector.zip");
            Logger.Info($"Downloading detector zip to {tempZipLocation}");
            returnCode = Retry.OnExpectedValue(() => Api.DownloadDetectorZip(tempZipLocation),
                (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);

            if (returnCode.IsError())
            {
                return returnCode;
            }

            Logger.Info("Detector zip downloaded successfully. Extracting zip file");
            try
            {
                // The old detector is removed first and the archive is extracted into the folder
                // that contains DetectorPath.
                if (File.Exists(TelvirixConfiguration.DetectorPath))
                {
                    File.Delete(TelvirixConfiguration.DetectorPath);
                }
                Zip.Extract(tempZipLocation, new FileInfo(TelvirixConfiguration.DetectorPath).DirectoryName, true);
            }
            catch (IOException e)
            {
                Logger.Error("I/O error while extracting detector:");
                Logger.Error(e.Message);
                Storage.ClearDirectory(tempDir, true);
                return (IntPtr)(int)ReturnCode.DOWNLOAD_DETECTOR_EXTRACT_IO_ERROR;
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.Error("Unauthorized access while extracting detector:");
                Logger.Error(e.Message);
                Storage.ClearDirectory(tempDir, true);
                return (IntPtr)(int)ReturnCode.DOWNLOAD_DETECTOR_EXTRACT_UNAU_ACC_ERROR;
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error while extracting detector:");
                Logger.Error(e.Message);
                Storage.ClearDirectory(tempDir, true);
                return IntPtr.Zero - 1;
            }
            Storage.ClearDirectory(tempDir, true);
            Logger.Info($"Detector extracted to {TelvirixConfiguration.DetectorPath}");

            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                // The version row is written only after extraction succeeds; this record has no
                // title id.
                returnCode = db.TELVIRIXFiles.AddOrUpdate(new TelvirixFile(TelvirixConfiguration.DetectorPath, currentVersion));
            }
            return returnCode;
        }

        #region MasterJson

        /// <summary>
        /// Gets the MasterJson text, stored or freshly downloaded, and turns it into the list of
        /// game data models. Any error from the fetch step is returned before deserialization.
        /// </summary>
        internal IntPtr GetAllGameDataModels(out List<GameDataModel> gameDataModels)
        {
            gameDataModels = new List<GameDataModel>();
            var returnCode = DownloadOrUpdateMasterJson(out var masterJson);
            if (returnCode.IsError())
            {
                return returnCode;
            }

            return DeserializeMasterJson(ref gameDataModels, masterJson);
        }

        /// <summary>
        /// Takes the list by ref so that, when an exception is caught, the caller's list keeps its
        /// earlier value.
        /// </summary>
        private static IntPtr DeserializeMasterJson(ref List<GameDataModel> gameDataModels, string masterJson)
        {
            try
            {
                Logger.Info("Deserializing MasterJson");
                gameDataModels = JsonConvert.DeserializeObject<List<GameDataModel>>(masterJson);
            }
            catch (JsonSerializationException e)
            {
                Logger.Error("Problem with deserializing Master json:");
                Logger.Error(e.Message);
                return (IntPtr)(int)ReturnCode.DESERIALIZE_MASTER_JSON_PROBLEM;
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error while deserializing Master json:");
                Logger.Error(e.Message);
                return IntPtr.Zero - 1;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Gets one title's data model from the title-specific API endpoint and falls back to
        /// searching the stored MasterJson when that is not possible.
        /// </summary>
        internal IntPtr GetGameDataModel(out GameDataModel game, int titleId)
        {
            game = null;
            string titleJson = null;
            var returnCode = IntPtr.Zero;

            // In ForceOffline returnCode stays Zero, so the first check below is skipped and the
            // second one always takes the database path.
            if (TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceOffline)
            {
                Logger.Info($"Getting Game Data Model for id {titleId}");
                returnCode = Retry.OnExpectedValue(() => Api.GetTitleJson(out titleJson, titleId),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
            }

            // API_NO_CONTENT is returned to the caller without a fallback; other errors fall back
            // to the database unless the download is forced.
            if (returnCode.Is(ReturnCode.API_NO_CONTENT) ||
                returnCode.IsError() && TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                return returnCode;
            }

            // The fallback searches the stored MasterJson for the title. A title that is not found
            // yields a warning code; a title that is found yields the master-json status, so the
            // caller knows the data did not come from the title JSON.
            if (returnCode.IsError() || TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
            {
                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    returnCode = db.JsonStorages.Get(out var masterJson, "MasterJson");
                    if (returnCode.IsError())
                    {
                        return returnCode;
                    }

                    var gameDataModels = new List<GameDataModel>();
                    returnCode = DeserializeMasterJson(ref gameDataModels, masterJson.Content);
                    if (returnCode.IsError())
                    {
                        return returnCode;
                    }

                    game = gameDataModels.Find(s => s.TitleId == titleId);
                    if (game == null)
                    {
                        return (IntPtr)(int)ReturnCode.API_WARNING_TITLE_WITH_ID_NOT_FOUND;
                    }

                    return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
                }
            }

            Logger.Info("Deserializing TitleJson to GameDataModel");
            try
            {
                // This path is reached only after a successful API call, so titleJson holds the
                // response body.
                game = JsonConvert.DeserializeObject<GameDataModel>(titleJson);
            }
            catch (JsonSerializationException e)
            {
                Logger.Error("Problem with deserializing title json:");
                Logger.Error(e.Message);
                return (IntPtr)(int)ReturnCode.DESERIALIZE_TITLE_JSON_PROBLEM;
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error while deserializing title json:");
                Logger.Error(e.Message);
                return IntPtr.Zero - 1;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Returns the MasterJson content and downloads it only when the stored copy is missing,
        /// older than the API's version or the download is forced. A stored copy fetched less than
        /// five minutes ago is reused without asking the API.
        /// </summary>
        internal IntPtr DownloadOrUpdateMasterJson(out string masterJson)
        {
            masterJson = null;
            var currentMasterJsonVersion = 0;
            Logger.Verbose("Looking for Master Json in database");

            IntPtr returnCode;

            JsonStorage masterJsonDb;
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                // The database copy is read first in every mode; masterJsonDb may be null when no
                // row exists.
                returnCode = db.JsonStorages.Get(out masterJsonDb, "MasterJson");
            }

            // ForceOffline uses only the stored copy and returns the master-json status instead of
            // Zero when it has one.
            if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceOffline)
            {
                Logger.Info("Forced offline MasterJson");
                if (returnCode.IsError())
                {
                    Logger.Error("Missing MasterJson from DB");
                    return (IntPtr)(int)ReturnCode.JSON_STORAGE_DB_MASTERJSON_MISSING;
                }

                masterJson = masterJsonDb.Content;
                return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
            }

            // Example: with a copy stored at 10:00, a call at 10:07 compares against 10:02, finds
            // the copy stale and asks the API for its version; a call at 10:03 compares against
            // 9:58 and treats the copy as recent.
            if ((masterJsonDb == null || masterJsonDb.DownloadDate < DateTime.Now.AddMinutes(-5)) &&
                TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                returnCode = Retry.OnExpectedValue(() => Api.GetMasterJsonVersion(out currentMasterJsonVersion),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
                if (returnCode.IsError())
                {
                    return returnCode;
                }
            }
            else if (TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("MasterJson download forced");
            }
            else
            {
                // For a recent copy the stored version becomes the current version, so the
                // equality check below matches and the stored content is returned.
                Logger.Info("MasterJson is recent");
                currentMasterJsonVersion = masterJsonDb.Version;
            }

            if (masterJsonDb != null && masterJsonDb != null && masterJsonDb.Version == currentMasterJsonVersion &&
                TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceDownload)
            {
                Logger.Info("MasterJson is up to date");
                masterJson = masterJsonDb.Content;
                return IntPtr.Zero;
            }

            // Under ForceDownload the API version was never fetched, so the new row is stored with
            // version 0; the next stale check then sees any positive API version as newer and
            // downloads again.
            if (masterJsonDb == null || (masterJsonDb != null && masterJsonDb.Version < currentMasterJsonVersion ||
                                          TelvirixConfiguration.DownloadMode == TelvirixConfiguration.DownloadOption.ForceDownload))
            {
                Logger.Verbose("Downloading latest version from API");
                string temp = null;
                returnCode = Retry.OnExpectedValue(() => Api.GetMasterJson(out temp),
                    (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
                if (returnCode.IsError())
                {
                    return returnCode;
                }

                masterJson = temp;
                // The stored row keeps the version that was read earlier, not a value from the
                // downloaded content.
                masterJsonDb = new JsonStorage("MasterJson", masterJson, currentMasterJsonVersion);

                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    returnCode = db.JsonStorages.AddOrUpdate(masterJsonDb);
                    if (returnCode.IsError())
                    {
                        return returnCode;
                    }
                }

                Logger.Verbose("Master Json has been downloaded from API and added to database");
                masterJson = masterJsonDb.Content;
                // An empty download falls through to the generic -1 error, and so does a stored
                // version newer than the API's, which matches none of the branches above.
                if (!string.IsNullOrEmpty(masterJson))
                {
                    return IntPtr.Zero;
                }
            }

            Logger.Error("Unknown error while getting MasterJson");
            return IntPtr.Zero - 1;
        }

        /// <summary>
        /// Loads a Master.json from disk into the database with version 0, defaulting to
        /// StorageDirPath/Master.json. Exceptions from File.ReadAllText are not caught and reach
        /// the caller.
        /// </summary>
        internal IntPtr SaveMasterJsonToDb(string masterJsonPath = null)
        {
            if (string.IsNullOrEmpty(masterJsonPath))
            {
                masterJsonPath = Path.Combine(TelvirixConfiguration.StorageDirPath, "Master.json");
            }

            var masterJson = File.ReadAllText(masterJsonPath);

            // Version 0 means that, once the stored copy is older than five minutes, any positive
            // API version counts as newer and the next update downloads again.
            var masterJsonDb = new JsonStorage("MasterJson", masterJson, 0);
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                var returnCode = db.JsonStorages.AddOrUpdate(masterJsonDb);
                if (returnCode.IsError())
                {
                    return returnCode;
                }
            }

            return IntPtr.Zero;
        }

        #endregion MasterJson

        #region Games

        /// <summary>
        /// Builds the full game list from the master data and merges it into the database. When
        /// that fails, it returns whatever games the database already holds.
        /// </summary>
        internal IntPtr GetAllGames(out List<Game> games)
        {
            Logger.Info("Getting all games");
            games = new List<Game>();
            var gameDataModels = new List<GameDataModel>();

            // The whole master-data step is wrapped in the same retry as the single API calls, so
            // a rate-limited MasterJson fetch can be attempted again.
            var returnCode = Retry.OnExpectedValue(() => GetAllGameDataModels(out gameDataModels),
                (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
            if (returnCode.IsError())
            {
                using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
                {
                    games = db.Games.GetAll().ToList();
                }

                // An empty database gives the caller the original error; otherwise the stored
                // games are returned with the master-json status.
                if (!games.Any())
                {
                    return returnCode;
                }

                return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
            }

            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                Logger.Info("Adding games to database");
                foreach (var game in gameDataModels)
                {
                    // An existing row is updated in place from the API model so its local fields
                    // are kept; a title not yet in the database is converted into a new row.
                    returnCode = db.Games.Get(out var gameInDb, game.TitleId);
                    if (returnCode.IsOk())
                    {
                        Converter.UpdateDbFromApi(ref gameInDb, game);
                    }
                    else
                    {
                        gameInDb = Converter.ConvertApiToDb(game);
                    }

                    games.Add(gameInDb);
                    // A failed save is only logged. The game stays in the returned list and the
                    // method still returns Zero.
                    if (db.Games.AddOrUpdate(gameInDb).IsError())
                    {
                        Logger.Error("Unable to add game " + gameInDb.TitleName + " to DB");
                    }
                }

            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Saves each game and counts the successes. For example, 3 games with 3 failures give 0
        /// and the no-games-updated code, while one success gives Zero. An empty list also returns
        /// the no-games-updated code.
        /// </summary>
        internal IntPtr UpdateGames(List<Game> games)
        {
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                var gameCount = games.Count;
                foreach (var game in games)
                {
                    if (db.Games.Update(game).IsError())
                    {
                        gameCount--;
                    }
                }

                if (gameCount <= 0)
                {
                    return (IntPtr)(int)ReturnCode.API_NO_DETECTED_GAMES_UPDATED;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads the stored game and the API model for the same title, then merges them and saves
        /// the result. When the API side fails, the stored game is returned without a merge.
        /// </summary>
        internal IntPtr GetGame(out Game game, int titleId)
        {
            game = null;
            Logger.Info($"Getting game with {titleId}");

            IntPtr returnCodeDb;
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                returnCodeDb = db.Games.Get(out game, titleId);
            }

            var returnCodeApi = GetGameDataModel(out var gameDataModel, titleId);

            // When both sources fail, the API error is reported unless the mode is ForceOffline,
            // in which case the database error is more relevant.
            if (returnCodeApi.IsError() && returnCodeDb.IsError())
            {
               if (TelvirixConfiguration.DownloadMode != TelvirixConfiguration.DownloadOption.ForceOffline)
               {
                   return returnCodeApi;
               }
               return returnCodeDb;
            }

            // game already holds the database row here, and the master-json status tells the
            // caller the data was not refreshed.
            if (returnCodeApi.IsError() && returnCodeDb.IsOk())
            {
                return (IntPtr)(int)ReturnCode.API_IS_USING_MASTER_JSON_INSTEAD_OF_TITLE_JSON;
            }

            // An existing row is merged with the API model; a missing row is created from the
            // model alone.
            if (returnCodeDb.IsOk())
            {
                Converter.UpdateDbFromApi(ref game, gameDataModel);
            }
            else
            {
                game = Converter.ConvertApiToDb(gameDataModel);
            }

            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                return db.Games.AddOrUpdate(game);
            }
        }

        /// <summary>
        /// Returns Zero whatever the database holds; an empty list means no game is marked as
        /// detected.
        /// </summary>
        internal IntPtr GetAllDetectedGames(out List<Game> detectedGames)
        {
            detectedGames = new List<Game>();
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                detectedGames = db.Games.GetAllDetected().ToList();
            }

            return IntPtr.Zero;
        }

        #endregion Games

        #region Core
        /// <summary>
        /// version stays 0 when the database has no core entry, and the database code is passed
        /// through.
        /// </summary>
        public IntPtr GetLocalCorePackageVersion(out int version)
        {
            version = 0;
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                var returnCode = db.TELVIRIXFiles.GetCore(out var telvirixFile);
                if (returnCode.IsOk())
                {
                    version = telvirixFile.Version;
                }
                return returnCode;
            }
        }

        /// <summary>
        /// Records the version against CorePath, the same entry that GetLocalCorePackageVersion
        /// reads.
        /// </summary>
        public IntPtr SetLocalCorePackageVersion(int version)
        {
            using (var db = new IglooDatabase(TelvirixConfiguration.CredentialManager))
            {
                return db.TELVIRIXFiles.AddOrUpdate(new TelvirixFile(TelvirixConfiguration.CorePath, version));
            }
        }

        /// <summary>
        /// The value comes from the lambda's captured variable, so version reflects the last
        /// attempt Retry made; if the call never sets it, it stays 0.
        /// </summary>
        public IntPtr GetCurrentCorePackageVersion(out int version)
        {
            var apiVersion = 0;
            var returnCode = Retry.OnExpectedValue(() => Api.GetIglooCoreVersion(out apiVersion),
                (IntPtr)(int)ReturnCode.API_TOO_MANY_REQUESTS, 3, 3);
            version = apiVersion;
            return returnCode;
        }

        #endregion 
    }
}
