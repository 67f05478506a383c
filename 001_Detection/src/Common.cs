/*
 * Shared helpers for the detection library. Two factories turn a detection action or a starter
 * option into a concrete detector or game starter, and report the outcome as a ReturnCode wrapped
 * in an IntPtr; Exit does that wrapping for every public result. A set of key finders locate the
 * registry keys of several game launchers by trying the 64-bit and 32-bit registry views in a
 * fixed order. The per-launcher parameter readers sit on top of those finders and turn any failure
 * into null. PathListToString flattens a detector's executable list into the single string that is
 * stored in the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Detection.Starters;
using Microsoft.Win32;
using Detection.Loggers;
using Detection.Detectors;
using Detection.Exceptions;
using Detection.Database;

namespace Detection
{
    internal static class Common
    {
        /// <summary>
        /// Convenience overload that unpacks ActionName and Arguments from a stored action;
        /// detector is non-null only when a constructor succeeded.
        /// </summary>
        internal static IntPtr DetermineDetectorType(DetectionAction detectionAction, out IDetector detector)
        {
            return DetermineDetectorType(detectionAction.ActionName, detectionAction.Arguments, out detector);
        }

        /// <summary>
        /// Maps an action to its detector class and passes the raw argument string to that
        /// detector's constructor, which may reject it. The detector out value stays null on every
        /// failure path. ConfirmGameDetection relies on that null check, while DetectGame treats
        /// any non-zero result as failure. Exceptions other than the two caught types propagate to
        /// the caller.
        /// </summary>
        internal static IntPtr DetermineDetectorType(DetectionAction.ActionNames action, string detectionActionArgs, out IDetector detector)
        {
            detector = null;
            try
            {
                switch (action)
                {
                    case DetectionAction.ActionNames.ProgramsAndFeatures:
                        detector = new ProgramsAndFeaturesDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Steam:
                        detector = new SteamDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Origin:
                        detector = new OriginDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.RegkeyPath:
                        detector = new RegkeyPathDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.ProgramsAndFeaturesSearch:
                        detector = new ProgramsAndFeaturesSearchDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Uplay:
                        detector = new UplayDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Battlenet:
                        detector = new BattleNetDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Epic:
                        detector = new EpicGamesDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Wargaming:
                        detector = new WargamingDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.WindowsGameMode:
                        detector = new WindowsGameModeDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.DefaultInstallPath:
                        detector = new DefaultInstallPathDetector(detectionActionArgs);
                        break;
                    case DetectionAction.ActionNames.Discord:
                        detector = new DiscordDetector(detectionActionArgs);
                        break;
                    // Reached for ActionID values outside the enum, because
                    // DetectionAction.ActionName casts any integer without checking it.
                    default:
                        Logger.Error($"Unknown detection action: {action}");
                        return Exit(ReturnCode.UNKNOWN_DETECTION_ACTION);
                }
            }
            catch (InvalidArgsException ex)
            {
                // The constructor rejected its argument string; DetectGame then skips this action
                // and moves to the next one.
                Logger.Error($"Exception {ex.Message}, return code: {ReturnCode.INVALID_DETECTOR_ARGS}");
                return Exit(ReturnCode.INVALID_DETECTOR_ARGS);
            }
            catch (MissingVendorApplicationException ex)
            {
                // A missing launcher is only a warning, because DetectGame goes on to try the
                // title's remaining actions.
                Logger.Warning(ex.Message);
                return Exit(ReturnCode.VENDOR_APP_NOT_PRESENT);
            }

            Logger.Info($"Trying {action} detector");
            return Exit(ReturnCode.OK);
        }

        /// <summary>
        /// Same pattern as the detector factory, but for launching. Starters take no constructor
        /// arguments, and GAME_START_OPTION_UNDEFINED covers both an unknown option and rejected
        /// arguments. gameStarter stays null whenever the result is not OK.
        /// </summary>
        internal static IntPtr DetermineStarterType(GameStarter.StarterOptions starterOption, out GameStarter gameStarter)
        {
            gameStarter = null;
            try
            {
                switch (starterOption)
                {
                    case GameStarter.StarterOptions.DefaultGameStarter:
                        gameStarter = new DefaultGameStarter();
                        break;
                    case GameStarter.StarterOptions.SteamGameStarter:
                        gameStarter = new SteamGameStarter();
                        break;
                    case GameStarter.StarterOptions.OriginGameStarter:
                        gameStarter = new OriginGameStarter();
                        break;
                    case GameStarter.StarterOptions.UplayGameStarter:
                        gameStarter = new UplayGameStarter();
                        break;
                    case GameStarter.StarterOptions.BattleNetGameStarter:
                        gameStarter = new BattleNetStarter();
                        break;
                    case GameStarter.StarterOptions.EpicLauncher:
                        gameStarter = new EpicGameStarter();
                        break;
                    case GameStarter.StarterOptions.Discord:
                        gameStarter = new DiscordGameStarter();
                        break;
                    default:
                        // StarterID values from the stored startup arguments are cast without
                        // checking, so out-of-range numbers land here.
                        return Exit(ReturnCode.GAME_START_OPTION_UNDEFINED);
                }
            }
            catch (InvalidArgsException)
            {
                return Exit(ReturnCode.GAME_START_OPTION_UNDEFINED);
            }
            catch (MissingVendorApplicationException)
            {
                return Exit(ReturnCode.VENDOR_APP_NOT_PRESENT);
            }

            return Exit(ReturnCode.OK);
        }

        /// <summary>
        /// Extension method. Null, empty or whitespace-only strings return false here, so callers
        /// must check for emptiness separately; otherwise it returns true when any character from
        /// Path.GetInvalidPathChars occurs.
        /// </summary>
        internal static bool HasInvalidPathCharacters(this string path)
        {
            return !string.IsNullOrWhiteSpace(path) && path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }

        /// <summary>
        /// Every public result is an int code carried as an IntPtr, so callers compare pointer
        /// values such as IntPtr.Zero or Exit(ReturnCode.OK).
        /// </summary>
        internal static IntPtr Exit(ReturnCode code)
        {
            return new IntPtr((int)code);
        }

        /// <summary>
        /// Used for raw codes that are not ReturnCode members, such as a child process exit code in
        /// RunExternalExecutable.
        /// </summary>
        internal static IntPtr Exit(int code)
        {
            return new IntPtr(code);
        }

        internal static string GetSteamParameterFromRegistry(string key)
        {
            try
            {
                // Both the key lookup and GetValue are null-conditional, so a missing key or a
                // missing value gives null without an exception.
                return GetSteamMainKey()?.GetValue(key)?.ToString();
            }
            catch (Exception ex)
            {
                // Any other error is logged and also ends in null.
                Logger.Error("Unknown error in GetSteamParameterFromRegistry");
                Logger.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Unlike the Steam reader, GetValue is not null-conditional here, so an absent value makes
        /// ToString throw; the catch turns that, like any other error, into null without logging.
        /// </summary>
        internal static string GetOriginParameterFromRegistry(string key)
        {
            try
            {
                return GetOriginMainKey()?.GetValue(key).ToString();

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same behaviour as the Origin reader, applied to the key found by GetUplayMainKey.
        /// </summary>
        internal static string GetUplayParameterFromRegistry(string key)
        {
            try
            {
                return GetUplayMainKey()?.GetValue(key).ToString();

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same null-on-failure contract as the other readers, with the error logged; an absent
        /// value reaches the catch through ToString on null.
        /// </summary>
        internal static string GetUBattleNetParameterFromRegistry(string key)
        {
            try
            {
                return GetBattleNetMainKey()?.GetValue(key).ToString();

            }
            catch (Exception ex)
            {
                Logger.Error("Unknown error in GetUBattleNetParameterFromRegistry");
                Logger.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads from the Unreal Engine key found by GetEpicMainKey; every failure, including an
        /// absent value, is logged and becomes null.
        /// </summary>
        internal static string GetEpicParameterFromRegistry(string key)
        {
            try
            {
                return GetEpicMainKey()?.GetValue(key).ToString();

            }
            catch (Exception ex)
            {
                Logger.Error("Unknown error in GetEpicParameterFromRegistry");
                Logger.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Each main-key finder tries four locations and returns the first one that opens: the
        /// WOW6432Node path and then the plain path in the 64-bit view, then the same two paths in
        /// the 32-bit view. It returns null when none of them exists.
        /// </summary>
        internal static RegistryKey GetEpicMainKey()
        {
            var main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var steam = main.OpenSubKey(@"SOFTWARE\WOW6432Node\EpicGames\Unreal Engine");
            if (steam != null)
                return steam;
            // it might be stored on different CPU
            steam = main.OpenSubKey(@"SOFTWARE\EpicGames\Unreal Engine");
            if (steam != null)
                return steam;
            // Second pass over the same two paths through the 32-bit registry view, in which
            // Windows redirects SOFTWARE to the WOW6432Node branch on 64-bit systems.
            main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            steam = main.OpenSubKey(@"SOFTWARE\WOW6432Node\EpicGames\Unreal Engine");
            if (steam != null)
                return steam;
            // it might be stored on different CPU
            steam = main.OpenSubKey(@"SOFTWARE\EpicGames\Unreal Engine");
            if (steam != null)
                return steam;
            return null;
        }

        /// <summary>
        /// Looks for the Battle.net entry in the Windows Uninstall list, in the same four-step
        /// order as GetEpicMainKey.
        /// </summary>
        internal static RegistryKey GetBattleNetMainKey()
        {
            var main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var steam = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Battle.net");
            if (steam != null)
                return steam;
            // it might be stored on different CPU
            steam = main.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Battle.net");
            if (steam != null)
                return steam;
            main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            steam = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Battle.net");
            if (steam != null)
                return steam;
            // it might be stored on different CPU
            steam = main.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Battle.net");
            if (steam != null)
                return steam;
            return null;
        }

        /// <summary>
        /// Steam key, searched in the same four-step order.
        /// </summary>
        internal static RegistryKey GetSteamMainKey()
        {
            var main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var steam = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Valve\Steam");
            if (steam != null)
                return steam;
            // it might be stored on different CPU
            steam = main.OpenSubKey(@"SOFTWARE\Valve\Steam");
            if (steam != null)
                return steam;
            main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            steam = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Valve\Steam");
            if (steam != null)
                return steam;
            // it might be stored on different CPU
            steam = main.OpenSubKey(@"SOFTWARE\Valve\Steam");
            if (steam != null)
                return steam;
            return null;
        }

        /// <summary>
        /// Same order; the last lookup is returned directly, so its null doubles as not found.
        /// </summary>
        internal static RegistryKey GetOriginMainKey()
        {
            var main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var origin = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Origin");
            if (origin != null)
                return origin;
            //it might be stored on different CPU
            origin = main.OpenSubKey(@"SOFTWARE\Origin");
            if (origin != null)
                return origin;
            main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            origin = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Origin");
            if (origin != null)
                return origin;
            //it might be stored on different CPU
            origin = main.OpenSubKey(@"SOFTWARE\Origin");
            return origin;
        }

        /// <summary>
        /// Ubisoft launcher key, searched the same way as Origin, with the final lookup's null
        /// meaning not found.
        /// </summary>
        internal static RegistryKey GetUplayMainKey()
        {
            var main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var origin = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Ubisoft\Launcher");
            if (origin != null)
                return origin;
            //it might be stored on different CPU
            origin = main.OpenSubKey(@"SOFTWARE\Ubisoft\Launcher");
            if (origin != null)
                return origin;
            main = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            origin = main.OpenSubKey(@"SOFTWARE\WOW6432Node\Ubisoft\Launcher");
            if (origin != null)
                return origin;
            //it might be stored on different CPU
            origin = main.OpenSubKey(@"SOFTWARE\Ubisoft\Launcher");
            return origin;
        }

        /// <summary>
        /// Resolves every path to a full path, with relative ones resolved against the current
        /// directory, and joins them with Path.PathSeparator, which is ';' on Windows. Example:
        /// C:\G\a.exe and C:\G\b.exe build C:\G\a.exe;C:\G\b.exe; and the trailing separator is
        /// then cut off. An empty list yields an empty string.
        /// </summary>
        internal static string PathListToString(List<string> pathList)
        {
            var paths = "";
            foreach (var path in pathList)
            {
                paths += Path.GetFullPath(path) + Path.PathSeparator;
            }
            // Any non-empty result ends with the separator and is at least two characters long, so
            // this check leaves only the empty string untouched.
            return paths.Length > 1 ? paths.Substring(0, paths.Length - 1) : paths;
        }
    }

}
