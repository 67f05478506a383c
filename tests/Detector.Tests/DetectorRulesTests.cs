/*
 * Exercises the Detection library directly. Common.DetermineDetectorType turns an action name and
 * its argument string into a detector and a result code, and Detect then searches the machine and
 * fills ExecutableLocations. Each test first writes the folders, executables, environment
 * variables or registry values that the detector reads. Only then does it build and run the
 * detector. The store tests go through Machine.NewStore, Machine.Connect and Machine.Read, so the
 * row that DetectGame writes can be read back after the call. Codes come back as IntPtr and are
 * compared as integers through ToInt32, where zero means success.
 */
using System;
using System.IO;
using Detection;
using Microsoft.Win32;
using Xunit;

namespace Detector.Tests
{
    /// <summary>
    /// The rules the detectors rest on: arguments and path variables, registry reads, the order of
    /// a title's actions, simulation and the connection parameters.
    /// </summary>
    public class DetectorRulesTests
    {
        /// <summary>
        /// The tests below expect this code for a path holding a NUL character, for a blank path,
        /// and for a registry argument with too few fields.
        /// </summary>
        private const int InvalidDetectorArgs = 3103;

        [Fact]
        public void DefaultInstallPathExpandsEnvironmentVariablesAndRejectsBadPaths()
        {
            var folder = Machine.NewFolder();
            var exe = Machine.NewGame(folder);
            // This is set before the detector is built and run, so that the %MIVOVEX_TEST_GAMES%
            // reference in the argument expands to the new folder.
            Environment.SetEnvironmentVariable("MIVOVEX_TEST_GAMES", folder);

            // A zero code means the argument was accepted and the out detector is usable.
            Assert.Equal(0, Common.DetermineDetectorType(DetectionAction.ActionNames.DefaultInstallPath, "%MIVOVEX_TEST_GAMES%/game.exe", out var detector).ToInt32());
            Assert.True(detector.Detect());
            Assert.Equal(exe, detector.ExecutableLocations[0]);

            // A NUL character cannot appear in a path. When the argument is refused, the out
            // detector is left null, as the next assertion checks.
            Assert.Equal(InvalidDetectorArgs, Common.DetermineDetectorType(DetectionAction.ActionNames.DefaultInstallPath, "game\0.exe", out detector).ToInt32());
            Assert.Null(detector);
            Assert.Equal(InvalidDetectorArgs, Common.DetermineDetectorType(DetectionAction.ActionNames.DefaultInstallPath, " ", out detector).ToInt32());
            // 99 is cast to ActionNames but is not one of its named actions, so the code reports
            // an unknown action rather than the argument error.
            Assert.Equal(3102, Common.DetermineDetectorType((DetectionAction.ActionNames)99, "x", out detector).ToInt32()); // UNKNOWN_DETECTION_ACTION
        }

        [Fact]
        public void RegkeyPathReadsAFolderOrAFilesFolderAndNeedsKeyValueAndExe()
        {
            var folder = Machine.NewFolder();
            var exe = Machine.NewGame(folder, "bin.exe");
            // The RegkeyPath argument is three semicolon-separated fields: the key, the value
            // name, and the executable's file name.
            const string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\MivovexTests\Regkey";
            Registry.SetValue(key, "Folder", folder);
            // File holds the path of a file rather than a folder, and the file is created next.
            // The byFile assertion shows that bin.exe is then found in that file's folder.
            Registry.SetValue(key, "File", Path.Combine(folder, "uninstall.exe"));
            File.WriteAllText(Path.Combine(folder, "uninstall.exe"), "");

            Common.DetermineDetectorType(DetectionAction.ActionNames.RegkeyPath, key + ";Folder;bin.exe", out var byFolder);
            Common.DetermineDetectorType(DetectionAction.ActionNames.RegkeyPath, key + ";File;bin.exe", out var byFile);
            // Building still gives a detector when the value name is absent. The miss only shows
            // when Detect returns false.
            Common.DetermineDetectorType(DetectionAction.ActionNames.RegkeyPath, key + ";Missing;bin.exe", out var byMissing);

            Assert.True(byFolder.Detect());
            Assert.True(byFile.Detect());
            Assert.Equal(exe, byFile.ExecutableLocations[0]);
            Assert.False(byMissing.Detect());
            // Two fields instead of three are refused when the detector is built, not when it
            // runs.
            Assert.Equal(InvalidDetectorArgs, Common.DetermineDetectorType(DetectionAction.ActionNames.RegkeyPath, key + ";bin.exe", out _).ToInt32());
        }

