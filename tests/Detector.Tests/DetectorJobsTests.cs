/*
 * Runs the detector against games built by Machine and checks two things: the integer each call
 * returns, and what the call wrote back into the stored game document. A result of 0 is success;
 * failures are compared as raw codes through ToInt32. Each test creates its own folder, store and
 * connection, so stored games do not carry over between tests. The registry key and the detection
 * log outlive the test that wrote them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Detector.Tests
{
    /// <summary>
    /// The detector's public calls as Igloo.Core makes them (handshake, connection parameters,
    /// then the method), on games stored in Igloo.Core's document shape.
    /// </summary>
    public class DetectorJobsTests
    {
        /// <summary>
        /// Returned when a stored game's executable is not found.
        /// </summary>
        private const int GameNotDetected = 3030;

        [Fact]
        public void DetectGameStoresTheDefaultInstallPathGameAsDetectedAndStartGameRunsIt()
        {
            var folder = Machine.NewFolder();
            var exe = Machine.NewGame(folder);
            // Game 101 is stored with --fullscreen as its startup arguments and one action, id 11,
            // that points at the executable.
            var store = Machine.NewStore(Machine.Game(101, "--fullscreen", (11, exe, 1)));
            var detector = Machine.Connect(store);

            Assert.Equal(0, detector.DetectGame(101).ToInt32());

            var game = Machine.Read(store, 101);
            Assert.True(game["Detected"].AsBoolean);
            Assert.Equal(1, game["TelvirixGameDetectionStatus"]["State"].AsInt32);
            Assert.Equal(exe, game["TelvirixGameDetectionStatus"]["ExecutableLocation"].AsString);
            Assert.Equal(11, game["TelvirixGameDetectionStatus"]["DetectedByAction"]["ActionId"].AsInt32);
            Assert.Equal("--fullscreen", game["TelvirixGameDetectionStatus"]["StartupArguments"][0]["Arguments"].AsString);

            // StartGame returns before the game has run, so the test polls up to 100 times at 100
            // ms, about ten seconds, for the marker file. The test expects the marker to hold the
            // stored arguments.
            Assert.Equal(0, detector.StartGame(101).ToInt32());
            var marker = Path.Combine(folder, "marker");
            for (var i = 0; i < 100 && !File.Exists(marker); i++)
                Thread.Sleep(100);
            Assert.Equal("--fullscreen", File.ReadAllText(marker).Trim());
        }

        [Fact]
        public void DetectGameFindsAGameThroughTheRegistryKeyItsActionNames()
        {
            var folder = Machine.NewFolder();
            var exe = Machine.NewGame(folder, "game2.exe");
            // Writing under HKEY_LOCAL_MACHINE needs rights to that hive, and nothing here deletes
            // the key afterwards.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\MivovexTests\Game102", "InstallPath", folder);
            // The action string has three parts split by semicolons: the key path with a leading
            // backslash, the value name, and the executable's file name inside the folder that
            // value holds.
            var store = Machine.NewStore(Machine.Game(102, "", (4, @"\HKEY_LOCAL_MACHINE\SOFTWARE\MivovexTests\Game102;InstallPath;game2.exe", 1)));

            Assert.Equal(0, Machine.Connect(store).DetectGame(102).ToInt32());
            Assert.Equal(exe, Machine.Read(store, 102)["TelvirixGameDetectionStatus"]["ExecutableLocation"].AsString);
        }

        [Fact]
        public void AGameThatIsNotInstalledOrNotStoredIsReportedWithIglooCoresCodes()
        {
            // The path lies in a new, empty folder, so no executable is there.
            var missing = Path.Combine(Machine.NewFolder(), "game.exe");
            var store = Machine.NewStore(Machine.Game(103, "", (11, missing, 1)));
            var detector = Machine.Connect(store);

            // A failed detection still writes Detected false into the document.
            Assert.Equal(GameNotDetected, detector.DetectGame(103).ToInt32());
            Assert.False(Machine.Read(store, 103)["Detected"].AsBoolean);
            Assert.Equal(3113, detector.DetectGame(999).ToInt32()); // GAME_INFO_MISSING
            Assert.Equal(3118, detector.StartGame(103).ToInt32()); // GAME_DETECTION_RECORD_IS_MISSING
        }

        [Fact]
        public void AStoredDetectionIsRunAgainAndClearedOnceTheGameIsGone()
        {
            var exe = Machine.NewGame(Machine.NewFolder());
            var store = Machine.NewStore(Machine.Game(104, "", (11, exe, 1)));
            var detector = Machine.Connect(store);
            Assert.Equal(0, detector.DetectGame(104).ToInt32());

            // Removing the executable after a successful detection makes the next DetectGame find
            // nothing.
            File.Delete(exe);

            Assert.Equal(GameNotDetected, detector.DetectGame(104).ToInt32());
            var game = Machine.Read(store, 104);
            Assert.False(game["Detected"].AsBoolean);
            // The whole detection status is cleared to null, unlike ConfirmGameDetection, which
            // keeps it and sets State to 0.
            Assert.True(game["TelvirixGameDetectionStatus"].IsNull);
        }

        [Fact]
        public void ConfirmGameDetectionConfirmsAnInstalledGameAndMarksAGoneOneAsNotDetected()
        {
            var exe = Machine.NewGame(Machine.NewFolder());
            var store = Machine.NewStore(Machine.Game(105, "", (11, exe, 1)));
            var detector = Machine.Connect(store);
            Assert.Equal(0, detector.DetectGame(105).ToInt32());

            // Confirmation relies on the record that the DetectGame call just before wrote.
            Assert.Equal(0, detector.ConfirmGameDetection(105).ToInt32());
            Assert.True(Machine.Read(store, 105)["Detected"].AsBoolean);

            File.Delete(exe);

            Assert.Equal(GameNotDetected, detector.ConfirmGameDetection(105).ToInt32());
            var game = Machine.Read(store, 105);
            Assert.False(game["Detected"].AsBoolean);
            Assert.Equal(0, game["TelvirixGameDetectionStatus"]["State"].AsInt32);
            Assert.Equal(3118, detector.ConfirmGameDetection(999).ToInt32()); // GAME_DETECTION_RECORD_IS_MISSING
        }

        [Fact]
        public void CreateGameCacheLocationUnpacksAZipThatListsItsProfileFolder()
        {
            // The executable path need not exist, since only the unpacking is tested.
            var store = Machine.NewStore(Machine.Game(107, "", (11, "/none/game.exe", 1)));
            var zip = Path.Combine(Machine.NewFolder(), "game.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                // An entry name ending in a slash is a directory entry in the zip format.
                archive.CreateEntry("2/");
                archive.CreateEntry("2/a.ini");
            }

            // Only the return code is checked, not where the files went.
            Assert.Equal(0, Machine.Connect(store).CreateGameCacheLocation(107, zip).ToInt32());
        }

        [Fact]
        public void EnableLoggerWritesTheDetectionLogInTheIglooFolder()
        {
            var store = Machine.NewStore(Machine.Game(106, "", (11, Path.Combine(Machine.NewFolder(), "none.exe"), 1)));
            var detector = Machine.Connect(store);

            // The log is switched on before DetectGame, so the failed detection of the missing
            // executable is written to it.
            Assert.Equal(0, detector.EnableLogger(true).ToInt32());
            detector.DetectGame(106);

            // The log lies under the local application data folder and may hold lines from earlier
            // runs; Contains still holds then.
            var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "Igloo", "Detection.log");
            var text = File.ReadAllText(log);
            Assert.Contains("[WARNING] Unable to detect Game 106", text);
            Assert.Contains("[VERBOSE] Received json:", text);
        }
    }
}
