/*
 * Applies, checks and undoes per-title settings profiles by rewriting the user's game settings
 * files from a profile's Settings.zip, and keeps the state in a database through IglooDatabase.
 * Each public operation first needs a successful Handshake. It then runs a fixed chain of
 * protected steps that return IntPtr codes and stops at the first error. The steps hand data to
 * each other through shared properties such as CacheLocation, ProfilePath, ZipArchive,
 * ProfileFileNames and the temp paths, so they must run in the order the public operations use.
 * Profile files are extracted and backed up under a per-title Temp folder. Original user files are
 * copied to a per-title Restore folder, their list is stored in the database, and RestoreSettings
 * writes them back. Subclasses supply the title id, the settings files with their section and
 * parameter regexes, the user settings directory and the resolution handling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows;
using Igloo.Core.TELVIRIX.Config;
using Igloo.Core.Common;
using Igloo.Core.Data.Database;
using Igloo.Core.Data.Database.Models;
using Igloo.Core.Extensions;
using Igloo.Core.IO;
using Igloo.Core.Protection;

namespace Igloo.Core.TELVIRIX
{
    /// <summary>
    /// Base class for one title's wrapper. Steps return IntPtr codes and use IntPtr.Zero for
    /// success. Every operation that touches settings or the database wraps its chain in a catch
    /// that logs the base exception message and returns UNKNOWN_ERROR.
    /// </summary>
    public abstract class TelvirixBaseConfig : BaseConfig
    {
        /// <summary>
        /// Set to true only by a Handshake that passes every check. Every public operation other
        /// than Handshake tests it first and returns WRAPPER_HANDSHAKE_FAILED while it is false. A
        /// failed handshake never sets it back to false.
        /// </summary>
        public bool HandshakeSuccessful { get; set; }
        /// <summary>
        /// Configuration given to the constructor; the credentials and StorageDirPath are read from
        /// it.
        /// </summary>
        protected TelvirixConfiguration TelvirixConfiguration { get; }
        protected CredentialManager CredentialManager => TelvirixConfiguration.CredentialManager;
        /// <summary>
        /// Log file name for one title; for example, TitleId 42 gives Wrapper_42. EnableLogger
        /// passes it to Logger.SetLogFile.
        /// </summary>
        protected string LogFileName => "Wrapper_" + TitleId;
        /// <summary>
        /// Filled by GetExecutableLocations from the database and confirmed to exist on disk before
        /// any profile step runs.
        /// </summary>
        protected string ExecutableLocation { get; private set; }
        /// <summary>
        /// Root of the Temp and Restore folders, copied from StorageDirPath by GetCacheLocation.
        /// Every Temp and Restore path helper combines onto it, so GetCacheLocation must run before
        /// them.
        /// </summary>
        protected string CacheLocation { get; set; }
        protected string ProfilePath { get; set; }
        /// <summary>
        /// Opened by VerifyZipContent and read again by ExtractZipFile, so extraction must come
        /// after content verification.
        /// </summary>
        protected ZipArchive ZipArchive { get; set; }
        /// <summary>
        /// Set by ExtractZipFile; GetProfileTempFilePath builds on it, so reading profile files
        /// needs extraction first.
        /// </summary>
        protected string ExtractedFilesTempPath { get; set; }
        /// <summary>
        /// Set by CreateTemporaryBackup; GetBackupTempFilePath and RollbackSavingFiles rely on it.
        /// </summary>
        protected string BackupFilesTempPath { get; set; }
        /// <summary>
        /// Entry names of Settings.zip, taken from ZipArchiveEntry.Name, which drops any folder
        /// part. The same list drives the extraction check, the temporary backup, the rollback and
        /// the restore copies.
        /// </summary>
        protected List<string> ProfileFileNames { get; set; }
        /// <summary>
        /// Rewritten file contents keyed by settings file name. ModifyUserSettings fills it in
        /// memory and only SaveModifiedUserFiles writes it to disk.
        /// </summary>
        protected Dictionary<string, string> ModifiedUserFilesContent { get; set; }
        /// <summary>
        /// Restore records loaded by GetFilesToRestore. They are then read by
        /// VerifyIfFilesToRestoreExists and RestoreFiles.
        /// </summary>
        private List<TelvirixGameRestoreFile> FilesToRestore { get; set; }
        /// <summary>
        /// The decrypted handshake message must carry this token before its underscore.
        /// </summary>
        protected internal const string ExpectedTokenValue = "AGSVALUE";
        /// <summary>
        /// Token placed before the timestamp in the encrypted reply to a successful handshake.
        /// </summary>
        protected internal const string ReturnTokenValue = "GCPVALUE";

        /// <summary>
        /// Per-title id used in every database call, in the Temp and Restore folder names and in
        /// LogFileName.
        /// </summary>
        protected abstract int TitleId { get; }
        /// <summary>
        /// One list drives the required-file check, the rewrite, the comparison and the
        /// applicability check. Each entry holds section regexes, required parameters and optional
        /// parameters.
        /// </summary>
        protected abstract List<SettingsFile> GameSettingFiles { get; }

        /// <summary>
        /// Runs the handshake with the token from the credential manager and discards its reply. It
        /// then opens the database once and throws if the connection status is an error, so no
        /// instance is built without working credentials.
        /// </summary>
        protected TelvirixBaseConfig(TelvirixConfiguration telvirixConfiguration)
        {
            TelvirixConfiguration = telvirixConfiguration;
            // Only the side effect on HandshakeSuccessful matters here. A failed handshake does
            // not stop construction, but it does block every later public call.
            Handshake(TelvirixConfiguration.CredentialManager.HandshakeToken);

            using (var database = new IglooDatabase(CredentialManager))
            {
                if (database.ConnectionStatus.IsError())
                    throw new Exception("Can't connect to DB using provided credentials");
            }
        }

        /// <summary>
        /// Perform a "handshake" with Igloo.Core
        /// If that handshake is successful, the HandshakeSuccessful property will be set to true
        /// and the wrapper will be able to execute further methods from this class.
        /// <para>The provided token string must not be null nor empty as it's required to finish the handshake.</para>
        /// </summary>
        /// <param name="encryptedToken">Encrypted string, containing a token with a timestamp</param>
        /// <returns>Should be the "return to sender" message that's also encrypted</returns>
        public string Handshake(string encryptedToken)
        {
            Logger.Info("Handshake started");
            Logger.Info($"Received token - {encryptedToken}");
            string[] parts;
            string incomingToken;
            DateTime timestamp;
            int defaultVal;
            try
            {
                var decrypted = Encryption.Decrypt(encryptedToken);
                // Split into a known token and a timestamp
                parts = decrypted.Split('_');
                
                // The decrypted text must split on '_' into exactly two pieces, token and
                // timestamp. The timestamp format uses hyphens and a space, so it adds no
                // underscore, but a token containing one fails here.
                if (parts.Length != 2)
                {
                    // Every failure path answers with an encrypted random integer instead of a
                    // fixed code. Only a reply carrying the return token means success.
                    defaultVal = new Random().Next();
                    return Exit(Encryption.Encrypt(defaultVal.ToString()));
                }
                
                // Just in the sake of being sure that responses won't just get replayed
                incomingToken = parts[0];
                // Needs an exact match of the format, for example "2000-01-31 13-05-09". Any other
                // text throws a FormatException, which the catch below turns into a random reply.
                timestamp = DateTime.ParseExact(parts[1], "yyyy-MM-dd HH-mm-ss", CultureInfo.CurrentCulture);

                //Checking if this isn't a replayed response
                if (incomingToken == ExpectedTokenValue && timestamp < DateTime.Now)
                {
                    // Accepts only timestamps less than 90 seconds old. For example, at 10:00:00 a
                    // timestamp of 09:59:00 passes, while 09:58:20 is 100 seconds old and falls
                    // through to the random reply.
                    if (timestamp > DateTime.Now.AddSeconds(-90) )
                    {
                        HandshakeSuccessful = true;
                        Logger.Info($"Handshake Successful");
                        // The reply mirrors the request shape: the return token, an underscore and
                        // the current local time in the same format, then encrypted.
                        return Encryption.Encrypt($"{ReturnTokenValue}_{DateTime.Now:yyyy-MM-dd HH-mm-ss}");
                    }
                }
                
                defaultVal = new Random().Next();
                return Exit(Encryption.Encrypt(defaultVal.ToString()));
            }
            catch (Exception e)
            {
                // Decryption or parsing errors end here. This path returns the random reply
                // directly, without logging an exit code the way the other failure paths do.
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                defaultVal = new Random().Next();
                return Encryption.Encrypt(defaultVal.ToString());
            }
        }

        /// <summary>
        /// Switches logging to this title's own log file, and only after a successful handshake.
        /// </summary>
        public IntPtr EnableLogger()
        {
            if(!HandshakeSuccessful)
                return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);
            Logger.SetLogFile(LogFileName,false);
            return Exit(ReturnCode.OK);
        }

        /// <summary>
        /// Applies a profile to the user's files. It resolves the paths, verifies and extracts the
        /// zip, backs up the current files, saves restore copies when needed, rewrites the files in
        /// memory, writes them and marks the title as applied. The order matters: extraction needs
        /// the cleared temp folder, the backup must exist before anything is written, and the
        /// status is set only after a successful save. Early failures return their code directly
        /// and leave the temp folder for the next SetupTempDirectory call to clear.
        /// </summary>
        public virtual IntPtr ApplySettings(int profileId)
        {
            try
            {
                if(!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);
        
                Logger.Info("ApplySettings started");
                
                var resultCode = DbConnectionConfigured();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetExecutableLocations();
                if (resultCode.IsError())
                    return resultCode;

                // SetUserSettingsDirectory returns a ReturnCode, so it is cast to IntPtr to join
                // the chain.
                resultCode = (IntPtr)(int)SetUserSettingsDirectory();
                if (resultCode.IsError())
                    return resultCode;
                
                resultCode = GetCacheLocation();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetProfilePath(profileId);
                if (resultCode.IsError())
                    return resultCode;

                // Profile checks start here. GetProfilePath has just set ProfilePath, and every
                // later zip step uses it.
                resultCode = ZipFileExists();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyZipContent();
                if (resultCode.IsError())
                    return resultCode;

                // Must run before ExtractZipFile. Extraction without overwrite fails on files left
                // from an earlier run, and so does the backup's File.Copy.
                resultCode = SetupTempDirectory();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = ExtractZipFile();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyZipExtraction();
                if (resultCode.IsError())
                    return resultCode;

                // Copies the current user files into Temp so that RollbackSavingFiles can put them
                // back if the save fails partway.
                resultCode = CreateTemporaryBackup();
                if (resultCode.IsError())
                    return resultCode;

                // Compares the user files with the extracted profile. When they already match, the
                // status is marked applied and the chain stops with SETTINGS_IDENTICAL. This is
                // not treated as a failure, but the temp folder is not cleared on this path.
                resultCode = CreateRestoreIfNeeded(profileId);
                // Error or nothing to do left
                if (resultCode.IsError() || resultCode.Is(ReturnCode.SETTINGS_IDENTICAL))
                    return resultCode;

                // Builds the new file contents only in memory. A failure here returns before any
                // user file is written.
                resultCode = ModifyUserSettings();
                if (resultCode.IsError())
                    return resultCode;

                // On a failed save some files may already be overwritten, so every backed-up file
                // is copied back before the temp folder is cleared.
                resultCode = SaveModifiedUserFiles();
                if (resultCode.IsError())
                {
                    RollbackSavingFiles();
                    return Exit(resultCode, clearTemp: true);
                }

                // Reached only after every file was written; it records the profile as applied and
                // clears the temp folder.
                resultCode = SetTelvirixGameStatusApplied(profileId:profileId);
                return Exit(resultCode, clearTemp: true);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Writes the original user files, saved by CreateRestoreIfNeeded, back over the current
        /// ones. It then resets the title status to 0 and deletes the per-title Restore folder. If
        /// the database holds no restore records, it only resets the status and removes the folder.
        /// </summary>
        public virtual IntPtr RestoreSettings()
        {
            try
            {
                if(!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);

                Logger.Info("RestoreSettings started");
                
                var resultCode = DbConnectionConfigured();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetExecutableLocations();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = (IntPtr)(int)SetUserSettingsDirectory();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetCacheLocation();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetFilesToRestore();
                if (resultCode.IsError())
                    return resultCode;

                // NO_SETTINGS_TO_RESTORE is not handled as an error here. The status is still
                // reset and the Restore folder removed, with removeDir true, so later calls find
                // no stale copies.
                if (resultCode.Is(ReturnCode.NO_SETTINGS_TO_RESTORE))
                {
                    SetTelvirixGameStatus(0);
                    Storage.ClearDirectory(GetRestoreDirectoryPath(CacheLocation), removeDir: true);
                    return resultCode;
                }

                // Every restore copy is checked before any is written. A missing one stops the
                // restore with all user files untouched.
                resultCode = VerifyIfFilesToRestoreExists();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = RestoreFiles();
                if (resultCode.IsError())
                    return resultCode;

                // The restore folder is cleared after the status update, whether that update
                // succeeded or not; the status code is what gets returned.
                resultCode = SetTelvirixGameStatus(0);
                Storage.ClearDirectory(GetRestoreDirectoryPath(CacheLocation), removeDir: true);
                return Exit(resultCode, clearTemp: true);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Reports whether the user's files already hold a profile's values. A null profileId uses
        /// the profile the database records as active for this title. The result is zero when all
        /// values match, SETTINGS_COMPARISON_FAILED when a section or required parameter is
        /// missing, and otherwise SETTINGS_NOT_IDENTICAL.
        /// </summary>
        public virtual IntPtr IsProfileActive(int? profileId)
        {
            try
            {
                if(!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);

                Logger.Info("IsProfileActive started");
                
                var resultCode = DbConnectionConfigured();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetExecutableLocations();
                if (resultCode.IsError())
                    return resultCode;
                
                resultCode = (IntPtr)(int)SetUserSettingsDirectory();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetCacheLocation();
                if (resultCode.IsError())
                    return resultCode;
                
                if (profileId is null)
                {
                    using (var database = new IglooDatabase(CredentialManager))
                    {
                        resultCode = database.Games.GetActiveProfileId(out var profileIdFromDatabase, TitleId);
                        if (resultCode.IsError())
                            return resultCode;
                        // Replaces the null argument with the database value, so the cast to int
                        // below uses the stored profile id.
                        profileId = profileIdFromDatabase;
                    }
                }

                resultCode = GetProfilePath((int) profileId);
                if (resultCode.IsError())
                    return resultCode;

                resultCode = ZipFileExists();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyZipContent();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = SetupTempDirectory();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = ExtractZipFile();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyZipExtraction();
                if (resultCode.IsError())
                    return resultCode;

                // Reads only the extracted and user files and never writes to them. The temp
                // folder is cleared on the way out.
                resultCode = VerifyIsProfileActive();
                return Exit(resultCode, clearTemp: true);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Requires a handshake and a working database, then stores the fixed version string "1.0"
        /// for this title.
        /// </summary>
        public virtual IntPtr UpdateGameVersion()
        {
            try
            {
                if(!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);

                Logger.Info("UpdateGameVersion started");
                
                var resultCode = DbConnectionConfigured();
                if (resultCode.IsError())
                    return resultCode;
                
                var gameVersion = "1.0";

                return SetGameVersion(gameVersion);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Passes when the database lookup of this title's detection status returns no error; the
        /// status fields do not affect the result.
        /// </summary>
        public virtual IntPtr CheckIfWrapperCompatible()
        {
            try
            {
                if (!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);
                
                using (var database = new IglooDatabase(CredentialManager))
                {
                    var resultCode = database.Games.GetTelvirixGameDetectionStatus(out var status, TitleId);
                    if (resultCode.IsError()) return resultCode;
                    var gameVersion = status.GameVersion;
                }

                return Exit(ReturnCode.OK);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Runs the same preparation chain as IsProfileActive for a given profile. It then checks
        /// only that every section and required parameter is found in both files, without comparing
        /// values.
        /// </summary>
        public virtual IntPtr CheckIfProfileApplicable(int profileId)
        {
            try
            {
                if(!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);

                Logger.Info("CheckIfProfileApplicable started");
                
                var resultCode = DbConnectionConfigured();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetExecutableLocations();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = (IntPtr)(int)SetUserSettingsDirectory();
                if (resultCode.IsError())
                    return resultCode;
                
                resultCode = GetCacheLocation();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = GetProfilePath(profileId);
                if (resultCode.IsError())
                    return resultCode;

                resultCode = ZipFileExists();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyZipContent();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = SetupTempDirectory();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = ExtractZipFile();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyZipExtraction();
                if (resultCode.IsError())
                    return resultCode;

                resultCode = VerifyIsProfileApplicable();
                return Exit(resultCode, clearTemp: true);
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Drops all restore records for this title and empties its Restore folder without
        /// restoring any file. Unlike RestoreSettings, it does not reset the game status and keeps
        /// the folder itself.
        /// </summary>
        public virtual IntPtr ClearRestoreCache()
        {
            try
            {
                if (!HandshakeSuccessful)
                    return Exit(ReturnCode.WRAPPER_HANDSHAKE_FAILED);

                Logger.Info("ClearRestoreCache started");

                var resultCode = GetCacheLocation();
                if (resultCode.IsError())
                    return resultCode;

                // Only an error code stops here. NO_SETTINGS_TO_RESTORE continues, so clearing
                // still runs when the database holds no records.
                resultCode = GetFilesToRestore();
                if (resultCode.IsError())
                    return resultCode;

                return ClearRestore();
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error occured!");
                Logger.Error("Exception: " + e.GetBaseException().Message);
                return Exit(ReturnCode.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Implemented per title. It is expected to locate the user's settings folder used by
        /// GetUserFilePath, and an error code from it stops every chain before any profile step.
        /// </summary>
        protected internal abstract ReturnCode SetUserSettingsDirectory();

        /// <summary>
        /// Replaces every match of the pattern in the input with the given text. For example, input
        /// "a=1\nb=2" with pattern "a=\d" and replacement "a=5" gives "a=5\nb=2". Only the pattern
        /// text is reused, not the Regex object's own options.
        /// </summary>
        protected internal virtual string ReplaceSetting(string input, Regex parameterRegex, string replacement)
        {
            return Regex.Replace(input,
                parameterRegex.ToString(), replacement);
        }

        /// <summary>
        /// Rebuilds a user section with a setting added. It takes group 1, then group 2 with
        /// trailing whitespace trimmed, then the new value, then group 3. With groups "[S]",
        /// "x=1\n", "[T]" and value "\ny=2\n", the result is "[S]x=1\ny=2\n[T]". Section regexes
        /// used with optional parameters therefore need these three groups.
        /// </summary>
        protected internal virtual string AppendSetting(Match sectionMatch, string value)
        {
            return sectionMatch.Groups[1].Value + sectionMatch.Groups[2].Value.TrimEnd() + value +
                   sectionMatch.Groups[3].Value;
        }

        /// <summary>
        /// Deletes every match of the parameter pattern from the section text.
        /// </summary>
        protected internal virtual string RemoveSetting(string input, Regex parameterRegex)
        {
            return Regex.Replace(input, parameterRegex.ToString(), string.Empty);
        }

        /// <summary>
        /// Per-title hook that runs after the regex pass on each file. It can change the content
        /// and set the error flag through the ref parameters; the base version does nothing.
        /// </summary>
        protected internal virtual void AdditionalModification(string fileName, ref string userFileContent, ref bool regexReplacementError) { }

        /// <summary>
        /// Implemented per title for files flagged ContainsResolution. The out value replaces the
        /// file content, and a true return makes ModifyUserSettings report
        /// SETTINGS_MODIFICATION_FAILED.
        /// </summary>
        protected internal abstract bool ReplaceResolution(string input, string profileContent, out string modified);
        /// <summary>
        /// Checks that credentials exist and that a connection opens. It returns a specific code
        /// for each failure and IntPtr.Zero on success; the connection is disposed at the end of
        /// the method.
        /// </summary>
        protected IntPtr DbConnectionConfigured()
        {
            if (CredentialManager == null)
            {
                Logger.Error("Connection parameters not specified");
                return (IntPtr)(int)ReturnCode.CONNECTION_PARAMETERS_NOT_SPECIFIED;
            }
            
            Logger.Info("Verifying DB connection");
            using var database = new IglooDatabase(CredentialManager);
            if (database.ConnectionStatus.IsError())
            {
                Logger.Error("Unable to connect to the database");
                return (IntPtr)ReturnCode.DB_CONNECTION_FAILED;
            }

            Logger.Info("DB Connection: OK");

            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads this title's executable path from the database. A path that does not exist on disk
        /// returns GAME_NOT_INSTALLED, so every chain stops when the game is absent.
        /// </summary>
        protected IntPtr GetExecutableLocations()
        {
            using var database = new IglooDatabase(CredentialManager);
            var resultCode = database.Games.GetExecutableLocation(out var exeLocations, TitleId);
            
            if (resultCode.IsError())
                return resultCode;
            
            ExecutableLocation = exeLocations;
            var fileInfo = new FileInfo(ExecutableLocation);
            if (!fileInfo.Exists)
            {
                Logger.Error(@$"File {ExecutableLocation} not exists");
                return (IntPtr)ReturnCode.GAME_NOT_INSTALLED;
            }

            return resultCode;
        }

        /// <summary>
        /// A null or empty storage path gives INVALID_CACHE_PATH. Adding the int code to
        /// IntPtr.Zero simply yields an IntPtr holding that code.
        /// </summary>
        protected IntPtr GetCacheLocation()
        {
            CacheLocation = TelvirixConfiguration.StorageDirPath;

            if (string.IsNullOrEmpty(CacheLocation))
                return IntPtr.Zero + (int) ReturnCode.INVALID_CACHE_PATH;
            else
                return IntPtr.Zero;
        }

        /// <summary>
        /// Loads the profile record for this title and profile id and sets ProfilePath. The folder
        /// must exist, otherwise the code is INVALID_PROFILE_PATH.
        /// </summary>
        protected IntPtr GetProfilePath(int profileId)
        {
            using var database = new IglooDatabase(CredentialManager);
            var resultCode = database.Games.GetProfile(out var profile, TitleId, profileId);
            if (resultCode.IsError()) return resultCode;

            ProfilePath = profile.LocationPath;
            if (!Directory.Exists(ProfilePath))
            {
                Logger.Error($"Profile path: {ProfilePath} not exists!");
                return (IntPtr) ReturnCode.INVALID_PROFILE_PATH;
            }

            Logger.Info($"Profile Path - {ProfilePath}");
            return IntPtr.Zero;
        }

        /// <summary>
        /// Checks for Settings.zip inside ProfilePath, so GetProfilePath must have run first.
        /// </summary>
        protected IntPtr ZipFileExists()
        {
            if (!File.Exists(GetSettingsZipFilePath(ProfilePath)))
            {
                Logger.Error($"Missing Zip File ({GetSettingsZipFilePath(ProfilePath)})");
                return (IntPtr) ReturnCode.ZIP_FILE_NOT_FOUND;
            }

            Logger.Info($"Zip File - {GetSettingsZipFilePath(ProfilePath)}");
            return IntPtr.Zero;
        }

        /// <summary>
        /// For example, a profile folder "profiles\7" gives "profiles\7\Settings.zip".
        /// </summary>
        protected static string GetSettingsZipFilePath(string profilePath)
        {
            return Path.Combine(profilePath, "Settings.zip");
        }

        protected IntPtr VerifyZipContent()
        {
            // Opens the archive and keeps it in ZipArchive for ExtractZipFile.
            ZipArchive = ZipFile.OpenRead(GetSettingsZipFilePath(ProfilePath));
            // Name is empty for folder entries and leaves out the folder part for nested ones.
            // Both cases later fail VerifyZipExtraction, which looks for each name directly under
            // ProfileFiles.
            ProfileFileNames = ZipArchive.Entries.Select(s => s.Name).ToList();

            Logger.Info($"Recommended Files Count: {ProfileFileNames.Count}");
            ProfileFileNames.ForEach(s =>
            {
                Logger.Info($"File - {s}");
            });

            // Every file named in GameSettingFiles must appear among the zip entries. The second
            // check applies AllFilesForReplacementExists to the entry names.
            if (!ZipFileContainsRequiredFiles(ProfileFileNames, GameSettingFiles.Select(s => s.FileName)))
                return (IntPtr) ReturnCode.REQUIRED_FILES_MISSING;

            if (!AllFilesForReplacementExists(ProfileFileNames))
                return (IntPtr) ReturnCode.FILE_TO_REPLACE_NOT_FOUND;

            return IntPtr.Zero;
        }

        protected IntPtr ExtractZipFile()
        {
            Logger.Info("Extracting: settings.zip");
            try
            {
                // Extracts into Temp\<TitleId>\ProfileFiles under the cache root, keeping each
                // entry's full path.
                ExtractedFilesTempPath = Path.Combine(GetTempDirectoryPath(CacheLocation), "ProfileFiles");
                ZipFileExtensions.ExtractToDirectory(ZipArchive, ExtractedFilesTempPath);
            }
            catch (Exception e)
            {
                Logger.Error("An error occured while extracting zip file");
                Logger.Error($"Exception {e.Message}");
                return (IntPtr) ReturnCode.ZIP_FILE_FAILED_TO_EXTRACT;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Checks that each zip entry name exists as a file directly in the extraction folder. On
        /// any miss it clears the whole per-title temp folder so that no partial extraction
        /// remains.
        /// </summary>
        protected IntPtr VerifyZipExtraction()
        {
            bool AllFilesExist()
            {
                return ProfileFileNames.All(fileName => new FileInfo(Path.Combine(GetTempDirectoryPath(CacheLocation), "ProfileFiles", fileName)).Exists);
            }

            if (AllFilesExist())
            {
                Logger.Info("Zip files extracted properly");
                return IntPtr.Zero;
            }

            Logger.Error("Error while extracting zip file");
            Storage.ClearDirectory(GetTempDirectoryPath(CacheLocation));
            return (IntPtr) ReturnCode.ZIP_FILE_FAILED_TO_EXTRACT;
        }

        /// <summary>
        /// Creates the per-title temp folder or, if it exists, clears it. Either way the later
        /// extraction and backup start from an empty folder.
        /// </summary>
        protected IntPtr SetupTempDirectory()
        {
            try
            {
                var temp = GetTempDirectoryPath(CacheLocation);
                if (!Directory.Exists(temp))
                {
                    Storage.CreateDirIfNotExists(temp);
                    Logger.Info("Temp directory created");
                }
                else
                {
                    Storage.ClearDirectory(temp);
                    Logger.Info("Temp directory cleared");
                }
            }
            catch (Exception e)
            {
                Logger.Error("An error occured on temp directory setup");
                Logger.Error($"Exception {e.Message}");
                return (IntPtr) ReturnCode.TEMP_DIRECTORY_FAILED;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Same create-or-clear step for the per-title Restore folder, so earlier restore copies
        /// are replaced and never mixed with new ones.
        /// </summary>
        protected IntPtr SetupRestoreDirectory()
        {
            try
            {
                var restore = GetRestoreDirectoryPath(CacheLocation);
                if (!Directory.Exists(restore))
                {
                    Storage.CreateDirIfNotExists(restore);
                    Logger.Info("Restore directory created");
                }
                else
                {
                    Storage.ClearDirectory(restore);
                    Logger.Info("Restore directory cleared");
                }
            }
            catch (Exception e)
            {
                Logger.Error("An error occured on restore directory setup");
                Logger.Error($"Exception {e.Message}");
                return (IntPtr)(int) ReturnCode.RESTORE_DIRECTORY_FAILED;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Copies each user file named in the zip into Temp\&lt;TitleId&gt;\Backup. File.Copy
        /// without overwrite needs an empty folder, which SetupTempDirectory provides. Any copy
        /// error returns TEMPORARY_BACKUP_FAILED.
        /// </summary>
        protected IntPtr CreateTemporaryBackup()
        {
            Logger.Info("Creating temporary backup");
            try
            {
                BackupFilesTempPath = Path.Combine(GetTempDirectoryPath(CacheLocation), "Backup");
                Storage.CreateDirIfNotExists(BackupFilesTempPath);
                foreach (var fileName in ProfileFileNames)
                {
                    Logger.Info($"Copying {fileName}");
                    File.Copy(GetUserFilePath(fileName), GetBackupTempFilePath(fileName));
                }
            }
            catch (Exception e)
            {
                Logger.Error("An error occured creating temporary backup");
                Logger.Error($"Exception {e.Message}");
                return (IntPtr) ReturnCode.TEMPORARY_BACKUP_FAILED;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Chooses by comparison result. SETTINGS_NOT_APPLICABLE is passed back. OK marks the title
        /// applied and returns SETTINGS_IDENTICAL. SETTINGS_NOT_OPTIMIZED copies the current user
        /// files to the Restore folder and replaces this title's restore records with them. Any
        /// other code reaches the final zero return, and ApplySettings continues without saving
        /// restore copies.
        /// </summary>
        protected IntPtr CreateRestoreIfNeeded(int profileId)
        {
            var returnCode = VerifyIsProfileActive();
            switch ((ReturnCode) (int) returnCode)
            {
                case ReturnCode.SETTINGS_NOT_APPLICABLE:
                    return returnCode;
                case ReturnCode.OK:
                    SetTelvirixGameStatusApplied(profileId);
                    Logger.Info("User and Profile settings are identical");
                    return (IntPtr) ReturnCode.SETTINGS_IDENTICAL;
                case ReturnCode.SETTINGS_NOT_OPTIMIZED:
                    try
                    {
                        returnCode = SetupRestoreDirectory();
                        if (returnCode.IsError())
                            return returnCode;

                        var restoreFiles = new List<TelvirixGameRestoreFile>();
                        foreach (var fileName in ProfileFileNames)
                        {
                            // Each copy is named with the decimal string of the file name's
                            // GetHashCode. Two names with the same hash make the second File.Copy
                            // throw, which ends as RESTORE_FILES_FAILED.
                            var hash = fileName.GetHashCode();
                            var hashString = hash.ToString();
                            Logger.Info($"Generated Hash: {hashString}");
                            string destinationFile = GetRestoreFilePath(CacheLocation, hashString);
                            File.Copy(GetUserFilePath(fileName), destinationFile);
                            restoreFiles.Add(new TelvirixGameRestoreFile
                            {
                                OriginalFileName = fileName,
                                LocationPath = destinationFile.TrimStart('\\')
                            });
                        }

                        // Replaces every stored restore record for this title with the list just
                        // built. The LocationPath values saved here are the paths RestoreFiles
                        // reads back.
                        using var database = new IglooDatabase(CredentialManager);
                        return database.Games.UpdateAllTelvirixGameRestoreFiles(restoreFiles, TitleId);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("An error occured creating temporary backup");
                        Logger.Error($"Exception {e.Message}");
                        return (IntPtr) ReturnCode.RESTORE_FILES_FAILED;
                    }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Replaces settings in user settings file and stores it in dict key - file, value - content.
        /// </summary>
        /// <returns>IntPtr success or error code</returns>
        protected virtual IntPtr ModifyUserSettings()
        {
            // A fresh dictionary on each call. A FileName listed twice in GameSettingFiles makes
            // the later Add throw, which ApplySettings catches as UNKNOWN_ERROR.
            ModifiedUserFilesContent = new Dictionary<string, string>();

            var regexReplacementError = false;
            var resolutionChanged = false;
            foreach (var settingsFile in GameSettingFiles)
            {
                Logger.Info($"Applying Profile settings to {settingsFile.FileName}");
                // Profile values come from the extracted copy in Temp and user values from the
                // live file. Both are read whole into memory.
                var profileFileContent = ReadFileContent(GetProfileTempFilePath(settingsFile.FileName));
                var userFileContent = ReadFileContent(GetUserFilePath(settingsFile.FileName));
                Logger.Info($"User and Profile config files read");

                foreach (var section in settingsFile.FileSections)
                {
                    var profileMatch = section.Regex.Match(profileFileContent);
                    var userMatch = section.Regex.Match(userFileContent);

                    // Both files must contain the section, otherwise the section is skipped and
                    // the error flag is set.
                    if (profileMatch.Success && userMatch.Success)
                    {
                        var profileSectionValue = profileMatch.Value;
                        var userSectionValue = userMatch.Value;

                        foreach (var parameter in section.Parameters)
                        {
                            var profileSettingMatch = parameter.Match(profileSectionValue);
                            var userSettingMatch = parameter.Match(userSectionValue);
                            if (profileSettingMatch.Success && userSettingMatch.Success)
                            {
                                // Puts the profile's matched text in place of the user's matching
                                // text within the section only. A required parameter missing from
                                // either side sets the error flag and leaves the section
                                // unchanged.
                                userSectionValue = ReplaceSetting(userSectionValue, parameter, profileSettingMatch.Value);
                                Logger.Info("[Success] Replaced setting " + profileSettingMatch.Value.Trim());
                            }
                            else
                            {
                                Logger.Error($"[Failed] Replacing regex {parameter}");
                                Logger.Error($"[ProfileSettingMatch] {profileSettingMatch.Success}");
                                Logger.Error($"[UserSettingMatch] {userSettingMatch.Success}");
                                regexReplacementError = true;
                            }
                            // The section regex is matched again on the edited text after each
                            // parameter. This narrows the text back to the section and refreshes
                            // userMatch, whose groups AppendSetting needs.
                            userMatch = section.Regex.Match(userSectionValue);
                            userSectionValue = userMatch.Value;
                        }

                        // Optional parameters bring the user section into line with the profile. A
                        // setting in both is replaced, one only in the profile is appended, and
                        // one only in the user file is removed. When it is absent from both, the
                        // section is left as it is.
                        foreach (var optionalParameter in section.OptionalParameters)
                        {
                            var profileSettingMatch = optionalParameter.Match(profileSectionValue);
                            var userSettingMatch = optionalParameter.Match(userSectionValue);
                            if (profileSettingMatch.Success && userSettingMatch.Success)
                            {
                                userSectionValue = ReplaceSetting(userSectionValue, optionalParameter, profileSettingMatch.Value);
                                Logger.Info("[Success] Replaced setting " + profileSettingMatch.Value.Trim());
                            }
                            else if(profileSettingMatch.Success && !userSettingMatch.Success)
                            {
                                userSectionValue = AppendSetting(userMatch, profileSettingMatch.Value);
                                Logger.Info("[Success] Added " + profileSettingMatch.Value.Trim());
                            }else if (!profileSettingMatch.Success && userSettingMatch.Success)
                            {
                                userSectionValue = RemoveSetting(userSectionValue, optionalParameter);
                                Logger.Info("[Success] Removed " + userSettingMatch.Value.Trim());
                            }
                            userMatch = section.Regex.Match(userSectionValue);
                            userSectionValue = userMatch.Value;
                        }

                        // Writes the edited section back into the whole file by replacing the
                        // section pattern's matches with the new text.
                        userFileContent = Regex.Replace(userFileContent, section.Regex.ToString(), userSectionValue);
                    }
                    else
                    {
                        Logger.Error($"Unable to match section {section.SectionName} in {settingsFile} file");
                        regexReplacementError = true;
                    }
                }

                // The per-title hook runs after every section of this file, before any resolution
                // change.
                AdditionalModification(settingsFile.FileName, ref userFileContent, ref regexReplacementError);

                // Only files flagged ContainsResolution are passed on, and the resolution step's
                // output becomes the file content.
                if(settingsFile.ContainsResolution)
                    resolutionChanged = ReplaceResolution(userFileContent, profileFileContent, out userFileContent);

                ModifiedUserFilesContent.Add(settingsFile.FileName, userFileContent);
            }

            // One failed section or parameter in any file makes the whole result
            // SETTINGS_MODIFICATION_FAILED, and ApplySettings then writes nothing.
            return (IntPtr) ((regexReplacementError || resolutionChanged) ? ReturnCode.SETTINGS_MODIFICATION_FAILED : ReturnCode.OK);
        }

        /// <summary>
        /// Checks whether user settings are equal to profile settings. 
        /// </summary>
        /// <returns>IntPtr success or error code</returns>
        protected virtual IntPtr VerifyIsProfileActive()
        {
            // Two separate flags, so that a missing match can outrank a value difference when the
            // result is chosen at the end.
            var anyUserProfileSettingsDifferent = IntPtr.Zero;
            var anyRegexNotMatched = IntPtr.Zero;

            foreach (var settingsFile in GameSettingFiles)
            {
                Logger.Info($"Comparing settings in {settingsFile.FileName} file");
                var profileFileContents = ReadFileContent(GetProfileTempFilePath(settingsFile.FileName));
                var userFileContents = ReadFileContent(GetUserFilePath(settingsFile.FileName));
                Logger.Info($"User and Profile config files read");

                foreach (var section in settingsFile.FileSections)
                {
                    var profileMatch = section.Regex.Match(profileFileContents);
                    var userMatch = section.Regex.Match(userFileContents);

                    // Compares values only inside a section found in both files.
                    if (profileMatch.Success && userMatch.Success)
                    {
                        var profileSectionValue = profileMatch.Value;
                        var userSectionValue = userMatch.Value;
                        foreach (var setting in section.Parameters)
                        {
                            var settingProfileMatch = setting.Match(profileSectionValue);
                            var settingUserMatch = setting.Match(userSectionValue);
                            if (settingProfileMatch.Success && settingUserMatch.Success)
                            {
                                Logger.Info($"Regex matched {setting}");
                                // Values are compared after trimming, so surrounding whitespace or
                                // line breaks do not count as a difference.
                                if (settingProfileMatch.Value.Trim() == settingUserMatch.Value.Trim())
                                {
                                    Logger.Info($"[Success] Values matches [{settingProfileMatch.Value.Trim()}]");
                                }
                                else
                                {
                                    Logger.Warning($"[Different values]");
                                    Logger.Warning($"[ProfileSetting] {settingProfileMatch.Value.Trim()}");
                                    Logger.Warning($"[UserSetting] {settingUserMatch.Value.Trim()}");
                                    anyUserProfileSettingsDifferent = (IntPtr) ReturnCode.SETTINGS_NOT_IDENTICAL;
                                }
                            }
                            else
                            {
                                Logger.Error($"[Failed] regex not matched {setting}");
                                Logger.Error($"[ProfileSettingMatch] {settingProfileMatch.Success}");
                                Logger.Error($"[UserSettingMatch] {settingUserMatch.Success}");
                                anyRegexNotMatched = (IntPtr) ReturnCode.SETTINGS_COMPARISON_FAILED;
                            }
                        }
                        foreach (var optionalSetting in section.OptionalParameters)
                        {
                            var settingProfileMatch = optionalSetting.Match(profileSectionValue);
                            var settingUserMatch = optionalSetting.Match(userSectionValue);
                            if (settingProfileMatch.Success && settingUserMatch.Success)
                            {
                                Logger.Info($"Regex matched - {optionalSetting}");
                                if (settingProfileMatch.Value.Trim() == settingUserMatch.Value.Trim())
                                {
                                    Logger.Info($"[Success] Values matches [{settingProfileMatch.Value.Trim()}]");
                                }
                                else
                                {
                                    Logger.Warning($"[Different values]");
                                    Logger.Warning($"[ProfileSetting] {settingProfileMatch.Value.Trim()}");
                                    Logger.Warning($"[UserSetting] {settingUserMatch.Value.Trim()}");
                                    anyUserProfileSettingsDifferent = (IntPtr) ReturnCode.SETTINGS_NOT_IDENTICAL;
                                }
                            }
                            else if (!settingProfileMatch.Success && !settingUserMatch.Success)
                            {
                                Logger.Info($"[Success] Both setting values are not present");
                            }
                            else
                            {
                                // An optional setting present on only one side counts as a
                                // difference, not as a failed match.
                                Logger.Warning($"Regex not matched - {optionalSetting}");
                                Logger.Warning($"[ProfileSettingMatch] {settingProfileMatch.Success}");
                                Logger.Warning($"[UserSettingMatch] {settingUserMatch.Success}");
                                anyUserProfileSettingsDifferent = (IntPtr) ReturnCode.SETTINGS_NOT_IDENTICAL;
                            }
                        }
                    }
                    else
                    {
                        // A section missing from either file makes the comparison fail.
                        Logger.Error($"Unable to match section {section.SectionName} in {settingsFile} file");
                        anyRegexNotMatched = (IntPtr) ReturnCode.SETTINGS_COMPARISON_FAILED;
                    }
                }
            }

            // Precedence worked through: if one section is missing and another value differs,
            // SETTINGS_COMPARISON_FAILED is returned. SETTINGS_NOT_IDENTICAL is returned only when
            // every regex matched. Zero means every checked value is equal.
            if (anyRegexNotMatched.IsError())
                return anyRegexNotMatched;
            else if (anyUserProfileSettingsDifferent.IsError())
                return anyUserProfileSettingsDifferent;
            else
                return IntPtr.Zero;
        }

        /// <summary>
        /// Checks whether user settings are equal to profile settings without checking matching values. 
        /// </summary>
        /// <returns>IntPtr success or error code</returns>
        protected virtual IntPtr VerifyIsProfileApplicable()
        {
            // Starts at OK and is lowered to SETTINGS_NOT_APPLICABLE by any miss. Every file and
            // section is still checked so that all misses get logged.
            var returnCode = ReturnCode.OK;
            
            foreach (var settingsFile in GameSettingFiles)
            {
                Logger.Info($"Comparing settings in {settingsFile.FileName} file");
                var profileFileContents = ReadFileContent(GetProfileTempFilePath(settingsFile.FileName));
                var userFileContents = ReadFileContent(GetUserFilePath(settingsFile.FileName));
                Logger.Info($"User and Profile config files read");
                
                foreach (var section in settingsFile.FileSections)
                {
                    var profileMatch = section.Regex.Match(profileFileContents);
                    var userMatch = section.Regex.Match(userFileContents);

                    if (profileMatch.Success && userMatch.Success)
                    {
                        Logger.Info($"Section {section.SectionName} in {settingsFile} file matched");
                        var profileSectionValue = profileMatch.Value;
                        var userSectionValue = userMatch.Value;

                        // Only required parameters are checked, and only for presence in both
                        // sections. Optional parameters and the values themselves are ignored.
                        foreach (var setting in section.Parameters)
                        {
                            var settingProfileMatch = setting.Match(profileSectionValue);
                            var settingUserMatch = setting.Match(userSectionValue);
                            if (!settingProfileMatch.Success || !settingUserMatch.Success)
                            {
                                Logger.Error($"[Failed] regex not matched {setting}");
                                Logger.Error($"[ProfileSettingMatch] {settingProfileMatch.Success}");
                                Logger.Error($"[UserSettingMatch] {settingUserMatch.Success}");
                                returnCode = ReturnCode.SETTINGS_NOT_APPLICABLE;
                            }
                        }
                    }
                    else
                    {
                        Logger.Error($"Unable to match section {section.SectionName} in {settingsFile} file");
                        returnCode = ReturnCode.SETTINGS_NOT_APPLICABLE;
                    }
                }
            }

            return (IntPtr)returnCode;
        }

        /// <summary>
        /// Writes each rewritten file in dictionary order and stops at the first failure. Files
        /// written before the failure keep their new content until RollbackSavingFiles runs.
        /// </summary>
        protected IntPtr SaveModifiedUserFiles()
        {
            try
            {
                foreach (var modifiedUserFileContent in ModifiedUserFilesContent)
                {
                    Logger.Info($"Saving file: {GetUserFilePath(modifiedUserFileContent.Key)}");
                    WriteFileContent(GetUserFilePath(modifiedUserFileContent.Key), modifiedUserFileContent.Value);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to save file");
                Logger.Error($"Exception {e.Message}");
                return (IntPtr) ReturnCode.SAVING_SETTINGS_FILE_FAILED;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Copies every backed-up file over the user file. It logs and stops at the first error
        /// without returning a code, so the caller's own code is what gets reported.
        /// </summary>
        protected void RollbackSavingFiles()
        {
            Logger.Info("Rollback started");
            try
            {
                foreach (var fileName in ProfileFileNames)
                {
                    Logger.Info($"Copying {fileName}");
                    Logger.Info($"From: {GetBackupTempFilePath(fileName)}");
                    Logger.Info($"To: {GetUserFilePath(fileName)}");
                    File.Copy(GetBackupTempFilePath(fileName), GetUserFilePath(fileName), overwrite: true);
                }
            }
            catch (Exception e)
            {
                Logger.Error("An error occured on rollback");
                Logger.Error($"Exception {e.Message}");
            }
        }

        /// <summary>
        /// Loads this title's restore records. It returns the database code unchanged on an error
        /// or on NO_SETTINGS_TO_RESTORE, and FilesToRestore is left unset in those cases.
        /// </summary>
        protected IntPtr GetFilesToRestore()
        {
            using var database = new IglooDatabase(CredentialManager);
            var resultCode = database.Games.GetAllTelvirixGameRestoreFiles(out var restoreFiles, TitleId);
            if (resultCode.IsError() || resultCode.Is(ReturnCode.NO_SETTINGS_TO_RESTORE))
                return resultCode;
            FilesToRestore = restoreFiles;

            FilesToRestore.ForEach(s =>
            {
                Logger.Info($"Restore file - {s.OriginalFileName} ({s.LocationPath})");
            });

            return IntPtr.Zero;
        }

        /// <summary>
        /// Checks every record before reporting, so the log lists all missing copies. One missing
        /// copy makes the result MISSING_RESTORE_FILE.
        /// </summary>
        protected IntPtr VerifyIfFilesToRestoreExists()
        {
            var returnCode = ReturnCode.OK;
            foreach (var filesToRestore in FilesToRestore)
            {
                if (!File.Exists(filesToRestore.LocationPath))
                {
                    Logger.Error($"Missing restore file - {filesToRestore.OriginalFileName} ({filesToRestore.LocationPath})");
                    returnCode = ReturnCode.MISSING_RESTORE_FILE;
                }
            }

            if(returnCode == ReturnCode.OK)
                Logger.Info($"All files for restore exists");
            
            return (IntPtr)returnCode;
        }

        /// <summary>
        /// For each record, writes the saved content over the user file and then deletes the saved
        /// copy. A failure stops the loop: files already handled stay restored and their copies
        /// stay deleted, while the database records are kept.
        /// </summary>
        protected IntPtr RestoreFiles()
        {
            foreach (var restoreFile in FilesToRestore)
            {
                try
                {
                    var fileContent = File.ReadAllText(restoreFile.LocationPath);
                    File.WriteAllText(GetUserFilePath(restoreFile.OriginalFileName), fileContent);
                    Logger.Info($"Restored file: {restoreFile.LocationPath} to {GetUserFilePath(restoreFile.OriginalFileName)}");
                    File.Delete(restoreFile.LocationPath);
                    Logger.Info($"Deleted {restoreFile.LocationPath}");
                }
                catch (Exception e)
                {
                    Logger.Error($"Error while restoring file - {restoreFile.OriginalFileName} ({restoreFile.LocationPath})");
                    Logger.Error($"Exception {e.Message}");
                    return (IntPtr) ReturnCode.RESTORING_SETTINGS_FILES_FAILED;
                }
            }

            using var database = new IglooDatabase(CredentialManager);
            // Clears every restore record for this title, and only after all files have been
            // restored.
            return database.Games.UpdateAllTelvirixGameRestoreFiles(null, TitleId);
        }

        /// <summary>
        /// Clears the database records first and empties the Restore folder only when that
        /// succeeds. This way the records and the files never disagree in the direction of records
        /// pointing at deleted files.
        /// </summary>
        protected IntPtr ClearRestore()
        {
            try
            {
                using var database = new IglooDatabase(CredentialManager);
                var resultCode = database.Games.UpdateAllTelvirixGameRestoreFiles(null, TitleId);
                if (resultCode.IsOk())
                    Storage.ClearDirectory(GetRestoreDirectoryPath(CacheLocation));
                return resultCode;
            }
            catch (Exception e)
            {
                Logger.Error("Error at ClearRestore");
                Logger.Error($"Exception {e.Message}");
                return (IntPtr) ReturnCode.CLEARING_RESTORE_PATH_FAILED;
            }
        }

        protected IntPtr SetTelvirixGameStatusApplied(int profileId)
        {
            // Status 1 marks the title as optimized with this profile. SetTelvirixGameStatus(0) marks
            // it as not optimized and clears the profile.
            var telvirixGameStatus = new TelvirixGameStatus
            {
                GameOptimizationStatus = 1,
                ProfileUsed = profileId
            };
            using var database = new IglooDatabase(CredentialManager);
            return database.Games.UpdateTelvirixGameStatus(status: telvirixGameStatus, titleId: TitleId);
        }

        /// <summary>
        /// Used with 0 by the restore paths. It always clears ProfileUsed, whatever status is
        /// given.
        /// </summary>
        protected IntPtr SetTelvirixGameStatus(int status)
        {
            var telvirixGameStatus = new TelvirixGameStatus
            {
                GameOptimizationStatus = status,
                ProfileUsed = null
            };
            using var database = new IglooDatabase(CredentialManager);
            return database.Games.UpdateTelvirixGameStatus(status: telvirixGameStatus, titleId: TitleId);
        }

        /// <summary>
        /// Stores the given version string for this title.
        /// </summary>
        protected IntPtr SetGameVersion(string version)
        {
            using var database = new IglooDatabase(CredentialManager);
            return database.Games.UpdateGameVersion(version: version, titleId: TitleId);
        }

        /// <summary>
        /// Logs the numeric and named code and returns it as an IntPtr. With clearTemp it first
        /// empties the per-title temp folder, which needs CacheLocation to be set.
        /// </summary>
        protected IntPtr Exit(ReturnCode rc, bool clearTemp)
        {
            if (clearTemp)
            {
                Storage.ClearDirectory(GetTempDirectoryPath(CacheLocation));
                Logger.Info("Cleared temp directory");
            }
            Logger.Info($"Exited with code {(int) rc} ({rc})");
            return new IntPtr((int) rc);
        }
        
        /// <summary>
        /// Same as the ReturnCode overload for a code that is already an IntPtr; the value is cast
        /// to ReturnCode for the log only.
        /// </summary>
        protected IntPtr Exit(IntPtr rc, bool clearTemp)
        {
            if (clearTemp)
            {
                Storage.ClearDirectory(GetTempDirectoryPath(CacheLocation));
                Logger.Info("Cleared temp directory");
            }
            Logger.Info($"Exited with code {rc} ({(ReturnCode)(int)rc})");
            return rc;
        }

        /// <summary>
        /// Logs a string reply, used by Handshake, and returns it unchanged.
        /// </summary>
        protected string Exit(string rc)
        {
            Logger.Info($"Exited with code {rc}");
            return rc;
        }

        /// <summary>
        /// Returns the primary screen's width and height as WPF reports them, in device-independent
        /// units rounded to whole numbers. At display scaling above 100 percent these are smaller
        /// than the physical pixels.
        /// </summary>
        protected int[] GetMaxSupportedResolution()
        {
            return new[]
            {
                Convert.ToInt32(SystemParameters.PrimaryScreenWidth),
                Convert.ToInt32(SystemParameters.PrimaryScreenHeight)
            };
        }

        /// <summary>
        /// Queries WMI for all video controllers and collects their Name values.
        /// </summary>
        protected string GetGraphicsAdapterName()
        {
            var searcher = new ManagementObjectSearcher("select * from Win32_VideoController");
            var videoControllerListNames = new List<string>();

            foreach (var o in searcher.Get())
            {
                var mo = (ManagementObject) o;
                videoControllerListNames.Add(mo["Name"].ToString());
            }
            
            // Returns the first adapter found. No adapter makes First throw, and a null Name
            // throws on ToString.
            return videoControllerListNames.First();
        }

        /// <summary>
        /// Per-title temp root; for example, cache "cache" with TitleId 42 gives "cache\Temp\42".
        /// </summary>
        protected string GetTempDirectoryPath(string cachePath)
        {
            return Path.Combine(cachePath, "Temp", TitleId.ToString());
        }

        /// <summary>
        /// Valid only after ExtractZipFile has set ExtractedFilesTempPath.
        /// </summary>
        protected string GetProfileTempFilePath(string fileName)
        {
            return Path.Combine(ExtractedFilesTempPath, fileName);
        }

        /// <summary>
        /// Valid only after CreateTemporaryBackup has set BackupFilesTempPath.
        /// </summary>
        protected string GetBackupTempFilePath(string fileName)
        {
            return Path.Combine(BackupFilesTempPath, fileName);
        }

        /// <summary>
        /// Per-title restore root; for example, "cache" with TitleId 42 gives "cache\Restore\42".
        /// </summary>
        protected string GetRestoreDirectoryPath(string cachePath)
        {
            return Path.Combine(cachePath, "Restore", TitleId.ToString());
        }

        protected string GetRestoreFilePath(string cachePath, string fileName)
        {
            return Path.Combine(GetRestoreDirectoryPath(cachePath), fileName);
        }

        /// <summary>
        /// Reads the whole file with File.ReadAllText. Virtual so that a title can read its
        /// settings files another way.
        /// </summary>
        protected virtual string ReadFileContent(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        /// <summary>
        /// Writes with File.WriteAllText, which uses UTF-8 without a byte order mark. Virtual so
        /// that a title can change how its files are written.
        /// </summary>
        protected virtual void WriteFileContent(string filePath, string contents)
        {
            File.WriteAllText(filePath, contents);
        }
    }
}
