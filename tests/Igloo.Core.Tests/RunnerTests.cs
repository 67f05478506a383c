using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
        private readonly string _home = IglooData.NewFolder();
        private string Storage => Path.Combine(_home, "data", "Intel", "Igloo");

        [Fact]
        public void ArgumentsKeepTheColonsAfterTheFirst()
        {
            var parsed = new ArgsParser(new[] { "m:InitializeOfflinePackage", @"c:C:\cache:1", @"a:C:\x:y" });

            Assert.True(parsed.Parsed);
            Assert.Equal(@"C:\cache:1", parsed.CacheFilePath);
            Assert.Equal(new object[] { @"C:\x:y" }, parsed.Args);
        }

        [Fact]
        public void UnknownMethodGivesMinusOne()
        {
            Assert.Equal(-1, Run("NoSuchMethod", null));
        }

        [Fact]
        public void InitializeOfflinePackageInstallsDatabaseAndDetector()
        {
            Assert.Equal(0, Run("InitializeOfflinePackage", null, IglooData.OfflinePackage()));

            Assert.True(File.Exists(Path.Combine(Storage, "igloo.igdb")));
            Assert.True(File.Exists(Path.Combine(Storage, "Detector", "Detector.dll")));
            Assert.Equal(1200, Run("InitializeOfflinePackage", null, Path.Combine(_home, "missing.zip")));
        }

        [Fact]
        public void ListSupportedGamesReadsOfflineData()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            Assert.Equal(0, Run("ListSupportedGames", out List<Dictionary<string, object>> games));
            Assert.Equal(new[] { "Alpha", "Beta" }, games.Select(g => (string) g["TitleName"]).OrderBy(n => n));
        }

        [Fact]
        public void GetGameNameNamesTheTitle()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            Assert.Equal(0, Run("GetGameName", out string name, "11"));
            Assert.Equal("Alpha", name);
        }

        [Fact]
        public void ListOptimizedGamesGivesOnlyTheOptimized()
        {
            Run("InitializeOfflinePackage", null, IglooData.OfflinePackage());

            Assert.Equal(0, Run("ListOptimizedGames", out List<Dictionary<string, object>> games));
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

            Assert.Equal(0, Run("GetLocalCorePackageVersion", out int version));
            Assert.Equal(7, version);
        }

        [Fact]
        public void RunExternalExecutableStartsTheProgram()
        {
            string marker = Path.Combine(_home, "started");

            Assert.Equal(0, Run("RunExternalExecutable", null, "/bin/sh", $"-c \"echo ok > '{marker}'\""));
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }

        private int Run<T>(string method, out T cached, params string[] args)
        {
            string cacheFile = Path.Combine(_home, Guid.NewGuid().ToString());
            int result = Run(method, cacheFile, args);
            cached = JsonConvert.DeserializeObject<T>(File.ReadAllText(cacheFile));
            return result;
        }

        /// <summary>Returns the value the runner prints, which 006's Runner reads on Linux.</summary>
        private int Run(string method, string cacheFile, params string[] args)
        {
            var arguments = new List<string> { "IglooRunner.bin", $"m:{method}" };
            if (cacheFile != null) arguments.Add($"c:{cacheFile}");
            arguments.AddRange(args.Select(a => $"a:{a}"));

            var startInfo = new ProcessStartInfo("mono", string.Join(" ", arguments.Select(Quote)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_home, "registry");
            startInfo.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(_home, "data");
            startInfo.EnvironmentVariables["HOME"] = _home;

            using (var process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(process.ExitCode & 0xFF, int.Parse(output.Trim()) & 0xFF);
                return int.Parse(output.Trim());
            }
        }

        private static string Quote(string value) =>
            value.IndexOfAny(new[] { ' ', '"' }) < 0 ? value : "\"" + value.Replace("\"", "\\\"") + "\"";
    }
}
