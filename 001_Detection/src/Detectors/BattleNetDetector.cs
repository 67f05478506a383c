/*
 * Finds a game's executable through the Battle.net launcher's product database. The constructor
 * parses an 'AppName;ExePath' argument and throws unless a registry-reported Battle.net folder
 * holds Battle.net.exe. Detect then reads product.db from the Agent folder under the common
 * application data folder. GetTheGameInstallPath picks the line after each line naming the app,
 * FindGameInstallPath strips non-path characters from it, and each resulting folder joined with
 * ExePath is kept if that file exists. ExecutableLocations accumulates across calls, so
 * ConfirmDetection, which simply reruns Detect, adds only paths not already listed.
 */
using Detection.Exceptions;
using Detection.Loggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
namespace Detection.Detectors
{
    class BattleNetDetector : IDetector
    {
        #region Public Properties
        /// <summary>
        /// Filled by Detect with full paths of executables that exist; it starts empty and is never
        /// cleared, so results from earlier calls remain.
        /// </summary>
        public List<string> ExecutableLocations { get; set; }
        #endregion
        #region Private Properties
        private string AppName { get; set; }
        private string ExePath { get; set; }
        /// <summary>
        /// Agent folder under the common application data folder, where product.db is read; it is
        /// set in the constructor independently of the registry location.
        /// </summary>
        private string BattlenetPath { get; set; }
		#endregion
		#region Constructor
		/// <summary>
		///    Arguments: AppName;ExePath
		///    Example arguments:
		///         heroes of the storm;EXE
		/// </summary>
		/// <param name="args"></param>
		public BattleNetDetector(string args)
        {
            Logger.Info($"BattleNet detector initialized with args: {args}");
            // Runs before the registry check, so malformed arguments throw InvalidArgsException
            // even on a machine without Battle.net.
            ParseArgs(args);
            BattlenetPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Battle.net", "Agent");

            // The registry path is only used as an installation check and is not stored; a missing
            // value, missing folder or missing Battle.net.exe makes construction fail.
            if (string.IsNullOrWhiteSpace(GetBattlenetPathFromRegistry()))
            {
                throw new Exceptions.MissingVendorApplicationException("BattleNet is not installed");
            }

            ExecutableLocations = new List<string>();
        }
        #endregion Constructor

        #region Methods

        #region IDetector Methods
        /// <summary>
        ///    Detects all possible installations of BattleNet game in current system
        /// </summary>
        /// <returns></returns>
        public bool Detect()
        {
            Logger.Info("Detection started");
            Logger.Verbose($"Validating BattleNet directory ({BattlenetPath})");
            if (string.IsNullOrWhiteSpace(BattlenetPath) || !Directory.Exists(BattlenetPath))
            {
                Logger.Warning("BattleNet directory doesn't exist");
                return false;
            }

            // look for database file
            var databasePath = Path.Combine(BattlenetPath, "product.db");
            Logger.Verbose($"Looking for BattleNet database ({databasePath})");
            if (!File.Exists(databasePath))
            {
                Logger.Warning("BattleNet database doesn't exist");
                return false;
            }

            // Any exception other than NotSupportedException inside this block, including a read
            // failure on product.db, is logged and returns false even if some locations were
            // already added during this call.
            try
            {
                var locations = GetTheGameInstallPath(File.ReadAllText(databasePath));
                if (locations.Count < 1)
                {
                    Logger.Warning("No potential game install paths found in BattleNet database");
                    return false;
                }

                foreach (var location in locations)
                {
                    try
                    {
                        // Path.Combine returns ExePath alone when it is rooted; GetFullPath
                        // normalizes the forward slashes from the database, so 'C:/Games/HotS'
                        // with 'HotS.exe' becomes 'C:\Games\HotS\HotS.exe'.
                        var exe = Path.GetFullPath(Path.Combine(location, ExePath));
                        Logger.Info($"Checking executable ({exe})");
                        // The Contains check keeps repeated database entries or repeated Detect
                        // calls from adding the same path twice.
                        if (File.Exists(exe) && !ExecutableLocations.Contains(exe))
                        {
                            ExecutableLocations.Add(exe);
                            Logger.Info($"Executable found and added ({exe})");
                        }
                        else
                        {
                            Logger.Warning($"Executable not found ({exe})");
                        }
                    }
                    catch (NotSupportedException) { }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Unknown error in BattleNetDetector.Detect");
                Logger.Error(ex.Message);
                return false;
            }

            // return value based on whether any executable location was found
            return ExecutableLocations.Any();
        }

        /// <summary>
        ///    Used to extract potential game install locations from the BattleNet database
        /// </summary>
        /// <param name="fileText"></param>
        /// <returns></returns>
        private List<string> GetTheGameInstallPath(string fileText)
        {
            Logger.Info("Extracting paths from BattleNet database");
            var gameLocations = new List<string>();

            // reads line of text until it finds AppName in the database then
            // look for the first block of characters starting from the next line
            bool isNextLineKeyFile = false;

            // Splitting on the characters of Environment.NewLine treats '\r' and '\n' separately,
            // so on Windows 'a\r\nb' yields 'a', an empty string and 'b'; the fallback below to
            // the element after the one following a match handles that empty entry.
            var lines = fileText.Split(Environment.NewLine.ToArray());
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                // Case-insensitive substring match; every matching line starts a new capture, so
                // an app named several times in the database can yield several locations.
                if (line.ToLower().Contains(AppName.ToLower()))
                {
                    Logger.Verbose($@"Found {AppName} in line {line}");
                    isNextLineKeyFile = true;
                    continue;
                }

                // Handles only the element right after a match; the flag is cleared whether or not
                // a path was found.
                if (isNextLineKeyFile)
                {
                    // find the game install path
                    var gameLocation = FindGameInstallPath(line);

                    // keeps the path from the drive letter on, if one is present
                    var badFolderRegex = Regex.Match(gameLocation ?? string.Empty, @"\w:\/.*");
                    // For example '*C:/Games/HotS' from FindGameInstallPath becomes
                    // 'C:/Games/HotS'; values without a word character, colon and forward slash in
                    // sequence pass through unchanged.
                    if (badFolderRegex.Success)
                    {
                        gameLocation = badFolderRegex.Value;
                    }

                    if (!string.IsNullOrWhiteSpace(gameLocation))
                    {
                        gameLocations.Add(gameLocation);
                        Logger.Verbose($@"Potential game install path found and added ({gameLocation})");
                    }
                    else if (i + 1 < lines.Length)
                    {
                        // access next line
                        line = lines[i + 1];
                        // Reached when the element after the match yields nothing, typically the
                        // empty string between '\r' and '\n'; the loop visits this element again
                        // on the next iteration, but with the flag cleared, so it is not captured
                        // a second time.
                        gameLocation = FindGameInstallPath(line);

                        // keeps the path from the drive letter on, if one is present
                        badFolderRegex = Regex.Match(gameLocation ?? string.Empty, @"\w:\/.*");
                        if (badFolderRegex.Success)
                        {
                            gameLocation = badFolderRegex.Value;
                        }

                        // add only if the value is valid
                        if (!string.IsNullOrWhiteSpace(gameLocation))
                        {
                            gameLocations.Add(gameLocation);
                            Logger.Verbose($@"Potential game install path found and added ({gameLocation})");
                        }
                    }

                    isNextLineKeyFile = false;
                    continue;
                }
            }

            // Returns an empty list rather than null when nothing matches, which Detect turns into
            // a false result.
            return gameLocations;
        }

