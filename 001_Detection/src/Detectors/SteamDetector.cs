/*
 * Finds a game's executable in the Steam libraries by its numeric app id. The constructor parses
 * "Appid;ExePath" and then locates Steam through the registry or the default Program Files (x86)
 * folder. It throws if neither place holds Steam.exe, and it seeds the library list with the
 * folder it found. Detect adds the libraries named in libraryfolders.vdf, reads each library's app
 * manifest for the game's installdir, and joins steamapps\common\installdir with ExePath. Each
 * executable that exists and is not yet listed goes into ExecutableLocations, and ConfirmDetection
 * runs Detect again.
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
    class SteamDetector : IDetector
    {
        #region Properties
        public List<string> ExecutableLocations { get; set; }
        private int? Appid { get; set; }
        private string ExePath { get; set; }

        private string SteamPath { get; }
        /// <summary>
        /// Holds only SteamPath at first; each Detect call appends the libraries read from
        /// libraryfolders.vdf.
        /// </summary>
        private List<string> SteamLibraries { get; }
        #endregion Properties



        #region Public methods

        public SteamDetector(string args)
        {
            Logger.Info($"Steam detector initialized with args: {args}");

            ParseArgs(args);
            SteamPath = GetSteamPathFromRegistry();
            if (string.IsNullOrWhiteSpace(SteamPath))
                SteamPath = GetSteamPathFromDefaultInstallPath();

            if (string.IsNullOrWhiteSpace(SteamPath))
                throw new MissingVendorApplicationException("Steam is not installed");

            Logger.Verbose($"Steam install location found in {SteamPath}");

            SteamLibraries = new List<string> { SteamPath };
            ExecutableLocations = new List<string>();
        }

        public bool Detect()
        {
            Logger.Info("Detection started");

            // The main install must have a steamapps folder because libraryfolders.vdf is read
            // from there; without it, no library is checked.
            if (!Directory.Exists(Path.Combine(SteamPath, "steamapps")))
            {
                Logger.Warning("No steamapps directory in Steam install location");
                return false;
            }

            // Each Detect call appends the file's libraries again, so the list gains repeated
            // entries; the Contains check further down keeps ExecutableLocations free of repeats.
            // A missing libraryfolders.vdf makes ReadAllText throw out of Detect.
            SteamLibraries.AddRange(ReadLibraryFoldersFile(Path.Combine(SteamPath, "steamapps")));

            foreach (var steamLibrary in SteamLibraries)
            {
                Logger.Verbose($"Checking {steamLibrary}");
                // Libraries without a steamapps folder are skipped without a warning.
                if (Directory.Exists(Path.Combine(steamLibrary, "steamapps")))
                {
                    // With Appid 1234, the manifest looked for is
                    // "<library>\steamapps\appmanifest_1234.acf".
                    var appManifestFilePath = Path.Combine(steamLibrary, "steamapps", $"appmanifest_{Appid}.acf");
                    Logger.Verbose($"Checking app manifest file {appManifestFilePath}");
                    if (!File.Exists(appManifestFilePath))
                    {
                        Logger.Warning($"Unable to find app manifest file ({appManifestFilePath})");
                        continue;
                    }

                    var installDirectory = ReadAppManifestFile(appManifestFilePath);
                    // If the manifest has no installdir, this library is skipped.
                    if (installDirectory == null)
                    {
                        Logger.Warning($"No install directory in app manifest file ({appManifestFilePath})");
                        continue;
                    }
                    // Example: library "D:\Lib" and installdir "MyGame" give
                    // "D:\Lib\steamapps\common\MyGame"; ExePath "bin\game.exe" then yields
                    // "D:\Lib\steamapps\common\MyGame\bin\game.exe".
                    var installPath = Path.Combine(steamLibrary, "steamapps", "common", installDirectory);

                    Logger.Verbose($"Checking game install path {installPath}");
                    if (!Directory.Exists(Path.Combine(installPath)))
                    {
                        Logger.Warning($"Unable to find install directory ({installPath})");
                    }
                    else
                    {
                        installPath = Path.Combine(installPath, ExePath);
                        Logger.Info($"Checking executable ({installPath})");
                        if (File.Exists(installPath) && !ExecutableLocations.Contains(installPath))
                        {
                            ExecutableLocations.Add(installPath);
                            Logger.Info($"Executable found and added ({installPath})");
                        }
                        else
                        {
                            Logger.Warning($"Executable not found ({installPath})");
                        }
                    }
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
        private void ParseArgs(string args)
        {
            Logger.Info($"Parsing arguments");
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(";"))
            {
                // A non-numeric or zero app id leaves Appid null or zero, and the check below
                // throws; any text after a second semicolon is ignored.
                if (int.TryParse(args.Split(';')[0], out var appid))
                    Appid = appid;
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1]))
                    ExePath = args.Split(';')[1];
            }
            if (Appid == null || Appid == 0)
                throw new InvalidArgsException("Invalid Appid Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new InvalidArgsException("Invalid ExePath Value");
            Logger.Info($"Arguments parsed");
        }

        private string GetSteamPathFromRegistry()
        {
            var steamPath = Common.GetSteamParameterFromRegistry("InstallPath");
            Logger.Verbose($"Looking for steam path in registry ({steamPath})");
            // The registry folder counts only if it exists and holds Steam.exe.
            if (!string.IsNullOrWhiteSpace(steamPath) && Directory.Exists(steamPath) && File.Exists(Path.Combine(steamPath, "Steam.exe")))
            {
                Logger.Verbose($"Steam path found in registry ({steamPath})");
                return steamPath;
            }
            Logger.Verbose("Steam path not found in registry");
            return null;
        }

        private string GetSteamPathFromDefaultInstallPath()
        {
            var defaultInstallDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Steam");
            Logger.Verbose($"Looking for steam directory in default location ({defaultInstallDirectory})");
            if (Directory.Exists(defaultInstallDirectory) && File.Exists(Path.Combine(defaultInstallDirectory, "Steam.exe")))
            {
                return defaultInstallDirectory;
            }

            Logger.Warning("Unable to find Steam install directory in default location");
            return null;
        }

        private List<string> ReadLibraryFoldersFile(string steamappsPath)
        {
            // Captures the quoted value after a quoted single-digit key, so "1" "D:\\Lib" yields
            // D:\\Lib exactly as written in the file; keys of two or more digits do not match.
            var filePathRegex = new Regex("\"\\d\"\\s+\"(.*?)\"");
            var libraryFoldersFileContent = File.ReadAllText(Path.Combine(steamappsPath, "libraryfolders.vdf"));
            var matches = filePathRegex.Matches(libraryFoldersFileContent);

            var result = new List<string>();
            foreach (Match match in matches)
            {
                result.Add(match.Groups[1].Value);
            }

            return result;
        }

        private string ReadAppManifestFile(string appManifestFilePath)
        {
            // The non-greedy capture stops at the next quote; only the first installdir entry is
            // used, and null is returned when there is none.
            var installDirRegex = new Regex("\"installdir\"\\s+\"(.*?)\"");
            var appManifestFileContent = File.ReadAllText(appManifestFilePath);
            var match = installDirRegex.Match(appManifestFileContent);

            if (!match.Success) return null;

            return match.Groups[1].Value;
        }
        #endregion Private methods
    }
}