        [Fact]
        public void SteamIsFoundThroughItsRegistryKeyAndItsLibraryFolders()
        {
            var steam = Machine.NewFolder();
            var library = Machine.NewFolder();
            File.WriteAllText(Path.Combine(steam, "Steam.exe"), "");
            Directory.CreateDirectory(Path.Combine(steam, "steamapps"));
            // The library list names the second folder under the key "1", so that folder is
            // searched as well as the Steam folder itself.
            File.WriteAllText(Path.Combine(steam, "steamapps", "libraryfolders.vdf"), $"\"LibraryFolders\"\n{{\n\t\"1\"\t\t\"{library}\"\n}}\n");
            Directory.CreateDirectory(Path.Combine(library, "steamapps", "common", "Game Dir"));
            // The manifest for app id 4242 gives installdir, the folder under steamapps/common
            // where game.exe is expected.
            File.WriteAllText(Path.Combine(library, "steamapps", "appmanifest_4242.acf"), "\"AppState\"\n{\n\t\"installdir\"\t\t\"Game Dir\"\n}\n");
            var exe = Machine.NewGame(Path.Combine(library, "steamapps", "common", "Game Dir"));

            // Before the registry names Steam's install path, building fails with the vendor code.
            // This check must therefore come before the SetValue below.
            Assert.Equal(3104, Common.DetermineDetectorType(DetectionAction.ActionNames.Steam, "4242;game.exe", out _).ToInt32()); // VENDOR_APP_NOT_PRESENT
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Valve\Steam", "InstallPath", steam);

            Assert.Equal(0, Common.DetermineDetectorType(DetectionAction.ActionNames.Steam, "4242;game.exe", out var detector).ToInt32());
            Assert.True(detector.Detect());
            // There is exactly one location, because the Steam folder has no manifest yet and only
            // the library holds the game.
            Assert.Equal(new[] { exe }, detector.ExecutableLocations);

            // a manifest with no installdir in the Steam folder skips that library only
            File.WriteAllText(Path.Combine(steam, "steamapps", "appmanifest_4242.acf"), "\"AppState\"\n{\n}\n");
            // A new detector is built after the manifest is written, and it still finds the game
            // through the second library.
            Common.DetermineDetectorType(DetectionAction.ActionNames.Steam, "4242;game.exe", out detector);
            Assert.True(detector.Detect());
        }

        [Fact]
        public void ActionsRunFromTheHighestPriorityDownAndTheFirstHitIsStored()
        {
            var folder = Machine.NewFolder();
            var first = Machine.NewGame(folder, "first.exe");
            var second = Machine.NewGame(folder, "second.exe");
            var missing = Path.Combine(folder, "missing.exe");
            // Each game is an id, a string, then (action, argument, priority) tuples. Action 11
            // takes an executable path, as the runner tests also use it, and 99 is an action the
            // detector does not know.
            var store = Machine.NewStore(
                Machine.Game(301, "", (11, second, 1), (99, "unknown action", 9), (11, first, 5)),
                Machine.Game(302, "", (11, second, 1), (11, missing, 5)));
            var detector = Machine.Connect(store);

            Assert.Equal(0, detector.DetectGame(301).ToInt32());
            Assert.Equal(0, detector.DetectGame(302).ToInt32());

            // For 301, priority 9 is tried first and its unknown action does not stop the run.
            // Priority 5 then finds first.exe, which is stored even though priority 1 would also
            // match.
            Assert.Equal(first, Machine.Read(store, 301)["TelvirixGameDetectionStatus"]["ExecutableLocation"].AsString);
            // For 302, the priority 5 path does not exist, so the lower priority 1 action gives
            // the first hit.
            Assert.Equal(second, Machine.Read(store, 302)["TelvirixGameDetectionStatus"]["ExecutableLocation"].AsString);
        }

        [Fact]
        public void SimulationStoresAPlaceholderDetectionWhileTheRealResultIsReturned()
        {
            var missing = Path.Combine(Machine.NewFolder(), "game.exe");
            var store = Machine.NewStore(Machine.Game(401, "", (11, missing, 1)));

            // The executable is missing, so the code returned is 3030, the not-detected code. The
            // stored row read below still says detected, with sample.exe as its location.
            Assert.Equal(3030, Machine.Connect(store, simulation: true).DetectGame(401).ToInt32());

            var game = Machine.Read(store, 401);
            Assert.True(game["Detected"].AsBoolean);
            Assert.Equal("sample.exe", game["TelvirixGameDetectionStatus"]["ExecutableLocation"].AsString);
        }

        [Fact]
        public void ConnectionParametersNeedLocationAndKeyAndAWrongPasswordIsRefused()
        {
            var store = Machine.NewStore(Machine.Game(501, "", (11, "/none/game.exe", 1)));
            var detector = new Detection.Detector();
            // The handshake is made before any configuration, with a token whose time is one
            // second in the past.
            detector.Handshake(Machine.Token("AGSVALUE", DateTime.Now.AddSeconds(-1)));

            // The parameters are Name=Value pairs separated by semicolons, and a location without
            // TELVIRIX_DB_Key is refused.
            Assert.Equal(3107, detector.SetConfigurationParameters($"TELVIRIX_DB_Loc={store}").ToInt32()); // DB_INCORRECT_CONFIGURATION_PARAMETERS
            Assert.Equal(3115, detector.SetConfigurationParameters($"TELVIRIX_DB_Loc={store};TELVIRIX_DB_Key=wrong").ToInt32()); // GAME_INFO_TABLE_WRONG_STRUCTURE
            // With the right key the parameters are accepted, and SIMULATION may be given in the
            // same string.
            Assert.Equal(0, detector.SetConfigurationParameters($"TELVIRIX_DB_Loc={store};TELVIRIX_DB_Key={Machine.DbPassword};SIMULATION=False").ToInt32());
        }
    }
}
