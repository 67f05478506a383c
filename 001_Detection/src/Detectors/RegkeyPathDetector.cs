/*
 * Finds a game's executable from a folder or file path stored in a registry value. The arguments
 * are "Key;ValueName;ExePath", where Key is a full registry path that includes its root name.
 * Detect reads the value, and if the value names a file, it uses that file's folder instead. It
 * then joins ExePath to that folder and adds the result to ExecutableLocations if the file exists.
 * ConfirmDetection runs Detect again.
 */
using Detection.Exceptions;
using Detection.Loggers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Detection.Detectors
{
    class RegkeyPathDetector : IDetector
    {
        #region Properties
        public List<string> ExecutableLocations { get; set; }
        private string Key { get; set; }
        private string ValueName { get; set; }
        private string ExePath { get; set; }
        #endregion Properties



        #region Public methods

        public RegkeyPathDetector(string args)
        {
            Logger.Info($"RegkeyPath detector initialized with args: {args}");

            ParseArg(args);
            ExecutableLocations = new List<string>();
        }

        public bool Detect()
        {
            Logger.Info("Detection started");

            string installPath;
            try
            {
                // Registry.GetValue returns the default null when either the key or the value is
                // absent, so both cases reach the warning branch; a key with an invalid root name
                // throws and is caught below.
                var foundValue = Registry.GetValue(Key, ValueName, null);
                if (foundValue == null)
                {
                    Logger.Warning($"{ValueName} not found in {Key}");
                    return false;
                }
                installPath = foundValue.ToString();
                if (installPath == null) return false;
                Logger.Verbose($"{ValueName} found in {Key}");
            }
            catch (Exception e)
            {
                Logger.Error("Unknown error in RegkeyPathDetector.Detect");
                Logger.Error(e.Message);
                return false;
            }

            // The stored path must exist, either as a file or as a folder.
            if (!File.Exists(installPath) && !Directory.Exists(installPath))
            {
                Logger.Warning($"File or directory doesn't exist ({installPath})");
                return false;
            }

            // When the value names a file, such as "C:\Games\App\launcher.exe", its folder
            // "C:\Games\App" is used, so ExePath "bin\app.exe" gives "C:\Games\App\bin\app.exe".
            if (!File.GetAttributes(installPath).HasFlag(System.IO.FileAttributes.Directory))
            {
                Logger.Verbose($"{installPath} is a directory");
                installPath = new FileInfo(installPath).DirectoryName;
            }
            // DirectoryName is null for a root path, and in that case nothing is added.
            if (installPath != null)
            {
                var exePath = Path.Combine(installPath, ExePath);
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

            return ExecutableLocations.Any();
        }

        public bool ConfirmDetection()
        {
            Logger.Info($"Confirming detection");
            return Detect();
        }

        #endregion Public methods



        #region Private methods

        private void ParseArg(string args)
        {
            Logger.Info($"Parsing arguments");
            // Exactly two semicolons, and so three segments, are required; otherwise every field
            // stays null and the first check below throws. Leading backslashes are trimmed from
            // Key.
            if (!string.IsNullOrWhiteSpace(args) && Regex.Matches(args, ";").Count == 2)
            {
                Key = args.Split(';')[0].TrimStart('\\');
                ValueName = args.Split(';')[1];
                if (!Common.HasInvalidPathCharacters(args.Split(';')[2]))
                    ExePath = args.Split(';')[2];
            }
            if (string.IsNullOrWhiteSpace(Key))
                throw new InvalidArgsException("Invalid Key Value");
            if (string.IsNullOrWhiteSpace(ValueName))
                throw new InvalidArgsException("Invalid ValueName Value");
            if (string.IsNullOrWhiteSpace(ExePath))
                throw new InvalidArgsException("Invalid ExePath Value");
            Logger.Info($"Arguments parsed");
        }
        #endregion Private methods
    }
}
