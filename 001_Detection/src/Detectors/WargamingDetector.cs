/*
 * Finds a game's executable through the game center's per-app cache. The constructor splits an
 * "AppName;ExePath" argument and throws unless the apps folder under the common application data
 * folder exists. Detect opens the AppName subfolder, reads the first file listed there, treats
 * that file's trimmed text as the game's install directory and joins ExePath to it. Found paths go
 * into ExecutableLocations, any exception makes Detect return false, and ConfirmDetection reruns
 * Detect.
 */
using Detection.Loggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Detection.Detectors
{
    /// <summary>
    ///     Wargaming detector
    /// </summary>
    internal class WargamingDetector : IDetector
    {
        public WargamingDetector(string args)
        {
            Logger.Info("Wargaming detector initialized with args: " + args);
            ParseArgs(args);
            // The apps folder is a fixed location, and its absence is what makes the constructor
            // report the vendor application as missing.
            WargamingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Wargaming.net", "GameCenter", "apps");
            if (string.IsNullOrWhiteSpace(WargamingPath) ||
                !Directory.Exists(WargamingPath))
                throw new Exceptions.MissingVendorApplicationException("Wargaming is not installed");
            Logger.Verbose("Wargaming install location found in " + WargamingPath);
            ExecutableLocations = new List<string>();
        }

        public List<string> ExecutableLocations { get; set; }

        private string AppName { get; set; }

        private string ExePath { get; set; }

        private string WargamingPath { get; set; }

        /// <summary>
        ///     Detect games using Wargaming
        /// </summary>
        /// <returns></returns>
        public bool Detect()
        {
            Logger.Info("Detection started");
            try
            {
                // Each app has its own subfolder inside the apps folder, named by AppName.
                var wargamingCachePath = Path.Combine(WargamingPath, AppName);
                Logger.Verbose($"Validating Wargaming cache file directory ({wargamingCachePath})");
                if (!Directory.Exists(wargamingCachePath))
                {
                    Logger.Warning($"Wargaming cache directory for {AppName} doesn't exist");
                    return false;
                }

                if (Directory.GetFiles(wargamingCachePath).Length < 1)
                {
                    Logger.Warning($"Couldn't find Wargaming cache files for {AppName}");
                    return false;
                }

                // Only the first file is read, in whatever order GetFiles lists them; other files
                // in the folder are ignored.
                var wargamingCacheFile = Directory.GetFiles(wargamingCachePath)[0];
                if (!File.Exists(wargamingCacheFile))
                {
                    Logger.Warning($"Cache file for {AppName} doesn't exist ({wargamingCacheFile})");
                    return false;
                }

                Logger.Verbose($"Reading cache file ({wargamingCacheFile})");
                // The whole content, trimmed, is used as a directory: a file holding C:\\G
                // followed by a newline gives C:\\G, which is then joined with ExePath.
                var data = File.ReadAllText(wargamingCacheFile).Trim();
                if (string.IsNullOrWhiteSpace(data))
                {
                    Logger.Warning("Cache file is empty");
                    return false;
                }

                // Content with invalid path characters makes Path.Combine throw, and the catch
                // returns false.
                var executable = Path.Combine(data, ExePath);
                Logger.Info($"Checking executable ({executable})");
                if (File.Exists(executable))
                {
                    // GetFullPath normalizes the stored path, for example by resolving ".."
                    // segments in ExePath.
                    ExecutableLocations.Add(Path.GetFullPath(executable));
                    Logger.Info($"Executable found and added ({executable})");
                }
                else Logger.Warning($"Executable not found ({executable})");
            }
            catch (Exception ex)
            {
                Logger.Error("Unknown error in WargamingDetector.Detect");
                Logger.Error(ex.Message);
                return false;
            }

            return ExecutableLocations.Any();
        }

        /// <summary>
        ///     Calls the Detect method
        /// </summary>
        /// <returns></returns>
        public bool ConfirmDetection()
        {
            Logger.Info("Confirming detection");
            return Detect();
        }

        /// <summary>
        ///     Parses the given string, to get the key of the game, and other related data
        /// </summary>
        /// <param name="args"></param>
        private void ParseArgs(string args)
        {
            Logger.Info(@"Parsing arguments");
            // The format is "AppName;ExePath". The ';' check ensures index 1 exists, and extra
            // parts are ignored. An ExePath with invalid path characters stays unset and triggers
            // the exception below.
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(';'))
            {
                AppName = args.Split(';')[0];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1])) ExePath = args.Split(';')[1];
            }

            if (string.IsNullOrWhiteSpace(AppName))
                throw new Exceptions.InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            Logger.Info(@"Arguments parsed");
        }
    }
}
