/*
 * Runs IglooRunner.bin under mono as a new process for every call, and checks the integer it
 * prints against its exit code. Each test instance gets its own home folder, passed as HOME and
 * XDG_DATA_HOME, so the storage folder starts empty. Most tests therefore install the offline
 * package first, because later calls read its database and detector. Methods that return data
 * write JSON to the c: cache file, which Run<T> deserializes after the process ends. Registry keys
 * written here reach the child through the MONO_REGISTRY_PATH it is given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Detector.Tests;
using Microsoft.Win32;
using Newtonsoft.Json;
using TELVIRIXRunner;
using Xunit;

namespace Igloo.Core.Tests
{
    /// <summary>
    /// Starts IglooRunner.bin as 006's Runner does: m:Method c:cache a:arg..., one process a call,
    /// in a private home whose storage folder the engine uses.
    /// </summary>
    public class RunnerTests
    {
        // Without the game-data server, detection answers with its offline codes.
        private const int GameDetectedOffline = 2030;
        private const int GameNotDetectedOffline = 2031;
        /// <summary>
        /// This code comes back when confirmation is asked for a title that has no stored
        /// detection.
        /// </summary>
        private const int GameDetectionRecordIsMissing = 3118;

        /// <summary>
        /// xUnit builds a new instance for every test, so every test gets a new folder and storage
        /// is never shared between tests.
        /// </summary>
        private readonly string _home = IglooData.NewFolder();
        /// <summary>
        /// This folder lies under the XDG_DATA_HOME set in Run, and the assertions find igloo.igdb
        /// and the Detector folder there.
        /// </summary>
        private string Storage => Path.Combine(_home, "data", "Intel", "Igloo");

        [Fact]
        public void ArgumentsKeepTheColonsAfterTheFirst()
        {
            // Only the first colon of each argument ends its prefix, so the drive colon and any
            // later colons stay in the value.
            var parsed = new ArgsParser(new[] { "m:InitializeOfflinePackage", @"c:C:\cache:1", @"a:C:\x:y" });

            Assert.True(parsed.Parsed);
            Assert.Equal(@"C:\cache:1", parsed.CacheFilePath);
            Assert.Equal(new object[] { @"C:\x:y" }, parsed.Args);
        }

        [Fact]
        public void UnknownMethodGivesMinusOne()
        {
            // No cache file is passed, because the code is the only result wanted.
            Assert.Equal(-1, Run("NoSuchMethod", null));
        }

        [Fact]
        public void InitializeOfflinePackageInstallsDatabaseAndDetector()
        {
            Assert.Equal(0, Run("InitializeOfflinePackage", null, IglooData.OfflinePackage()));

            Assert.True(File.Exists(Path.Combine(Storage, "igloo.igdb")));
            Assert.True(File.Exists(Path.Combine(Storage, "Detector", "Detector.dll")));
            // A package file that does not exist gives 1200 as a code, not a crash of the runner.
            Assert.Equal(1200, Run("InitializeOfflinePackage", null, Path.Combine(_home, "missing.zip")));
        }

        [Fact]
        public void ListSupportedGamesReadsOfflineData()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            Assert.Equal(0, Run("ListSupportedGames", out List<Dictionary<string, object>> games));
            // The runner does not promise an order, so the names are sorted before they are
            // compared.
            Assert.Equal(new[] { "Alpha", "Beta" }, games.Select(g => (string) g["TitleName"]).OrderBy(n => n));
        }

        [Fact]
        public void GetGameNameNamesTheTitle()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            // Every argument goes as a string, and "11" is the title id.
            Assert.Equal(0, Run("GetGameName", out string name, "11"));
            Assert.Equal("Alpha", name);
        }

        [Fact]
        public void ListOptimizedGamesGivesOnlyTheOptimized()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            Assert.Equal(0, Run("ListOptimizedGames", out List<Dictionary<string, object>> games));
            // Newtonsoft gives integers inside Dictionary<string, object> as long, hence the cast
            // to long.
            Assert.Equal(new long[] { 11 }, games.Select(g => (long) g["TitleId"]));
        }

        [Fact]
        public void ListAvailableGameProfilesGivesTheStoredProfiles()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            Assert.Equal(0, Run("ListAvailableGameProfiles", out List<int> profiles, "11"));
            Assert.Equal(new[] { 1 }, profiles);
        }

        [Fact]
        public void LocalCorePackageVersionIsKept()
        {
            Assert.Equal(0, Run("SetLocalCorePackageVersion", null, "7"));

            // Set and Get run in two separate processes, so the version 7 read here was kept on
            // disk in the home's storage.
            Assert.Equal(0, Run("GetLocalCorePackageVersion", out int version));
            Assert.Equal(7, version);
        }

        [Fact]
        public void RunExternalExecutableStartsTheProgram()
        {
            string marker = Path.Combine(_home, "started");

            // The command runs through /bin/sh, and the marker file it writes shows that the
            // program really ran.
            Assert.Equal(0, Run("RunExternalExecutable", null, "/bin/sh", $"-c \"echo ok > '{marker}'\""));
            // The program is started without waiting for it to end, so the marker has to be
            // polled.
            Assert.Equal("ok", ReadWhenWritten(marker));
        }

        [Fact]
        public void DetectGameFindsAGameAtItsInstallPathAndNotOneThatIsMissing()
        {
            InstallDetectionGames();

            // 201's executable exists at its path and 203's does not. With no game-data server,
            // both codes are the offline variants.
            Assert.Equal(GameDetectedOffline, Run("DetectGame", null, "201"));
            Assert.Equal(GameNotDetectedOffline, Run("DetectGame", null, "203"));
        }

        [Fact]
        public void DetectGamesListsTheGamesFoundByPathAndByRegistryKey()
        {
            InstallDetectionGames();

            Assert.Equal(GameDetectedOffline, Run("DetectGames", out List<Dictionary<string, object>> games));
            // 202 is found through its registry key and 203 is absent, so two ids remain once they
            // are sorted.
            Assert.Equal(new long[] { 201, 202 }, games.Select(g => (long) g["TitleId"]).OrderBy(id => id));
        }

        [Fact]
        public void ConfirmGameDetectionConfirmsADetectedGameOnly()
        {
            InstallDetectionGames();
            Run("DetectGame", null, "201");

            Assert.Equal(GameDetectedOffline, Run("ConfirmGameDetection", null, "201"));
            // 203 was never detected, so there is no record to confirm.
            Assert.Equal(GameDetectionRecordIsMissing, Run("ConfirmGameDetection", null, "203"));
        }

        [Fact]
        public void AGameThatComesBackIsListedAgain()
        {
            // The test detects 201, moves its executable away so that confirmation fails, and then
            // puts it back. The new detection must list 201 once, not zero or two times.
            string exe = Path.Combine(InstallDetectionGames(), "game.exe");
            Run("DetectGame", null, "201");
            File.Move(exe, exe + ".away");
            Assert.Equal(GameNotDetectedOffline, Run("ConfirmGameDetection", null, "201"));
            File.Move(exe + ".away", exe);

            Assert.Equal(GameDetectedOffline, Run("DetectGame", null, "201"));
            Assert.Equal(0, Run("ListDetectedGames", out List<Dictionary<string, object>> games));
            Assert.Equal(201L, Assert.Single(games)["TitleId"]);
        }

        /// <summary>The listing rates each game for this machine's processor (WMI).</summary>
        [Fact]
        public void ListDetectedGamesReadsBackTheStoredDetectionWithItsStatus()
        {
            InstallDetectionGames();
            Run("DetectGame", null, "201");

            Assert.Equal(0, Run("ListDetectedGames", out List<Dictionary<string, object>> games));
            Assert.Equal(201L, Assert.Single(games)["TitleId"]);
            Assert.Equal(1L, games[0]["TelvirixStatus"]); // not optimizable: no profile for it
        }

        [Fact]
        public void StartGameStartsADetectedGameWithItsArguments()
        {
            string folder = InstallDetectionGames();
            Run("DetectGame", null, "201");

            Assert.Equal(0, Run("StartGame", null, "201"));
            // 201's program writes its arguments to marker, so --fullscreen shows that the stored
            // startup arguments were passed to it.
            Assert.Equal("--fullscreen", ReadWhenWritten(Path.Combine(folder, "marker")));
        }

        /// <summary>
        /// The offline package, then a master JSON just downloaded (read without asking the server)
        /// of three games: 201 at its default install path (action 11), 202 under a folder that a
        /// registry key names (action 4), 203 not installed.
        /// Returns the folder of 201, whose program writes its arguments to "marker" there.
        /// </summary>
        private string InstallDetectionGames()
        {
            // This runs before the seeding below, which writes the master JSON into the same
            // storage folder.
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());
            string alpha = Machine.NewFolder(), beta = Machine.NewFolder();
            // The key name ends with the random folder name, so each call creates a key of its
            // own.
            string key = @"SOFTWARE\MivovexTests\" + Path.GetFileName(beta);
            using (var installKey = Registry.LocalMachine.CreateSubKey(key))
            {
                installKey.SetValue("InstallPath", beta);
                // The runner is a separate process that reads the registry from disk, so the value
                // must be flushed now.
                installKey.Flush(); // Mono writes its registry to disk later unless told: the runner reads it now
            }
            Machine.NewGame(beta);
            // Action 4 takes a key, a value name and an executable, separated by semicolons, with
            // the hive written after a leading backslash.
            IglooData.SeedMasterJson(Storage, DateTime.Now, 3, "[" + string.Join(",",
                IglooData.DetectableGame(201, 11, Machine.NewGame(alpha)),
                IglooData.DetectableGame(202, 4, $@"\HKEY_LOCAL_MACHINE\{key};InstallPath;game.exe"),
                IglooData.DetectableGame(203, 11, Path.Combine(beta, "missing.exe"))) + "]");
            return alpha;
        }

        private static string ReadWhenWritten(string file)
        {
            // The loop polls up to 50 times at 100 ms, about five seconds, until the file exists
            // and is not empty. After that it reads anyway, and File.ReadAllText throws if the
            // file is still missing.
            for (int i = 0; i < 50 && !(File.Exists(file) && new FileInfo(file).Length > 0); i++) Thread.Sleep(100);
            return File.ReadAllText(file).Trim();
        }

        private int Run<T>(string method, out T cached, params string[] args)
        {
            // A new random file for every call means a result left by an earlier call can never be
            // read.
            string cacheFile = Path.Combine(_home, Guid.NewGuid().ToString());
            int result = Run(method, cacheFile, args);
            // The process has exited by now, so the file is complete. A method that writes no
            // cache file makes this read throw.
            cached = JsonConvert.DeserializeObject<T>(File.ReadAllText(cacheFile));
            return result;
        }

        /// <summary>Returns the value the runner prints, which 006's Runner reads on Linux.</summary>
        private int Run(string method, string cacheFile, params string[] args)
        {
            // The runner's path is relative and is resolved against the WorkingDirectory below.
            // The prefixes m:, c: and a: mark the method, the cache file and each argument.
            var arguments = new List<string> { "IglooRunner.bin", $"m:{method}" };
            if (cacheFile != null) arguments.Add($"c:{cacheFile}");
            arguments.AddRange(args.Select(a => $"a:{a}"));

            // All arguments are joined into one command line, which is why Quote wraps any that
            // hold spaces or quotes.
            var startInfo = new ProcessStartInfo("mono", string.Join(" ", arguments.Select(Quote)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            // With MONO_IOMAP set to all, mono matches file paths regardless of case and
            // backslashes.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The registry that the tests' Machine writes in.
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Machine.Root, "registry");
            // The child's data and home folders point into _home, the same place Storage reads
            // from.
            startInfo.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(_home, "data");
            startInfo.EnvironmentVariables["HOME"] = _home;

            using (var process = Process.Start(startInfo))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot block the
                // child while the test waits for it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Exit codes on Linux keep only 8 bits, so only the low bytes are compared. A
                // printed 3118 has low byte 46, which is also the exit code.
                Assert.Equal(process.ExitCode & 0xFF, int.Parse(output.Trim()) & 0xFF);
                return int.Parse(output.Trim());
            }
        }

        /// <summary>
        /// A value holding a space or a double quote is wrapped in double quotes, with each inner
        /// quote escaped by a backslash, so a b becomes "a b".
        /// </summary>
        private static string Quote(string value) =>
            value.IndexOfAny(new[] { ' ', '"' }) < 0 ? value : "\"" + value.Replace("\"", "\\\"") + "\"";
    }
}
