/*
 * Finds a game's executable through Origin's local content cache. The constructor parses
 * "AppName;ExePath" arguments, fixes the cache root under the common application data folder, and
 * throws if the registry check finds no Origin client. Detect then looks in the folder named after
 * the app and scans its .mfst files for a dipinstallpath field. It turns that field into an
 * install folder and adds each existing executable found there to ExecutableLocations.
 * ConfirmDetection reruns the same scan, and the list is not cleared between calls, so paths added
 * by earlier calls stay in it.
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
    class OriginDetector : IDetector
    {
        #region Properties
        public List<string> ExecutableLocations { get; set; }
        /// <summary>
        /// Matches any character other than ASCII letters, digits, space and hyphen; Detect strips
        /// these from AppName to build the cache folder name, so "My Game: Deluxe" becomes "My Game
        /// Deluxe".
        /// </summary>
        private static Regex AlphanumericRegex { get; } = new Regex("[^a-zA-Z0-9 -]");
        /// <summary>
        /// Detect compares this against lowercased file text, so it has to stay lowercase.
        /// </summary>
        private static string LocationPattern { get; } = "dipinstallpath=";

        private string AppName { get; set; }
        private string ExePath { get; set; }

        private string OriginPath { get; set; }
        #endregion Properties



        #region Public methods

        public OriginDetector(string args)
        {
            Logger.Info($"Origin detector initialized with args: {args}");

            // Arguments are parsed first, so bad input throws InvalidArgsException before the
            // Origin install check runs.
            ParseArgs(args);
            OriginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Origin", "LocalContent");
            // The registry result only confirms that Origin is installed; OriginPath itself stays
            // the fixed LocalContent path set above.
            if (string.IsNullOrWhiteSpace(GetOriginPathFromRegistry()))
                throw new MissingVendorApplicationException("Origin is not installed");
            ExecutableLocations = new List<string>();
        }

        public bool Detect()
        {
            Logger.Info("Detection started");

            Logger.Verbose($"Validating Origin LocalContent directory ({OriginPath})");
            if (string.IsNullOrWhiteSpace(OriginPath) || !Directory.Exists(OriginPath))
            {
                Logger.Warning("Origin LocalContent directory doesn't exist");
                return false;
            }
            var cachePath = Path.Combine(OriginPath, AlphanumericRegex.Replace(AppName, ""));

            Logger.Verbose($"Looking for Origin cache directory ({cachePath})");
            if (!Directory.Exists(cachePath))
            {
                Logger.Warning($"Origin cache doesn't exist");
                return false;
            }
            // Only .mfst files directly in the cache folder are read; subfolders are not searched.
            var fileList = Directory.GetFiles(cachePath, "*.mfst", SearchOption.TopDirectoryOnly);

            if (fileList.Length < 1)
            {
                Logger.Warning($"Cache files not found");
                return false;
            }

            foreach (var file in fileList)
            {
                // GetFiles returns full paths, and Path.Combine returns a rooted second argument
                // unchanged, so this checks the listed file itself.
                if (!File.Exists(Path.Combine(cachePath, file)))
                {
                    Logger.Warning($"Cache file not found");
                    continue;
                }
                // Files without the install path entry are skipped early; the test ignores case
                // because the file text is lowercased first.
                if (!File.ReadAllText(Path.Combine(cachePath, file)).ToLower().Contains(LocationPattern))
                    continue;

                Logger.Verbose($"Validating cache files ({file})");
                if (string.IsNullOrWhiteSpace(file))
                {
                    Logger.Warning($"Cache file not found");
                    continue;
                }

                try
                {
                    // The manifest is treated as &-separated fields; the first field that contains
                    // the pattern in any case and is longer than it is taken, so a bare
                    // "dipinstallpath=" with no value is passed over.
                    var installLocation = File.ReadAllText(Path.Combine(cachePath, file)).Split("&".ToCharArray()).FirstOrDefault(e => e.ToLower().Contains(LocationPattern.ToLower()) && e.ToLower().Length > LocationPattern.Length);
                    if (string.IsNullOrWhiteSpace(installLocation))
                    {
                        Logger.Verbose($"Location not found in file {file}");
                        continue;
                    }

                    // Example: the field "dipinstallpath=C%3a%5cGames%5cApp%5c" loses its prefix
                    // and is unescaped to "C:\Games\App\"; with ExePath "bin\app.exe" this gives
                    // "C:\Games\App\bin\app.exe".
                    installLocation = installLocation.Replace(LocationPattern, "").Trim();
                    var exePath = Path.Combine(Uri.UnescapeDataString(installLocation), ExePath);
                    Logger.Info($"Checking executable ({exePath})");
                    if (File.Exists(exePath))
                    {
                        ExecutableLocations.Add(exePath);
                        Logger.Info($"Executable found and added ({exePath})");
                    }
                    else
                    {
                        Logger.Warning($"Executable not found ({exePath})");
                    }
                }
                catch (Exception e)
                {
                    // A failure on one manifest is logged, and the loop moves on to the next file.
                    Logger.Error("Unknown error in OriginDetector.Detect");
                    Logger.Error(e.Message);
                }

            }

            // True when the list holds any path, including paths added by earlier calls.
            return ExecutableLocations.Any();
        }

        public bool ConfirmDetection()
        {
            Logger.Info($"Confirming detection");
            return Detect();
        }

        #endregion Public methods



        #region Private methods

        /// <summary>
        /// Expects "AppName;ExePath"; any text after a second semicolon is ignored. ExePath is kept
        /// only when Common.HasInvalidPathCharacters returns false; otherwise it stays null and the
        /// check below throws.
        /// </summary>
        private void ParseArgs(string args)
        {
            Logger.Info($"Parsing arguments");
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(";"))
            {
                AppName = args.Split(';')[0];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1]))
                    ExePath = args.Split(';')[1];
            }

            if (string.IsNullOrWhiteSpace(AppName))
                throw new InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new InvalidArgsException("Invalid ExePath Value");
            Logger.Info($"Arguments parsed");
        }

        private string GetOriginPathFromRegistry()
        {
            Logger.Verbose("Looking for Origin path in registry");
            var originPath = Common.GetOriginParameterFromRegistry("ClientPath");

            // Both the file named by ClientPath and its folder must exist; the folder is what gets
            // returned.
            if (!string.IsNullOrWhiteSpace(originPath) && Directory.Exists(new FileInfo(originPath).DirectoryName) && File.Exists(originPath))
            {
                Logger.Verbose($"Origin path found in registry ({originPath})");
                return new FileInfo(originPath).DirectoryName;
            }

            Logger.Verbose("Origin path not found in registry");
            return null;
        }
        #endregion Private methods

    }
}
