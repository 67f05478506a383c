/*
 * Searches the Programs and Features uninstall entries for a game and checks its executable. The
 * constructor splits a "Publisher;GameName;ExePath" argument. Detect walks four registry roots:
 * HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER, each in the 64-bit and the 32-bit view. For each root,
 * LookForRightKey tries the standard Uninstall key and then the WOW6432Node one, and
 * SearchForInstallLocation returns the InstallLocation of the first subkey whose Publisher and
 * DisplayName begin with the configured values, after both sides are stripped of punctuation. Each
 * location is joined with ExePath, and existing files accumulate in ExecutableLocations across
 * calls.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Detection.Detectors
{
    /// <summary>
    ///     Tries to detect games from Programs and Features (Control Panel Uninstall list)
    /// </summary>
    internal class ProgramsAndFeaturesSearchDetector : IDetector
    {
        public ProgramsAndFeaturesSearchDetector(string args)
        {
            Loggers.Logger.Info("ProgramsAndFeaturesSearch detector initialized with args: " + args);
            ParseArg(args);
            ExecutableLocations = new List<string>();
        }

        private string UninstallKey { get; } = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private string UninstallKeyMixMode { get; } = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Matches every character other than ASCII letters, digits, space and hyphen; replacing
        /// those with "" strips them, so "Foo, Inc." becomes "Foo Inc".
        /// </summary>
        private Regex AlphanumericRegex { get; } = new Regex("[^a-zA-Z0-9 -]");

        /// <summary>
        ///     Publisher field in registry key
        /// </summary>
        private string PublisherKeyName { get; } = "Publisher";

        /// <summary>
        ///     Game name field in registry key
        /// </summary>
        private string GameDisplayKeyName { get; } = "DisplayName";

        /// <summary>
        ///     Install location field in registry key
        /// </summary>
        private string InstallLocationKeyName { get; } = "InstallLocation";

        /// <summary>
        /// These are opened in a field initializer, so the four base keys exist before the
        /// constructor body runs and are reused by every Detect call; their order sets the order of
        /// gameLocations.
        /// </summary>
        private readonly List<RegistryKey> _listOfBaseKeys = new List<RegistryKey>
        {
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64),
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32),
                RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64),
                RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32)
        };

        public List<string> ExecutableLocations { get; set; }

        public string Publisher { get; set; }

        public string GameName { get; set; }

        public string ExePath { get; set; }

        /// <summary>
        ///     Detect a game
        /// </summary>
        /// <returns></returns>
        public bool Detect()
        {
            Loggers.Logger.Info("Detection started");
            var gameLocations = new List<string>();
            foreach (var baseKey in _listOfBaseKeys)
            {
                // Each root that yields a location adds one entry, so the same directory can
                // appear several times; the Contains check below skips the repeats.
                var installLocation = LookForRightKey(baseKey);
                Loggers.Logger.Verbose($"Looking for game path in {baseKey}");
                if (!string.IsNullOrWhiteSpace(installLocation))
                {
                    gameLocations.Add(installLocation);
                    Loggers.Logger.Verbose($"Game path found and added ({installLocation})");
                }
            }

            foreach (var gameLocation in gameLocations)
            {
                // Quote characters are removed before joining, so a stored value of "\"C:\\G\""
                // gives C:\\G joined with ExePath.
                var executablePath = Path.Combine(gameLocation.Replace("\"", string.Empty), ExePath);

                // The check is made before the file test, so a path already listed by this or an
                // earlier call is neither tested nor logged again.
                if (!ExecutableLocations.Contains(executablePath))
                {
                    Loggers.Logger.Info($"Checking executable ({executablePath})");
                    if (File.Exists(executablePath))
                    {
                        ExecutableLocations.Add(executablePath);
                        Loggers.Logger.Info($"Executable found and added ({executablePath})");
                    }
                    else Loggers.Logger.Warning($"Executable not found ({executablePath})");
                }
            }

            return ExecutableLocations.Any();
        }

        /// <summary>
        ///     Call the detect method
        /// </summary>
        /// <returns></returns>
        public bool ConfirmDetection()
        {
            Loggers.Logger.Info("Confirming detection");
            return Detect();
        }

        /// <summary>
        ///     Determine correct key in registry (it's different depending on OS), search for game
        /// </summary>
        /// <param name="baseKey"></param>
        /// <returns></returns>
        private string LookForRightKey(RegistryKey baseKey)
        {
            Loggers.Logger.Verbose($"Determining correct key in registry for {baseKey}");
            // The ?? falls back to the WOW6432Node path only when the first key is missing or has
            // no match; SearchForInstallLocation returns null for a null key.
            return SearchForInstallLocation(baseKey.OpenSubKey(UninstallKey)) ??
                   SearchForInstallLocation(baseKey.OpenSubKey(UninstallKeyMixMode));
        }

        /// <summary>
        ///     Looks in given key for game
        /// </summary>
        /// <param name="parentKey"></param>
        /// <returns></returns>
        private string SearchForInstallLocation(RegistryKey parentKey)
        {
            if (parentKey == null)
                return null;

            Loggers.Logger.Verbose($"Searching registry ({parentKey})");
            // Subkeys are tried in the order GetSubKeyNames returns them, and the first one that
            // matches wins.
            foreach (var keyName in parentKey.GetSubKeyNames())
            {
                var key = parentKey.OpenSubKey(keyName);

                // Both tests are prefix matches on lowercased, stripped text. A registry Publisher
                // of "Foo, Inc." becomes "foo inc", which starts with a configured "Foo" reduced
                // to "foo". A configured GameName therefore also matches longer display names that
                // begin with it.
                if (CheckIfReqKeyContainsValue(
                        s => s.ToLower().StartsWith(AlphanumericRegex.Replace(Publisher.ToLower().Trim(), "")),
                        key, PublisherKeyName)
                    && CheckIfReqKeyContainsValue(
                        s => s.ToLower().StartsWith(AlphanumericRegex.Replace(GameName.ToLower().Trim(), "")),
                        key, GameDisplayKeyName)
                    && key != null
                    && key.GetValue(InstallLocationKeyName) != null)
                    return (string)key.GetValue(InstallLocationKeyName);

            }

            Loggers.Logger.Warning($"Install location not found ({parentKey})");
            return null;
        }

        /// <summary>
        ///     Check if the given key contains the requested values
        /// </summary>
        /// <param name="compareMethod"></param>
        /// <param name="key"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        private bool CheckIfReqKeyContainsValue(Func<string, bool> compareMethod, RegistryKey key, string valueName)
        {
            try
            {
                var val = key?.GetValue(valueName);
                // A missing value or a value of another type, such as a DWORD, counts as no match;
                // a null key also yields null here.
                if (val == null || val.GetType() != typeof(string))
                    return false;

                // The registry value is stripped and trimmed here, and the caller's lambda
                // lowercases it and builds the prefix from the configured value.
                var sVal = AlphanumericRegex.Replace((string)val, "").Trim();

                return compareMethod.Invoke(sVal);
            }
            catch (Exception ex)
            {
                Loggers.Logger.Error(@"Unknown error in ProgramsAndFeaturesSearchDetector.CheckIfReqKeyContainsValue");
                Loggers.Logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        ///     Parses the given string, to get the key of the game, and other related data
        /// </summary>
        /// <param name="args"></param>
        private void ParseArg(string args)
        {
            Loggers.Logger.Info(@"Parsing arguments");
            // At least three ';'-separated parts are required: for "P;G;bin\\g.exe", Publisher is
            // "P", GameName is "G" and ExePath is "bin\\g.exe". A GameName or ExePath with invalid
            // path characters stays unset and fails the checks below, while Publisher is not
            // tested for such characters.
            if (!string.IsNullOrWhiteSpace(args) && args.Contains(';') && args.Split(';').Length > 2)
            {
                Publisher = args.Split(';')[0];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[1])) GameName = args.Split(';')[1];

                if (!Common.HasInvalidPathCharacters(args.Split(';')[2])) ExePath = args.Split(';')[2];
            }

            if (string.IsNullOrWhiteSpace(Publisher))
                throw new Exceptions.InvalidArgsException("Invalid Publisher Value");
            if (string.IsNullOrWhiteSpace(GameName))
                throw new Exceptions.InvalidArgsException("Invalid GameName Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new Exceptions.InvalidArgsException("Invalid ExePath Value");
            Loggers.Logger.Info(@"Arguments parsed");
        }
    }
}
