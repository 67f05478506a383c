/*
 * Finds a game's executable through a per-user uninstall registry entry. The constructor splits a
 * "Key;ExePath" argument. Detect reads that entry's InstallLocation from both the 64-bit and the
 * 32-bit view of HKEY_CURRENT_USER, joins each distinct directory with ExePath, and keeps the
 * result if the file exists. Results accumulate in ExecutableLocations across calls, so
 * ConfirmDetection, which just reruns Detect, relies on the Contains check to avoid listing a path
 * twice.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Detection.Detectors
{
    /// <summary>
    ///     Discord is a voice and text chat application for the desktop and mobile devices, PC, Mac, iPhone, Android and
    ///     tablets
    /// </summary>
    public class DiscordDetector : IDetector
    {
        /// <param name="args">String format: Key;ExePath</param>
        public DiscordDetector(string args)
        {
            Loggers.Logger.Info("Discord detector initialized with args: " + args);
            // Parsing runs first, so invalid arguments throw InvalidArgsException and no detector
            // is built.
            ParseArg(args);
            ExecutableLocations = new List<string>();
        }


        private string RegBaseKey { get; } = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Detect fills this list and nothing clears it, so it holds every executable found by any
        /// call on this instance.
        /// </summary>
        public List<string> ExecutableLocations { get; set; }

        private string Key { get; set; }

        private string ExePath { get; set; }

        /// <summary>
        ///     Detect games using Discord
        /// </summary>
        /// <returns></returns>
        public bool Detect()
        {
            Loggers.Logger.Info("Detection started");

            var installLocations = new List<string>();

            // Both views are queried because the entry may be visible in only one of them; a null
            // or blank result from either view is skipped.
            var installLocation = GetInstallLocation(Key, RegistryView.Registry64);
            if (!string.IsNullOrWhiteSpace(installLocation))
            {
                installLocations.Add(installLocation);
                Loggers.Logger.Info("Install location " + installLocation + " found and added");
            }

            installLocation = GetInstallLocation(Key, RegistryView.Registry32);
            if (!string.IsNullOrWhiteSpace(installLocation))
            {
                installLocations.Add(installLocation);
                Loggers.Logger.Info($"Install location found and added ({installLocation})");
            }

            // Distinct drops the second copy when both views report the same directory, so two
            // identical paths lead to one file check.
            foreach (var loc in installLocations.Distinct())
            {
                // ExePath is relative to the install directory: for a location D and an ExePath of
                // "bin\\x.exe", the checked file is D\\bin\\x.exe.
                var executable = Path.Combine(loc, ExePath);
                Loggers.Logger.Info($"Checking executable ({executable})");
                if (File.Exists(executable) && !ExecutableLocations.Contains(executable))
                {
                    ExecutableLocations.Add(executable);
                    Loggers.Logger.Info($"Executable found and added ({executable})");
                }
                else Loggers.Logger.Warning($"Executable not found ({executable})");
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
        ///     Get Discord install location from registry
        /// </summary>
        /// <param name="keyToFind"></param>
        /// <param name="registryView"></param>
        /// <returns></returns>
        private string GetInstallLocation(string keyToFind, RegistryView registryView)
        {
            Loggers.Logger.Verbose($"Getting install location for {keyToFind} in {registryView}");
            try
            {
                var parentKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, registryView)
                        .OpenSubKey(RegBaseKey);
                Loggers.Logger.Verbose($"Looking in: {parentKey}");
                // The null-conditional returns null when the uninstall root is absent, and the
                // next check reports that as not found.
                var key = parentKey?.OpenSubKey(keyToFind);
                if (key == null)
                {
                    Loggers.Logger.Warning($"Unable to find key in {registryView}");
                    return null;
                }
                // If the InstallLocation value is missing, the ToString call below throws, and the
                // catch turns that into a null return, as it does for any registry access error.
                var installLocation = key.GetValue("InstallLocation");
                return installLocation.ToString();
            }
            catch (Exception ex)
            {
                Loggers.Logger.Error(@"Unknown error in ProgramsAndFeaturesDetector.GetInstallLocation");
                Loggers.Logger.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        ///     Parses the given string, to get the key of the game, and other related data
        /// </summary>
        /// <param name="args"></param>
        private void ParseArg(string args)
        {
            Loggers.Logger.Info(@"Parsing arguments");
            // Requiring a ';' guarantees that Split yields at least two parts, so index 1 exists,
            // and any parts after the second are ignored. For "K;bin\\x.exe", Key is "K" and
            // ExePath is "bin\\x.exe".
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(';'))
            {
                Key = args.Split(';')[0];
                // An ExePath with invalid path characters stays unset, so the check below throws
                // for it.
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1])) ExePath = args.Split(';')[1];
            }

            if (string.IsNullOrWhiteSpace(Key))
                throw new Exceptions.InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            Loggers.Logger.Info(@"Arguments parsed");
        }
    }
}