        /// <summary>
        ///    Searches and extracts the game install path from the specified line
        /// </summary>
        /// <param name="fileLine"></param>
        /// <returns></returns>
        private string FindGameInstallPath(string fileLine)
        {
            Logger.Verbose($"Looking for game install path in line: {fileLine}");

            // Trimming first removes surrounding whitespace so the scan below starts at the first
            // meaningful character.
            var gameLocation = fileLine.Trim();
            var finalLocation = new List<char>();
            bool foundFirstValidCharacter = false;
            foreach (var character in gameLocation)
            {
                // Leading characters outside these categories are skipped until the first accepted
                // one, then the first rejected character ends the path; ':', '/' and '\' count as
                // punctuation, so drive paths survive. A control character followed by 'C:/Games'
                // and another control character gives 'C:/Games'.
                if (char.IsLetterOrDigit(character) ||
                    char.IsPunctuation(character) ||
                    char.IsSeparator(character) ||
                    char.IsWhiteSpace(character) ||
                    char.IsSurrogate(character))
                {
                    foundFirstValidCharacter = true;
                    finalLocation.Add(character);
                }
                else if (foundFirstValidCharacter)
                {
                    // stop at the first invalid character after the path
                    break;
                }
            }

            // Returns null rather than an empty string when no character was accepted; callers
            // treat null and whitespace alike.
            if (finalLocation.Count > 0)
            {
                return new string(finalLocation.ToArray()).Trim();
            }
            return null;
        }

        /// <summary>
        ///    Calls Detect()
        /// </summary>
        /// <returns></returns>
        public bool ConfirmDetection()
        {
            // Re-reads product.db; paths already in ExecutableLocations are not added again, and a
            // true result can come from paths found by an earlier call.
            return Detect();
        }
        #endregion

        #region Private Methods
        /// <summary>
        ///    Validates and parses arguments to the detector instance
        /// </summary>
        /// <param name="args"></param>
        private void ParseArgs(string args)
        {
            if (!string.IsNullOrWhiteSpace(args))
            {
                if (args.Contains(";"))
                {
                    // Only the first two ';'-separated parts are used: 'heroes of the storm;EXE'
                    // gives AppName 'heroes of the storm' and ExePath 'EXE', and any further parts
                    // are ignored.
                    AppName = args.Split(';')[0];
                    // An ExePath that Common.HasInvalidPathCharacters rejects is left unset and
                    // triggers the InvalidArgsException below.
                    if (!Common.HasInvalidPathCharacters(args.Split(';')[1]))
                    {
                        ExePath = args.Split(';')[1];
                    }
                }
            }

            // Arguments without a ';' leave both values unset, so this AppName check throws first.
            if (string.IsNullOrWhiteSpace(AppName))
            {
                throw new Exceptions.InvalidArgsException("Invalid Key Value");
            }

            if (string.IsNullOrWhiteSpace(ExePath))
            {
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            }
        }

        /// <summary>
        ///    Retrieves Battle.net installed folder from windows registry
        /// </summary>
        /// <returns></returns>
        private static string GetBattlenetPathFromRegistry()
        {
            Logger.Verbose($"Looking for BattleNet path in registry");
            // Reads the Battle.net InstallLocation value through Common; the folder must exist and
            // contain Battle.net.exe to count as an installation.
            var registryBattleNetPath = Common.GetUBattleNetParameterFromRegistry("InstallLocation");

            if (!string.IsNullOrWhiteSpace(registryBattleNetPath) &&
            Directory.Exists(registryBattleNetPath) &&
            File.Exists(Path.Combine(registryBattleNetPath, "Battle.net.exe")))
            {
                Logger.Verbose($"BattleNet path found in registry ({registryBattleNetPath})");
                return registryBattleNetPath;
            }

            Logger.Verbose($"BattleNet path not found in registry");
            return null;
        }

        #endregion

        #endregion
    }
}
