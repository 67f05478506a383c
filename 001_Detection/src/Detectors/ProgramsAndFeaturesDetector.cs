/*
 * Finds a game's executable through its uninstall entry in the HKEY_LOCAL_MACHINE registry hive.
 * The constructor parses "Key;ExePath" arguments, where Key is the uninstall subkey name. Detect
 * asks GetInstallLocation for the InstallLocation value in the 64-bit registry view and then in
 * the 32-bit view. It joins each folder found with ExePath and adds the executables that exist to
 * ExecutableLocations. ConfirmDetection simply runs Detect again.
 */
using Detection.Exceptions;
using Detection.Loggers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Detection.Detectors
{
    class ProgramsAndFeaturesDetector : IDetector
    {
        #region Properties
        public List<string> ExecutableLocations { get; set; }
        private string UninstallKey { get; } = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Fallback path, tried in the same registry view when the subkey is missing under
        /// UninstallKey.
        /// </summary>
        private string UninstallKey64 { get; } = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        private string Key { get; set; }
        private string ExePath { get; set; }
        #endregion Properties



        #region Public methods

        public ProgramsAndFeaturesDetector(string args)
        {
            Logger.Info($"ProgramsAndFeatures detector initialized with args: {args}");

            ParseArg(args);
            ExecutableLocations = new List<string>();
        }

        public bool Detect()
        {
            Logger.Info("Detection started");

            var installLocationsPaths = new List<string>();

            // Both views are searched, and they can return the same folder; the duplicate check
            // below then adds that path only once.
            var foundedInstallPath = GetInstallLocation(Key, RegistryView.Registry64);
            if (!string.IsNullOrWhiteSpace(foundedInstallPath))
            {
                installLocationsPaths.Add(foundedInstallPath);
                Logger.Info($"Install location {foundedInstallPath} found and added");
            }

            foundedInstallPath = GetInstallLocation(Key, RegistryView.Registry32);
            if (!string.IsNullOrWhiteSpace(foundedInstallPath))
            {
                installLocationsPaths.Add(foundedInstallPath);
                Logger.Info($"Install location found and added ({foundedInstallPath})");
            }

            foreach (var path in installLocationsPaths)
            {
                var exePath = Path.Combine(path, ExePath);
                Logger.Info($"Checking executable ({exePath})");
                // The Contains check keeps one entry per path across both views and across
                // repeated Detect calls; a path that is already listed falls to the else branch.
                if (File.Exists(exePath) && !ExecutableLocations.Contains(exePath))
                {
                    ExecutableLocations.Add(exePath);
                    Logger.Info($"Executable found and added ({exePath})");
                }
                else
                {
                    Logger.Warning($"Executable not found ({exePath})");
                }
            }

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
        /// Returns the InstallLocation string of keyToFind, or null. The subkey is looked up first
        /// under the standard Uninstall path and then under the WOW6432Node path, both in the given
        /// view.
        /// </summary>
        private string GetInstallLocation(string keyToFind, RegistryView registryView)
        {
            Logger.Verbose($"Getting install location for {keyToFind} in {registryView}");
            try
            {
                var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                var uninstallKey = registryKey.OpenSubKey(UninstallKey);
                Logger.Verbose($"Looking in: {uninstallKey}");
                var uninstallKeyList = uninstallKey?.OpenSubKey(keyToFind);
                if (uninstallKeyList == null)
                {
                    uninstallKey = registryKey.OpenSubKey(UninstallKey64);
                    Logger.Verbose($"Key not found, looking in: {uninstallKey}");
                    uninstallKeyList = uninstallKey?.OpenSubKey(keyToFind);
                    if (uninstallKeyList == null)
                    {
                        Logger.Warning($"Unable to find key in {registryView}");
                        return null;
                    }
                }
                // If the subkey exists but has no InstallLocation value, GetValue returns null and
                // ToString throws; the catch below turns that into a null result.
                return uninstallKeyList.GetValue("InstallLocation").ToString();
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error in ProgramsAndFeaturesDetector.GetInstallLocation");
                Logger.Error(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Expects "Key;ExePath"; any further segments are ignored. A missing key, or an ExePath
        /// rejected by Common.HasInvalidPathCharacters, throws InvalidArgsException.
        /// </summary>
        private void ParseArg(string args)
        {
            Logger.Info($"Parsing arguments");
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(";"))
            {
                Key = args.Split(';')[0];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1]))
                    ExePath = args.Split(';')[1];
            }
            if (string.IsNullOrWhiteSpace(Key))
                throw new InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new InvalidArgsException("Invalid ExePath Value");
            Logger.Info($"Arguments parsed");
        }

        #endregion Private methods
    }
}
