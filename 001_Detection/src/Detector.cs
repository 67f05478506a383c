/*
 * Public entry point of the detection library. A caller must first pass Handshake, which sets
 * HandshakeSuccessful; every other public method returns HANDSHAKE_FAILED until then.
 * SetConfigurationParameters then stores the connection parameters that every later DBContext is
 * built from, and checks the required tables. DetectGame tries a title's detection actions by
 * priority and saves the first hit as a detection record. ConfirmGameDetection re-checks that
 * record with the same detector, StartGame reads it back to pick a game starter, and
 * CreateGameCacheLocation unpacks a title's zip into a per-title cache folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Detection.Loggers;
using Detection.Database;
using System.Web.Script.Serialization;
using System.IO.Compression;
using System.Linq;

namespace Detection
{
    public class Detector
    {
        private const string logFileName = "Detection";
        /// <summary>
        /// Handshake markers: the caller's decrypted token must start with ExpectedTokenValue, and
        /// a successful reply carries ReturnTokenValue.
        /// </summary>
        protected internal const string ExpectedTokenValue = "AGSVALUE";
        protected internal const string ReturnTokenValue = "GCPVALUE";
        public bool HandshakeSuccessful { get; set; }
        /// <summary>
        /// Set only by SetConfigurationParameters, even when parsing fails, and null until that
        /// call; every DBContext below is built from it.
        /// </summary>
        private ConnectionParameters _connectionParametersProvided;

        /// <summary>
        /// Decrypts the token and expects exactly two '_'-separated parts: the expected marker and
        /// a yyyy-MM-dd HH-mm-ss timestamp strictly within the last 90 seconds. A token 30 seconds
        /// old passes, while one 100 seconds old or stamped in the future fails. On success it
        /// answers with the encrypted return marker plus the current time. Every failure, including
        /// exceptions, answers with an encrypted random number instead, so the reply is always an
        /// encrypted string.
        /// </summary>
        public string Handshake(string encryptedToken)
        {
            try
            {
                Logger.Info("Handshake started");
                Logger.Verbose("Received token - " + encryptedToken);
                var tokenArray = DataProtection.Decrypt(encryptedToken).Split('_');
                // An extra underscore inside the value also produces more than two parts and fails
                // here.
                if (tokenArray.Length != 2)
                {
                    var rnd = new Random().Next();
                    return DataProtection.Encrypt(rnd.ToString());
                }
                var tokenValue = tokenArray[0];
                // ParseExact with a null provider uses the current culture; a malformed timestamp
                // throws and ends in the catch.
                var tokenDateTime = DateTime.ParseExact(tokenArray[1], "yyyy-MM-dd HH-mm-ss", null);
                if (tokenValue == ExpectedTokenValue
                    &&
                    tokenDateTime < DateTime.Now
                    &&
                    tokenDateTime > DateTime.Now.AddSeconds(-90))
                {
                    // Nothing in this class sets the flag back to false, so one successful
                    // handshake unlocks the instance from then on.
                    HandshakeSuccessful = true;
                    Logger.Info("Handshake Successful");
                    return DataProtection.Encrypt(
                        $"{ReturnTokenValue}_{DateTime.Now:yyyy-MM-dd HH-mm-ss}");
                }
                var random = new Random().Next();
                return DataProtection.Encrypt(random.ToString());
            }
            catch (Exception ex)
            {
                Logger.Error("Unknown error in Handshake");
                Logger.Error(ex.GetBaseException().Message);
                var rnd = new Random().Next();
                return DataProtection.Encrypt(rnd.ToString());
            }
        }

        /// <summary>
        /// Gated like the other public calls; verbose logging is opt-in.
        /// </summary>
        public IntPtr EnableLogger(bool enableVerbose = false)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);
            Logger.SetLogFile(logFileName, enableVerbose);
            return Common.Exit(ReturnCode.OK);
        }


        /// <summary>
        /// Chooses between fresh detection and a re-check. With no detection record, the title's
        /// JSON is detected from scratch. With status 1, the old record is deleted first so that
        /// the fresh run writes a new one. Any other status goes to ConfirmGameDetection, which
        /// re-checks only the previously recorded action.
        /// </summary>
        public IntPtr DetectGame(int titleid)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);

            Logger.Info($@"Getting informations from DB for id: {titleid}");

            TelvirixGameInfo titleJSON;
            TelvirixGameDetection titleDetection;
            using (var dbContext = new DBContext(_connectionParametersProvided))
            {
                titleJSON = dbContext.GetTelvirixGameInfo(titleid);
                Logger.Info("Informations received from DB");
                titleDetection = dbContext.GetTelvirixGameDetection(titleid);
            }

            if (titleJSON == null)
            {
                Logger.Error("Missing game informations from DB");
                return Common.Exit(ReturnCode.GAME_INFO_MISSING);
            }

            if (titleDetection == null)
            {
                Logger.Verbose("Game wasn't detected before");
                return DetectGame(titleJSON.GameJSON);
            }

            switch (titleDetection.DetectionStatus)
            {
                case 1:
                    Logger.Verbose("Game was previously detected, removing DB entry");
                    // Deletion happens before detection, so if no action succeeds this time the
                    // title is left with no record at all.
                    using (var dbContext = new DBContext(_connectionParametersProvided))
                    {
                        dbContext.DeleteTelvirixGameDetection(titleid);
                        Logger.Verbose("DB entry deleted");
                    }
                    Logger.Verbose("Checking if game is still detectable");
                    return DetectGame(titleJSON.GameJSON);
                default:
                    return ConfirmGameDetection(titleid, titleDetection);
            }
        }

        /// <summary>
        /// Runs the actions in descending Priority and stops at the first detector whose Detect
        /// succeeds and whose record is saved. An action is logged and the next one tried when its
        /// detector cannot be built, it does not detect, its save fails, or it throws. When no
        /// actions remain, the result is GAME_NOT_DETECTED.
        /// </summary>
        internal IntPtr DetectGame(string jSon)
        {
            if (!DeserializeTitle(jSon, out Title title, out ReturnCode returnCode))
                return Common.Exit(returnCode);
            Logger.Info($"Detecting title: {title.Name}, ID: {title.TitleId}");

            if (title.GameDetectionActions.Length < 1)
            {
                Logger.Error("Missing detection actions");
                return Common.Exit(ReturnCode.GAME_DETECTION_ACTIONS_ARE_MISSING);
            }

            Logger.Info("Number of detection actions: " + title.GameDetectionActions.Length);

            // In simulation mode a placeholder record is written; its return code is discarded,
            // and the real loop below still runs.
            if (_connectionParametersProvided.Simulation)
            {
                SimulateGameDetection(title);
            }

            foreach (var action in title.GameDetectionActions.OrderByDescending(s => s.Priority))
            {
                try
                {
                    // Any non-zero code means the factory failed (unknown action, bad arguments or
                    // missing launcher) and detector is null, so the action is skipped.
                    if (Common.DetermineDetectorType(action, out IDetector detector) != IntPtr.Zero)
                    {
                        continue;
                    }

                    if (detector.Detect())
                    {
                        Logger.Info($"{title.Name} detected using {action.ActionName} detector!");
                        Logger.Info("Setting successful detection entry in DB");
                        using (var dbContext = new DBContext(_connectionParametersProvided))
                        {
                            // The detector's executable list is flattened by PathListToString into
                            // one separator-joined string for the record.
                            if (dbContext.SetTelvirixGameDetection(
                                title.TitleId,
                                action.ActionID,
                                action.Arguments,
                                Common.PathListToString(detector.ExecutableLocations),
                                title.StartupArguments))
                            {
                                Logger.Info("DB entry set\n");
                                return Common.Exit(ReturnCode.OK);
                            }
                            // A failed save falls through to the next action instead of returning.
                            Logger.Error("Unable to set DB entry");
                        }
                    }
                    else
                    {
                        Logger.Warning($"{action.ActionName} detector was unable to detect {title.Name}");
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from a detector or from the database are contained per action, so
                    // one faulty action does not stop the remaining ones.
                    Logger.Error("Exception: " + ex.Message);
                }
            }
            Logger.Warning("Unable to detect " + title.Name + "\n");
            return Common.Exit(ReturnCode.GAME_NOT_DETECTED);
        }

        /// <summary>
        /// Public wrapper that loads the stored record; a missing record reaches the overload as
        /// null.
        /// </summary>
        public IntPtr ConfirmGameDetection(int titleId)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);

            Logger.Info($@"Confirming detection for ID: {titleId}");
            TelvirixGameDetection titleDetection;
            using (var dbContext = new DBContext(_connectionParametersProvided))
            {
                titleDetection = dbContext.GetTelvirixGameDetection(titleId);
            }
            return ConfirmGameDetection(titleId, titleDetection);
        }

        /// <summary>
        /// Returns OK when the detector still confirms the game, whose status is set to 1 (detected,
        /// so a game that came back is listed again); otherwise the status is set to 0 (not
        /// detected) and GAME_NOT_DETECTED is returned.
        /// </summary>
        internal IntPtr ConfirmGameDetection(int titleId, TelvirixGameDetection detection)
        {
            if (detection == null || !detection.ActionID.HasValue)
            {
                return Common.Exit(ReturnCode.GAME_DETECTION_RECORD_IS_MISSING);
            }

            // The stored ActionID and arguments rebuild the same detector type that produced the
            // record.
            var res = Common.DetermineDetectorType((DetectionAction.ActionNames)detection.ActionID.Value,
                detection.ActionArguments, out IDetector detector);
            // A null detector means the factory failed, and its code is passed through unchanged.
            if (detector == null)
            {
                return res;
            }

            // Uses ConfirmDetection rather than Detect; the record is kept either way and only its
            // status changes.
            if (!detector.ConfirmDetection())
            {
                using (var dbContext = new DBContext(_connectionParametersProvided))
                {
                    dbContext.UpdateTelvirixGameDetectionStatus(titleId, 0);
                }
                return Common.Exit(ReturnCode.GAME_NOT_DETECTED);
            }

            using (var dbContext = new DBContext(_connectionParametersProvided))
            {
                dbContext.UpdateTelvirixGameDetectionStatus(titleId, 1);
            }
            return Common.Exit(ReturnCode.OK);
        }

        /// <summary>
        /// Unpacks a title's zip into the cache root from the database plus the title ID.
        /// Subfolders in the zip are profile IDs: with root C:\Cache and title 42, entry
        /// 7/settings.zip goes to C:\Cache\42\Profile7\settings.zip and profile 7 is registered.
        /// Root-level .dll files go to Wrapper, a root settings.zip goes to Profile1 and registers
        /// profile 1, and other root files stay in the title folder. Existing files are
        /// overwritten.
        /// </summary>
        public IntPtr CreateGameCacheLocation(int titleId, string zipLocation)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);

            if (!File.Exists(zipLocation))
                return Common.Exit(ReturnCode.ZIP_FILE_NOT_FOUND);

            // Guards against SetConfigurationParameters never having been called, or having been
            // called with parameters that failed to parse.
            if (this._connectionParametersProvided == null || !this._connectionParametersProvided.Parsed)
                return Common.Exit(ReturnCode.DB_CONFIGURATION_PARAMETERS_PARSE_ERROR);
            string dbPath;
            using (var dbContext = new DBContext(_connectionParametersProvided))
            {
                dbPath = dbContext.GetCacheLocation();
            }
            if (string.IsNullOrEmpty(dbPath))
                return Common.Exit(ReturnCode.CACHE_LOCATION_CONFIGURATION_MISSING_IN_DB);

            dbPath = $"{dbPath}\\{titleId}";
            if (!Directory.Exists(dbPath))
                Directory.CreateDirectory(dbPath);
            if (!Directory.Exists(dbPath))
                return Common.Exit(ReturnCode.CACHE_LOCATION_PERMISSION_DENIED);

            using (var archive = ZipFile.OpenRead(zipLocation))
            foreach (var ent in archive.Entries)
            {
                // Directory entries have an empty Name and are skipped; their files arrive as
                // separate entries.
                if (string.IsNullOrEmpty(ent.Name))
                    continue;
                var outputFilePath = dbPath;
                if (ent.FullName.Contains(@"\") || ent.FullName.Contains("/")) // profiles
                {
                    // The folder part is the full name with the file name and all separators
                    // removed, so it must be a plain integer. A deeper path such as a/b/c.txt
                    // gives "ab" and aborts with INVALID_PROFILE_ID, leaving any entries already
                    // extracted on disk.
                    if (!int.TryParse(ent.FullName.Replace(ent.Name, "").Replace(@"\", "").Replace("/", "").Trim(),
                        out int profileID)
                    )
                        return Common.Exit(ReturnCode.INVALID_PROFILE_ID);
                    outputFilePath += $"\\Profile{profileID}";
                    // Registration runs once per file in a profile folder, so a folder holding
                    // several files registers the same profile several times.
                    using (var dbContext = new DBContext(_connectionParametersProvided))
                    {
                        dbContext.SetTelvirixGameAvailableProfile(titleId, profileID, outputFilePath);
                    }
                }
                else
                {
                    // Root-level matching is case-insensitive because the name is lowered first.
                    if (ent.FullName.ToLower().EndsWith(".dll"))
                        outputFilePath += "\\Wrapper";
                    else if (ent.FullName.ToLower().Equals("settings.zip"))
                    {
                        outputFilePath += "\\Profile1";
                        using (var dbContext = new DBContext(_connectionParametersProvided))
                        {
                            dbContext.SetTelvirixGameAvailableProfile(titleId, 1, outputFilePath);
                        }
                    }
                }
                if (!Directory.Exists(outputFilePath))
                    Directory.CreateDirectory(outputFilePath);
                if (!Directory.Exists(outputFilePath))
                    return Common.Exit(ReturnCode.CACHE_LOCATION_PERMISSION_DENIED);
                // The overwrite flag replaces files left by an earlier unpack of the same title.
                ent.ExtractToFile(outputFilePath + @"\" + ent.Name, true);
            }

            return Common.Exit(ReturnCode.OK);
        }

        /// <summary>
        /// Writes a placeholder detection record using the first action and sample.exe as the
        /// executable. It returns OK when saved, GAME_NOT_DETECTED when the save returns false, and
        /// a save error code on exception. DeserializeTitle has already ensured that at least one
        /// action exists.
        /// </summary>
        private IntPtr SimulateGameDetection(Title title)
        {
            try
            {
                using (var dbContext = new DBContext(_connectionParametersProvided))
                {
                    if (dbContext.SetTelvirixGameDetection(
                        title.TitleId,
                        title.GameDetectionActions[0].ActionID,
                        title.GameDetectionActions[0].Arguments,
                        "sample.exe",
                        title.StartupArguments)) return Common.Exit(ReturnCode.OK);
                }
            }
            catch (Exception)
            {
                return Common.Exit(ReturnCode.GAME_DETECTION_DATABASE_SAVE_ERROR);
            }

            return Common.Exit(ReturnCode.GAME_NOT_DETECTED);
        }

        /// <summary>
        /// Rejects the JSON unless Name, StartupArguments and a non-empty GameDetectionActions are
        /// all present; errors of the two caught types also map to INCORRECT_INPUT. Callers must
        /// ignore title whenever false is returned.
        /// </summary>
        private static bool DeserializeTitle(string json, out Title title, out ReturnCode returnCode)
        {
            Logger.Info("Deserializing informations from DB");
            Logger.Verbose("Received json:\n" + json);
            title = null;
            returnCode = ReturnCode.OK;
            var serializer = new JavaScriptSerializer();
            
            try
            {
                title = serializer.Deserialize<Title>(json);
                if (title.Name == null || title.StartupArguments == null || title.GameDetectionActions == null || title.GameDetectionActions.Length == 0)
                {
                    Logger.Error("Incorrect input");
                    returnCode = ReturnCode.INCORRECT_INPUT;
                    return false;
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Incorrect input, exception: " + ex.Message);
                returnCode = ReturnCode.INCORRECT_INPUT;
                return false;
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Incorrect input, exception: " + ex.Message);
                returnCode = ReturnCode.INCORRECT_INPUT;
                return false;
            }
            Logger.Info("Deserialization successful!");
            return true;
        }

        /// <summary>
        /// Parses the stored StartupParameters as an array and sorts it by ascending Priority, the
        /// opposite order to detection actions. A JSON null makes OrderBy throw
        /// ArgumentNullException, which the ArgumentException catch maps to INCORRECT_INPUT.
        /// </summary>
        private bool DeserializeArgs(string json, out TitleStartupArguments[] args, out ReturnCode returnCode)
        {
            args = null;
            returnCode = ReturnCode.OK;

            var serializer = new JavaScriptSerializer();

            try
            {
                args = serializer.Deserialize<TitleStartupArguments[]>(json);
                args = args.OrderBy(t => t.Priority).ToArray();
            }
            catch (InvalidOperationException)
            {
                returnCode = ReturnCode.INCORRECT_INPUT;
                return false;
            }
            catch (ArgumentException)
            {
                returnCode = ReturnCode.INCORRECT_INPUT;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Must follow a successful handshake and come before any database call. The parameters are
        /// stored before validation, so an unparsable string still replaces the previous
        /// configuration. When parsing succeeds, the three required tables are checked in order.
        /// </summary>
        public IntPtr SetConfigurationParameters(string parameters)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);
            _connectionParametersProvided = new ConnectionParameters(parameters);
            using (_ = new DBContext(_connectionParametersProvided))
            {
                if (!_connectionParametersProvided.Parsed)
                    return Common.Exit(ReturnCode.DB_INCORRECT_CONFIGURATION_PARAMETERS);

                return CheckDbTablesCompatibility(new List<string>
                {
                    DetectionTablesDefinition.GAME_INFO_TABLE_NAME,
                    DetectionTablesDefinition.GAME_AVAILABLE_PROFILE_TABLE_NAME,
                    DetectionTablesDefinition.GAME_DETECTION_TABLE_NAME
                });
            }
        }

        /// <summary>
        /// Checks the tables in list order and stops at the first failure, returning that table's
        /// own code; an exception while checking also counts as failure. Codes below 1 are
        /// replaced, so a table failure never comes back as a value under 1.
        /// </summary>
        private IntPtr CheckDbTablesCompatibility(List<string> listOfTables)
        {
            try
            {
                foreach (var table in listOfTables)
                {
                    var code = DetectionTablesDefinition.DetectionRequiredTables[table].returnCode;
                    if ((int)code < 1)
                    {
                        code = ReturnCode.DB_TABLES_COMPATIBILITY_ISSUE;
                    }
                    try
                    {
                        using (var dbContext = new DBContext(_connectionParametersProvided))
                        {
                            if (!dbContext.CheckTableCorrectness(table))
                                return Common.Exit(code);
                        }
                    }
                    catch
                    {
                        return Common.Exit(code);
                    }
                }
            }
            catch
            {
                // Reached when a name is missing from DetectionRequiredTables and the lookup
                // throws.
                return Common.Exit(ReturnCode.DB_TABLES_COMPATIBILITY_ISSUE);
            }

            return Common.Exit(ReturnCode.OK);
        }

        /// <summary>
        /// Starts the program, blocks until it exits and passes its exit code through as the
        /// result, so a child's code is indistinguishable from a ReturnCode. Process.Start returns
        /// null when no new process was started, which maps to GAME_START_FAIL.
        /// </summary>
        public IntPtr RunExternalExecutable(string executable, string arguments)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);
            if (string.IsNullOrWhiteSpace(executable))
                return Common.Exit(ReturnCode.INCORRECT_INPUT);

            var processInfo = new ProcessStartInfo
            {
                FileName = executable
            };

            if (!string.IsNullOrWhiteSpace(arguments))
                processInfo.Arguments = arguments;

            var process = Process.Start(processInfo);
            process?.WaitForExit();

            return process != null ? Common.Exit(process.ExitCode) : Common.Exit(ReturnCode.GAME_START_FAIL);
        }

        /// <summary>
        /// Reads the detection record and tries its startup options in ascending Priority. An
        /// option is used only if its DetectionRestriction is empty or lists the record's ActionID.
        /// For example, with ActionID 3, an option restricted to [2] is skipped and an unrestricted
        /// one is tried. The first StartApp that returns zero ends the loop.
        /// </summary>
        public IntPtr StartGame(int titleId)
        {
            if (!HandshakeSuccessful)
                return Common.Exit(ReturnCode.HANDSHAKE_FAILED);

            TelvirixGameDetection res;
            using (var dbContext = new DBContext(_connectionParametersProvided))
            {
                res = dbContext.GetTelvirixGameDetection(titleId);
            }
            if (res == null)
            {
                return Common.Exit(ReturnCode.GAME_DETECTION_RECORD_IS_MISSING);
            }
            if (!DeserializeArgs(res.StartupParameters, out TitleStartupArguments[] args, out ReturnCode returnCode))
            {
                return Common.Exit(returnCode);
            }

            // Stays -1 when no option passes the filters or the record has no ActionID; otherwise
            // the last StartApp result is returned.
            var finalResult = new IntPtr(-1);
            foreach (var op in args)
            {
                if (res.ActionID != null)
                {
                    if (op.DetectionRestriction.ToList().Count > 0)
                    {
                        if (!op.DetectionRestriction.ToList().Contains(res.ActionID.Value))
                            continue;
                    }

                    finalResult = Common.DetermineStarterType((GameStarter.StarterOptions)op.StarterID,
                                                                    out GameStarter gStarter);
                    // A starter that cannot be built aborts the whole start instead of moving on
                    // to the next option.
                    if (finalResult != Common.Exit(ReturnCode.OK))
                    {
                        return finalResult;
                    }
                    finalResult = gStarter.StartApp(titleId, op, res);
                    if (finalResult == IntPtr.Zero)
                    {
                        return finalResult;
                    }
                }
            }

            return finalResult;
        }
    }
}
