/*
 * Finds a game's executable through the vendor launcher's registry data. The constructor splits a
 * "RegistryAppId;ExePath" argument, confirms that the launcher's install directory holds
 * Uplay.exe, and keeps the launcher's main registry key obtained from Common. Detect reads
 * Installs\<RegistryAppId>\InstallDir under that key, checks that the directory exists, and adds
 * the joined ExePath to ExecutableLocations when the file exists. ConfirmDetection simply reruns
 * Detect.
 */
using Detection.Loggers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Detection.Detectors
{
    /// <summary>
    ///     Uplay detector
    /// </summary>
    internal class UplayDetector : IDetector
    {
        public UplayDetector(string args)
        {
            Logger.Info("Uplay detector initialized with args: " + args);
            ParseArgs(args);
            UplayPath = GetUplayPathFromRegistry();
            // The main key is fetched before the installation check, and Detect reads all game
            // data through it.
            UplayRegistryKey = Common.GetUplayMainKey();
            if (string.IsNullOrWhiteSpace(UplayPath))
                throw new Exceptions.MissingVendorApplicationException("Uplay is not installed");
            Logger.Verbose("Uplay install location found in " + UplayPath);
            ExecutableLocations = new List<string>();
        }

        public List<string> ExecutableLocations { get; set; }

        private string RegistryAppId { get; set; }

        private string ExePath { get; set; }

        private string UplayPath { get; set; }

        /// <summary>
        ///     Registry key - Uplay
        /// </summary>
        private RegistryKey UplayRegistryKey { get; set; }

        /// <summary>
        ///     Detect games using Uplay
        /// </summary>
        /// <returns></returns>
        public bool Detect()
        {
            Logger.Info("Detection started");
            // Each ?. yields null when a subkey is missing, and "as string" yields null for a
            // value that is not a string, so both cases reach the blank check below.
            var gameLocation = UplayRegistryKey.OpenSubKey("Installs")?.OpenSubKey(RegistryAppId)
                ?.GetValue("InstallDir") as string;
            Logger.Verbose($"Validating game installation path ({gameLocation})");
            if (string.IsNullOrWhiteSpace(gameLocation))
            {
                Logger.Warning("Unable to find game install location in registry");
                return false;
            }

            if (!Directory.Exists(gameLocation))
            {
                Logger.Warning("Game directory doesn't exist");
                return false;
            }

            // For an InstallDir of D and an ExePath of "bin\\g.exe", the checked file is
            // D\\bin\\g.exe.
            var executablePath = Path.Combine(gameLocation, ExePath);
            Logger.Info($"Checking executable ({executablePath})");
            if (File.Exists(executablePath))
            {
                ExecutableLocations.Add(executablePath);
                Logger.Info($"Executable found and added ({executablePath})");
            }

            return ExecutableLocations.Any();
        }

        /// <summary>
        ///     Call the detect method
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
            // The format is "RegistryAppId;ExePath". The ';' check ensures index 1 exists, and
            // extra parts are ignored. An ExePath with invalid path characters stays unset and
            // triggers the exception below.
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(';'))
            {
                RegistryAppId = args.Split(';')[0];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1])) ExePath = args.Split(';')[1];
            }

            if (string.IsNullOrWhiteSpace(RegistryAppId))
                throw new Exceptions.InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            Logger.Info(@"Arguments parsed");
        }

        /// <summary>
        ///     Parameter from registry (InstallDir)
        /// </summary>
        private string GetUplayPathFromRegistry()
        {
            // The launcher counts as installed only when this value is non-blank, names an
            // existing directory, and that directory contains Uplay.exe; otherwise null is
            // returned.
            var path = Common.GetUplayParameterFromRegistry("InstallDir");
            Logger.Verbose("Looking for Uplay path in registry (" + path + ")");
            if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path) &&
                File.Exists(Path.Combine(path, "Uplay.exe")))
            {
                Logger.Verbose("Uplay path found in registry (" + path + ")");
                return path;
            }

            Logger.Verbose("Uplay path not found in registry");
            return null;
        }
    }
}
