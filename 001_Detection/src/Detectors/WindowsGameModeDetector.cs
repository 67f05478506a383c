/*
 * Finds a game's executable through Windows Game Mode records. The whole constructor argument is
 * taken as a GUID. Detect scans each child of HKEY_CURRENT_USER\System\GameConfigStore\Children
 * for one whose GameDVR_GameGUID equals that GUID, then checks the MatchedExeFullPath stored
 * there. Existing files accumulate in ExecutableLocations, and ConfirmDetection reruns Detect.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Detection.Detectors
{
    internal class WindowsGameModeDetector : IDetector
    {
        public WindowsGameModeDetector(string args)
        {
            Loggers.Logger.Info("WindowsGameMode detector initialized with args: " + args);
            ParseArgs(args);
            ExecutableLocations = new List<string>();
        }

        public List<string> ExecutableLocations { get; set; }

        private string GameGUID { get; set; }

        public bool Detect()
        {
            Loggers.Logger.Info("Detection started");

            // The default registry view follows the process bitness. If the key is missing,
            // parentKey is null and detection returns false.
            var parentKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default)
                .OpenSubKey("System\\GameConfigStore\\Children\\");
            if (parentKey == null) return false;
            foreach (var k in parentKey.GetSubKeyNames())
            {
                Loggers.Logger.Verbose("Checking entry " + k);
                var key = parentKey.OpenSubKey(k);
                var val = key.GetValue("GameDVR_GameGUID");

                // string.Equals(object) is true only when the value is a string with exactly the
                // same characters, so a difference in case or a value that is not a string does
                // not match. Every matching child is processed, not just the first.
                if (GameGUID.Equals(val))
                {
                    Loggers.Logger.Verbose("Game with GUID " + GameGUID + " found in " + k + ", getting exe path");
                    // The stored value is already a full path, so no relative part is joined to
                    // it.
                    var executable = key.GetValue("MatchedExeFullPath").ToString();
                    if (!ExecutableLocations.Contains(executable))
                    {
                        Loggers.Logger.Info($"Checking executable ({executable})");
                        if (File.Exists(executable))
                        {
                            ExecutableLocations.Add(executable);
                            Loggers.Logger.Info($"Executable found and added ({executable})");
                        }
                        else Loggers.Logger.Warning($"Executable not found ({executable})");
                    }
                    else
                    {
                        Loggers.Logger.Warning("No executable in registry key " + k + " for GUID: " + GameGUID);
                    }
                }
            }

            return ExecutableLocations.Any();
        }

        public bool ConfirmDetection()
        {
            Loggers.Logger.Info("Confirming detection");
            return Detect();
        }

        private void ParseArgs(string args)
        {
            Loggers.Logger.Info(@"Parsing arguments");
            // No splitting happens here: the entire argument, including any ';', becomes GameGUID.
            if (!string.IsNullOrWhiteSpace(args)) GameGUID = args;

            if (string.IsNullOrWhiteSpace(GameGUID))
                throw new Exceptions.InvalidArgsException("Invalid GameGUID Value");
            Loggers.Logger.Info(@"Arguments parsed");
        }
    }
}
