/*
 * Drives the tray's game jobs the way the front end sends them: one shared fixture starts a game
 * machine and a tray for the whole class, and each test sends JSON requests through Tray.Reply and
 * parses the JSON reply. The Igloo helper builds the InvokeIGLOO payload from a bridge type, a
 * title, an executable and an optional offline package. The tests check both the reply and the
 * effects on disk, such as the text of Settings.ini and what Machine.Started reports after a
 * launch. The "started" file in the game folder is deleted before every test and between launches,
 * so each check sees only the latest launch.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Igloo.Tests;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>The game-data server stand-in (title 1001 installed, 1002 not) and one tray started with http_proxy pointing at it.</summary>
    public sealed class GameTray : IDisposable
    {
        /// <summary>
        /// One machine and one tray live for the whole class through IClassFixture, so every change
        /// a test makes (Settings.ini, stored data, a stopped server) is seen by the tests that run
        /// after it.
        /// </summary>
        internal readonly GameplayMachine Machine = new GameplayMachine();
        internal readonly Tray Tray;
        internal readonly string Storage;

        public GameTray()
        {
            // Settings.ini is seeded with the user's settings before the tray starts; this is the
            // text the tests expect again after bridge type 3 restores it.
            File.WriteAllText(Path.Combine(Machine.GameDir, "Settings.ini"), GameplayMachine.UserSettings);
            Tray = Tray.Running();
            // Computed only after Tray.Running, because the Tray constructor sets XDG_DATA_HOME to
            // its private home; read any earlier, the path would point somewhere else.
            Storage = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Intel", "Igloo");
        }

        public void Dispose()
        {
            // The tray goes down before the machine it talks to.
            Tray.Dispose();
            Machine.Dispose();
        }
    }

    /// <summary>The game jobs as the front end asks the tray for them.</summary>
    public class GameJobsTests : IClassFixture<GameTray>
    {
        private readonly GameTray _game;
        private readonly string _exe;

        public GameJobsTests(GameTray game)
        {
            _game = game;
            _exe = Path.Combine(game.Machine.GameDir, "game.exe");
            // Each test starts without a launch record left behind by an earlier test.
            File.Delete(Path.Combine(game.Machine.GameDir, "started"));
        }

        /// <summary>
        /// A string payload is sent unchanged and anything else is serialized to JSON first;
        /// LaunchProcess relies on this to send the bare executable path.
        /// </summary>
        private JToken Reply(string request, object payload) =>
            JToken.Parse(_game.Tray.Reply(request, payload as string ?? JsonConvert.SerializeObject(payload)));

        /// <summary>
        /// IsOffline is true exactly when a package path is given, so Igloo(0, offlinePackage: p)
        /// asks for detection from p.
        /// </summary>
        private JToken Igloo(int bridgeType, int titleId = 0, string exe = null, string offlinePackage = null) =>
            Reply("InvokeIGLOO", new
            {
                BridgeType = bridgeType,
                GameInfo = new { TitleId = titleId, EXEPath = exe },
                OfflineInfo = new { IsOffline = offlinePackage != null, OfflinePackagePath = offlinePackage }
            });

        /// <summary>
        /// Read fresh on every access, so each assert sees the file as the last request left it.
        /// </summary>
        private string SettingsIni => File.ReadAllText(Path.Combine(_game.Machine.GameDir, "Settings.ini"));

        [Fact]
        public void InvokeIGLOO_EveryBridgeType()
        {
            // Bridge types 0 and 7 both return the detected list; only the installed title 1001 at
            // game.exe comes back, hence Single.
            var detected = Igloo(0);
            Assert.Equal(_exe, (string)detected["DetectedGameLists"].Single()["EXEPath"]);
            Assert.Equal(1001, (int)Igloo(7)["DetectedGameLists"].Single()["TitleId"]);

            // Type 2 writes the profile settings into Settings.ini, type 4 succeeds without a
            // checked file change, and type 3 puts the user's settings back.
            Assert.True((bool)Igloo(2, 1001)["Success"]);
            Assert.Equal(GameplayMachine.ProfileSettings, SettingsIni);
            Assert.True((bool)Igloo(4, 1001)["Success"]);
            Assert.True((bool)Igloo(3, 1001)["Success"]);
            Assert.Equal(GameplayMachine.UserSettings, SettingsIni);

            // Type 5 launches by title with "--fullscreen"; type 6 launches by executable path
            // with no arguments, so the launch record reads empty.
            Assert.True((bool)Igloo(5, 1001)["Success"]);
            Assert.Equal("--fullscreen", _game.Machine.Started());
            File.Delete(Path.Combine(_game.Machine.GameDir, "started"));
            Assert.True((bool)Igloo(6, exe: _exe)["Success"]);
            Assert.Equal("", _game.Machine.Started());

            // An unknown title is answered with Success false and an error code, not a failed
            // status.
            var unknown = Igloo(2, 9999);
            Assert.False((bool)unknown["Success"]);
            Assert.Equal(2400, (int)unknown["ErrorCode"]); // no such title on the server
        }

        [Fact]
        public void InvokeIGLOO_WithTheServerStopped_OfflineDataAndAnOfflinePackage()
        {
            // A first online detection fills the tray's storage with igloo.igdb and the Detector
            // folder, which the package is then built from.
            Igloo(0);
            // The user's earlier data, without LiteDB's log; a second copy is sent later over the store the first one made.
            string package = Path.Combine(_game.Machine.Root, "offline.zip"), second = package + ".2";
            // Entries keep the relative names they have in storage, Detector/Detector.dll
            // included.
            using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
                foreach (var file in new[] { "igloo.igdb", "Detector/Detector.dll" })
                    zip.CreateEntryFromFile(Path.Combine(_game.Storage, file), file);
            File.Copy(package, second);
            // From here on the server is down; the finally block restarts it because the fixture
            // is shared with the other tests.
            _game.Machine.StopServer();
            try
            {
                // 2030 and 2032: detected and applied from offline data.
                Assert.True((bool)Igloo(0)["Success"]);
                Assert.True((bool)Igloo(2, 1001)["Success"]);
                Assert.True((bool)Igloo(3, 1001)["Success"]);

                // With the stored database, its log and the detector all removed, the next
                // detection can only succeed from the package.
                File.Delete(Path.Combine(_game.Storage, "igloo.igdb"));
                File.Delete(Path.Combine(_game.Storage, "igloo-log.igdb"));
                Directory.Delete(Path.Combine(_game.Storage, "Detector"), true);
                var detected = Igloo(0, offlinePackage: package);
                Assert.Equal(1001, (int)detected["DetectedGameLists"].Single()["TitleId"]);
                Assert.True((bool)Igloo(2, 1001)["Success"]);
                Assert.Equal(1001, (int)Igloo(0, offlinePackage: second)["DetectedGameLists"].Single()["TitleId"]);
            }
            finally
            {
                _game.Machine.StartServer();
            }
        }

        [Fact]
        public void TELVIRIXInvoke_DetectsAListThenCallsATitle()
        {
            Igloo(0);
            // The detector comes from the detection project's build output, under the same
            // configuration folder name as this test assembly's (the folder above its own output
            // folder).
            string detector = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../001_Detection/bin",
                new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48/Detector.dll");
            string db = Path.Combine(_game.Storage, "igloo.igdb");
            var games = new[] { new { TitleId = 1001, Name = "Sample Game" }, new { TitleId = 1002, Name = "Other Game" } };

            // DetectGame is given both titles and returns only the installed one.
            var detected = Reply("TELVIRIXInvoke", new { DllPath = detector, DBPath = db, MethodToCall = "DetectGame", DetectionGameLists = games });
            Assert.Equal(1001, (int)detected["DetectedGameLists"].Single()["TitleId"]);

            // StartGame with the title as its string argument launches the game with
            // "--fullscreen".
            Assert.True((bool)Reply("TELVIRIXInvoke", new { DllPath = detector, DBPath = db, GameID = "1001", MethodToCall = "StartGame", MethodStrArguments = new[] { "1001" } })["Success"]);
            Assert.Equal("--fullscreen", _game.Machine.Started());

            // An empty DLL path still gets an OK status from Reply but carries an error message
            // and an empty list.
            var empty = Reply("TELVIRIXInvoke", new { DllPath = "", DBPath = db, MethodToCall = "DetectGame", DetectionGameLists = games });
            Assert.Equal("Dll path is empty", (string)empty["ErrorMessage"]);
            Assert.Empty(empty["DetectedGameLists"]);
        }

        [Fact]
        public void GetURLData_AServerFileAndAFileUrl()
        {
            string store = Path.Combine(_game.Machine.Root, "download");
            var text = Reply("GetURLData", new { ExecuteURL = true, URL = "http://gameplayapi.example/api/telvirix/getdetectiongames/1001", PathToStore = store, Type = 0 });
            Assert.Contains("Sample Game", (string)text["Data"]);

            // Type 2 saves the contents of a file URL at PathToStore, and the stored text must
            // match game.exe.
            var file = Reply("GetURLData", new { ExecuteURL = true, URL = new Uri(_exe).AbsoluteUri, PathToStore = store, Type = 2 });
            Assert.True((bool)file["Success"]);
            Assert.Equal(File.ReadAllText(_exe), File.ReadAllText(store));

            // A file that does not exist gives Success false inside an OK reply.
            var missing = Reply("GetURLData", new { ExecuteURL = true, URL = new Uri(_exe + ".none").AbsoluteUri, PathToStore = store + ".none", Type = 0 });
            Assert.False((bool)missing["Success"]);
        }

        [Fact]
        public void GameGetGameInfo_SaveCustomArt_LaunchProcess_LaunchOverwolf()
        {
            // Of the two titles asked for, only 1001 is installed, so the reply array has one
            // element.
            var installed = Reply("GameGetGameInfo", new { Games = new[] { new { TitleId = 1001 }, new { TitleId = 1002 } } });
            Assert.Equal(1001, (int)installed.Single()["TitleId"]);

            string image = Path.Combine(_game.Machine.Root, "cover.png");
            // Four bytes suffice: the test checks only that the file is copied into Directory
            // under its own name.
            File.WriteAllBytes(image, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            string local = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "MIVOVEX", "LocalState");
            Assert.True((bool)Reply("Game_SaveCustomArt", new { SourcePath = image, Directory = local })["IsSuccess"]);
            Assert.True(File.Exists(Path.Combine(local, "cover.png")));

            // The payload is the bare path, and the reply is a JSON boolean.
            Assert.True((bool)Reply("LaunchProcess", _exe));
            Assert.Equal("", _game.Machine.Started());
            File.Delete(Path.Combine(_game.Machine.GameDir, "started"));

            // The overlay program: records its arguments beside the game.
            string launcher = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Overwolf", "OverwolfLauncher.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(launcher));
            // A shell script stands in for the overlay program and writes its arguments to the
            // game folder's "started" file, so Started then shows what the tray passed to it.
            File.WriteAllText(launcher, $"#!/bin/sh\necho \"$@\" > \"{_game.Machine.GameDir}/started\"\n");
            // Without the execute bit the script could not be started as a program.
            System.Diagnostics.Process.Start("chmod", $"+x \"{launcher}\"").WaitForExit();
            Assert.True((bool)Reply("LaunchOverwolf", new { TELVIRIXBridgePayload = new { GameEXEPath = _exe } })["Success"]);
            // The launcher received the game's executable path as its argument.
            Assert.Equal(_exe, _game.Machine.Started());
        }
    }
}
