/*
 * Finds a game's executable from the launcher's install list. The constructor splits an
 * "AppName;ExePath" argument and throws unless the registry points to a launcher directory that
 * holds EpicGamesLauncher.exe. Detect reads LauncherInstalled.dat under the common application
 * data folder, cuts out the JSON array and deserializes it into EpicStoreTitleDescription entries.
 * For an entry whose AppName matches without regard to case, it joins that entry's InstallLocation
 * with ExePath. Found paths accumulate in ExecutableLocations, ConfirmDetection reruns Detect, and
 * any read or parse error makes Detect return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;


namespace Detection.Detectors
{
    /// <summary>
    ///     Epic Games Launcher detector.
    /// </summary>
    internal class EpicGamesDetector : IDetector
    {
        public EpicGamesDetector(string args)
        {
            Loggers.Logger.Info("Epic Games Launcher detector initialized with args: " + args);
            ParseArgs(args);
            // The cache directory is a fixed location under CommonApplicationData and does not
            // depend on the registry lookup that follows.
            EpicPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Epic", "UnrealEngineLauncher");
            // The registry result serves only as an installation check and is not stored; a null
            // or blank result throws MissingVendorApplicationException.
            if (string.IsNullOrWhiteSpace(GetEpicPathFromRegistry()))
                throw new Exceptions.MissingVendorApplicationException("Epic Games Launcher is not installed");
            ExecutableLocations = new List<string>();
        }

        public List<string> ExecutableLocations { get; set; }

        private static Regex AlphanumericRegex { get; } = new Regex("[^a-zA-Z0-9 -]");
        private static string LocationPattern { get; } = "dipinstallpath=";

        private string AppName { get; set; }

        private string ExePath { get; set; }

        private string EpicPath { get; set; }

        /// <summary>
        ///     Detect games using Epic Games Launcher.
        /// </summary>
        /// <returns></returns>
        public bool Detect()
        {
            Loggers.Logger.Info("Detection started");
            Loggers.Logger.Verbose($"Validating Epic Games Launcher cache directory ({EpicPath})");
            if (string.IsNullOrWhiteSpace(EpicPath) || !Directory.Exists(EpicPath))
            {
                Loggers.Logger.Warning($"Epic Games Launcher cache directory doesn't exist ({EpicPath})");
                return false;
            }

            var file = Path.Combine(EpicPath, "LauncherInstalled.dat");
            Loggers.Logger.Verbose($"Looking for Epic Games cache file ({file})");
            if (!File.Exists(file))
            {
                Loggers.Logger.Warning("Epic Games Launcher cache file doesn't exist");
                return false;
            }

            try
            {
                Loggers.Logger.Verbose("Deserializing cache file");
                var data = File.ReadAllText(file);
                // Takes the text from the first '[' through the first ']'. The second Substring
                // uses an index from the full text, which still fits because '[' comes before ']'
                // inside the prefix: `{"InstallationList":[{...}]}` yields `[{...}]`. The first
                // ']' ends the slice, so the array must contain none before its own end. If either
                // bracket is missing, the slicing or the steps after it throw, and the catch
                // returns false.
                var json = data.Substring(0, data.IndexOf(']') + 1).Substring(data.IndexOf('[')).Trim();
                // JavaScriptSerializer fills the two public fields of EpicStoreTitleDescription
                // from the JSON members with those names.
                var descriptions = new JavaScriptSerializer().Deserialize<EpicStoreTitleDescription[]>(json);
                foreach (var desc in descriptions)
                {
                    Loggers.Logger.Verbose(desc.AppName + " found in cache file");

                    // The comparison ignores case, so a configured "abc" matches an entry named
                    // "ABC".
                    if (desc.AppName.ToLower().Equals(AppName.ToLower()))
                    {
                        Loggers.Logger.Verbose(desc.AppName + " install directory found in " + desc.InstallLocation);

                        var executable = Path.Combine(desc.InstallLocation, ExePath);
                        Loggers.Logger.Info($"Checking executable ({executable})");
                        // On success the full path is stored and the loop stops; otherwise the
                        // warning below is logged and later entries are still checked.
                        if (File.Exists(executable) && !ExecutableLocations.Contains(executable))
                        {
                            // GetFullPath normalizes the combined path, for example by resolving
                            // ".." segments inside ExePath.
                            ExecutableLocations.Add(Path.GetFullPath(executable));
                            Loggers.Logger.Info($"Executable found and added ({executable})");
                            break;
                        }

                        Loggers.Logger.Warning($"Executable not found ({executable})");
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Logger.Error("Unknown error in EpicGamesDetector.Detect");
                Loggers.Logger.Error(ex.Message);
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
            Loggers.Logger.Info("Confirming detection");
            return Detect();
        }

        /// <summary>
        ///     Parses the given string, to get the key of the game, and other related data
        /// </summary>
        /// <param name="args"></param>
        private void ParseArgs(string args)
        {
            Loggers.Logger.Info(@"Parsing arguments");
            // The format is "AppName;ExePath". The ';' check guarantees index 1 exists, and
            // further parts are ignored. An ExePath with invalid path characters stays unset and
            // triggers the exception below.
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(';'))
            {
                AppName = args.Split(';')[0];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1])) ExePath = args.Split(';')[1];
            }

            if (string.IsNullOrWhiteSpace(AppName))
                throw new Exceptions.InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            Loggers.Logger.Info(@"Arguments parsed");
        }

        /// <summary>
        ///     Get the Epic path from registry
        /// </summary>
        /// <returns></returns>
        private static string GetEpicPathFromRegistry()
        {
            Loggers.Logger.Verbose(@"Looking for Epic Games Launcher in registry");
            // Common supplies the launcher's install root, looked up under the INSTALLDIR name; a
            // blank result means not installed.
            var launcherPath = Common.GetEpicParameterFromRegistry("INSTALLDIR");

            if (string.IsNullOrWhiteSpace(launcherPath))
            {
                Loggers.Logger.Verbose(@"Epic Games Launcher not found in registry");
                return null;
            }

            // The Win64 binaries folder is tried first; the Win32 folder is checked only when
            // Win64 lacks EpicGamesLauncher.exe, and null is returned when neither holds it.
            var exeLocation = Path.Combine(launcherPath, @"Launcher", "Engine", @"Binaries", @"Win64");
            Loggers.Logger.Verbose("exeLocation combined");
            if (!string.IsNullOrWhiteSpace(exeLocation) && Directory.Exists(exeLocation) &&
                File.Exists(Path.Combine(exeLocation, "EpicGamesLauncher.exe")))
            {
                Loggers.Logger.Verbose($"Epic Games Launcher path found in registry ({exeLocation})");
                return exeLocation;
            }

            exeLocation = Path.Combine(launcherPath, @"Launcher", "Engine", @"Binaries", @"Win32");
            if (!string.IsNullOrWhiteSpace(exeLocation) && Directory.Exists(exeLocation) &&
                File.Exists(Path.Combine(exeLocation, "EpicGamesLauncher.exe")))
            {
                Loggers.Logger.Verbose($"Epic Games Launcher path found in registry ({exeLocation})");
                return exeLocation;
            }

            Loggers.Logger.Verbose(@"Epic Games Launcher not found in registry");
            return null;
        }

        /// <summary>
        /// Deserialization target for one entry of the install list; its public fields receive the
        /// entry's install directory and name.
        /// </summary>
        internal class EpicStoreTitleDescription
        {
            #region Members

            /// <summary>
            ///     Installation path to item
            /// </summary>
            public string InstallLocation;

            /// <summary>
            ///     Name of application
            /// </summary>
            public string AppName;

            #endregion
        }
    }
}
