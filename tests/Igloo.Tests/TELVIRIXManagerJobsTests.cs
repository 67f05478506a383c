/*
 * Calls each TELVIRIXManager job against the shared GameplayMachine fixture, which records server
 * requests, holds the game folder, and can stop or start the server. Each call uses a fresh
 * manager for a single lambda and then disposes it. Nothing is carried between calls except what
 * the manager leaves on disk and what the server holds. The constructor gives every test a new
 * home, so storage starts empty even though one fixture serves the whole class. Tests that change
 * the server's state restore version 1 and a running server in finally blocks.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using Igloo.Models;
using Xunit;

namespace Igloo.Tests
{
    /// <summary>
    /// Each job through 006's TELVIRIXManager as the tray's AGSIGLOOService calls it: a manager per
    /// request (which downloads or updates the core first), one call, its return code and output.
    /// </summary>
    public class TELVIRIXManagerJobsTests : IClassFixture<GameplayMachine>
    {
        private const int Ok = 0, SettingsNotOptimized = 4108, GameDetectedUsingOfflineData = 2030,
            ApiNoContent = 2400, GameNotDetected = 3030;
        private readonly GameplayMachine _machine;

        public TELVIRIXManagerJobsTests(GameplayMachine machine)
        {
            _machine = machine;
            // xUnit builds the test class anew for each test but keeps one GameplayMachine, so the
            // home is renewed here for every test.
            _machine.NewHome();
        }

        private string SettingsIni => File.ReadAllText(Path.Combine(_machine.GameDir, "Settings.ini"));

        /// <summary>
        /// This counts every request containing "/downloadcore " with a trailing space, failed ones
        /// included, and skips null entries.
        /// </summary>
        private int DownloadsOfCore => _machine.Requests.Count(r => r != null && r.Contains("/downloadcore "));

        /// <summary>
        /// The job's IntPtr result is returned as an int, and the using block disposes the manager
        /// even when the job throws.
        /// </summary>
        private static int Call(Func<TELVIRIXManager, IntPtr> job)
        {
            using (var amgr = new TELVIRIXManager())
            {
                return job(amgr).ToInt32();
            }
        }

        private void Detect() => Assert.Equal(Ok, Call(m => m.DetectGames(out _)));

        private int[] DetectedTitleIds()
        {
            // The list is declared outside the lambda, so the out value set inside it can still be
            // read after Call returns.
            var games = default(List<GameInfo>);
            Assert.Equal(Ok, Call(m => m.ListDetectedGames(out games)));
            return games.Select(g => g.TitleId).ToArray();
        }

        [Fact]
        public void CoreIsDownloadedIntoLibsAndUpdatedToANewerVersion()
        {
            int before = DownloadsOfCore;
            // The first call downloads the core into Libs. The second call finds it already there
            // and makes no request, so the count rises by one.
            Call(m => IntPtr.Zero);
            Assert.True(File.Exists(Path.Combine(_machine.Storage, "Libs", "IglooRunner.bin")));
            Call(m => IntPtr.Zero);
            Assert.Equal(before + 1, DownloadsOfCore);

            // With the server's version raised, the next manager downloads again, but only once
            // for the two calls.
            _machine.SetCoreVersion(2);
            try
            {
                Call(m => IntPtr.Zero);
                Call(m => IntPtr.Zero);
            }
            finally
            {
                _machine.SetCoreVersion(1);
            }
            // There are two downloads in all: one at version 1 and one for version 2.
            Assert.Equal(before + 2, DownloadsOfCore);
        }

        [Fact]
        public void AFailedCoreDownloadIsTriedAgain()
        {
            Call(m => IntPtr.Zero);
            string core = Path.Combine(_machine.DataDir, "Core.zip");
            // With Core.zip moved away, the version 2 download made by the next call fails.
            File.Move(core, core + ".away");
            _machine.SetCoreVersion(2);
            try
            {
                Call(m => IntPtr.Zero);
                File.Move(core + ".away", core);
                // This counts only requests whose line ends in 200, so the failed attempt is left
                // out.
                int Fetched() => _machine.Requests.Count(r => r != null && r.Contains("/downloadcore ") && r.EndsWith(" 200"));
                int before = Fetched();
                Call(m => IntPtr.Zero);
                // The failed download did not count as done, so the next call fetches the core and
                // succeeds.
                Assert.Equal(before + 1, Fetched());
            }
            finally
            {
                if (File.Exists(core + ".away")) File.Move(core + ".away", core);
                _machine.SetCoreVersion(1);
            }
        }

        [Fact]
        public void WithoutACoreAListIsAnErrorNotAnException()
        {
            _machine.StopServer();
            try
            {
                var games = default(List<GameInfo>);
                // On a fresh home with the server stopped there is no core, so the list returns -1
                // and leaves its out value null instead of throwing.
                Assert.Equal(-1, Call(m => m.ListSupportedGames(out games)));
                Assert.Null(games);
            }
            finally
            {
                _machine.StartServer();
            }
        }

        [Fact]
        public void ListSupportedGamesGivesTheServersGames()
        {
            var games = default(List<GameInfo>);
            Assert.Equal(Ok, Call(m => m.ListSupportedGames(out games)));
            // The expected array is not sorted, so the server's order is kept.
            Assert.Equal(new[] { "Sample Game", "Other Game" }, games.Select(g => g.TitleName));
        }

        [Fact]
        public void DetectGamesFindsTheInstalledGame()
        {
            var games = default(List<GameInfo>);
            Assert.Equal(Ok, Call(m => m.DetectGames(out games)));
            var game = Assert.Single(games);
            Assert.Equal(1001, game.TitleId);
            Assert.True(game.Detected);
            // The location is the game.exe inside the fixture's game folder.
            Assert.Equal(Path.Combine(_machine.GameDir, "game.exe"), game.ExecutableLocation);
        }

        [Fact]
        public void ListDetectedGamesGivesWhatDetectionFound()
        {
            Detect();
            Assert.Equal(new[] { 1001 }, DetectedTitleIds());
        }

        [Fact]
        public void ListOptimizableGamesGivesDetectedGamesWithAProfileForThisPlatform()
        {
            Detect();
            var games = default(List<GameInfo>);
            Assert.Equal(Ok, Call(m => m.ListOptimizableGames(out games)));
            // Detection runs first, and the single game it found is marked Optimizable.
            Assert.True(Assert.Single(games).Optimizable);
        }

        [Fact]
        public void ListOptimizedGamesGivesTheGameWithAppliedSettings()
        {
            Detect();
            var games = default(List<GameInfo>);
            Assert.Equal(Ok, Call(m => m.ListOptimizedGames(out games)));
            // Nothing counts as optimized until ApplySettings writes profile 1. After that the
            // game is listed with AppliedProfile 1.
            Assert.Empty(games);
            Assert.Equal(Ok, Call(m => m.ApplySettings(1001, 1)));

            Assert.Equal(Ok, Call(m => m.ListOptimizedGames(out games)));
            Assert.Equal(1, Assert.Single(games).AppliedProfile);
        }

        [Fact]
        public void GetGameNameGivesTheNameWithoutQuotes()
        {
            string name = null;
            Assert.Equal(Ok, Call(m => m.GetGameName(out name, 1001)));
            Assert.Equal("Sample Game", name);

            // For an unknown title the code is ApiNoContent, and name is reset to null from its
            // earlier value.
            Assert.Equal(ApiNoContent, Call(m => m.GetGameName(out name, 9999)));
            Assert.Null(name);
        }

        [Fact]
        public void ListAvailableGameProfilesGivesTheProfilesFetchedForTheGame()
        {
            Detect();
            // The profile list is read after this check and is expected to hold profile 1.
            Assert.Equal(Ok, Call(m => m.IsProfileApplicable(1001, 1)));
            var profiles = default(List<int>);
            Assert.Equal(Ok, Call(m => m.ListAvailableGameProfiles(out profiles, 1001)));
            Assert.Equal(new[] { 1 }, profiles);
        }

        [Fact]
        public void ApplySettingsWritesTheProfileIntoTheGamesSettings()
        {
            // 1002 is not installed, so applying gives the not-detected code. 1001 succeeds even
            // though this test runs no detection first.
            Assert.Equal(GameNotDetected, Call(m => m.ApplySettings(1002, 1)));
            Assert.Equal(Ok, Call(m => m.ApplySettings(1001, 1)));
            // The written Settings.ini must equal the fixture's profile text exactly.
            Assert.Equal(GameplayMachine.ProfileSettings, SettingsIni);
        }

        [Fact]
        public void IsProfileApplicableAnswersForTheInstalledGame()
        {
            Detect();
            Assert.Equal(Ok, Call(m => m.IsProfileApplicable(1001, 1)));
        }

        [Fact]
        public void IsProfileActiveOnlyOnceTheProfileIsApplied()
        {
            Detect();
            Call(m => m.IsProfileApplicable(1001, 1));
            // Before ApplySettings, the profile is applicable but not yet active.
            Assert.Equal(SettingsNotOptimized, Call(m => m.IsProfileActive(1001, 1)));
            Call(m => m.ApplySettings(1001, 1));
            Assert.Equal(Ok, Call(m => m.IsProfileActive(1001, 1)));
        }

        [Fact]
        public void FirstUseDownloadsEachFileOnce()
        {
            int before = _machine.Requests.Count;
            Detect();
            Call(m => m.IsProfileApplicable(1001, 1));
            Detect();
            Call(m => m.IsProfileApplicable(1001, 1));
            // Only non-core downloads made since the start are counted. Repeating detection and
            // the applicability check must add none, which leaves three.
            var downloads = _machine.Requests.Skip(before).Where(r => r != null && r.Contains("/download") && !r.Contains("/downloadcore "));
            Assert.Equal(3, downloads.Count()); // detector, wrapper, profile
        }

        [Fact]
        public void RestoreSettingsPutsTheUsersSettingsBack()
        {
            Call(m => m.ApplySettings(1001, 1));
            Assert.Equal(Ok, Call(m => m.RestoreSettings(1001)));
            // Restoring brings back exactly the user settings text that ApplySettings replaced.
            Assert.Equal(GameplayMachine.UserSettings, SettingsIni);
        }

        [Fact]
        public void StartGameRunsTheGameWithItsStartupArguments()
        {
            Detect();
            Assert.Equal(Ok, Call(m => m.StartGame(1001)));
            Assert.Equal("--fullscreen", _machine.Started());
        }

        [Fact]
        public void RunExternalExecutableRunsWithAndWithoutArguments()
        {
            string exe = Path.Combine(_machine.GameDir, "game.exe");
            Assert.Equal(Ok, Call(m => m.RunExternalExecutable(exe, "-a b")));
            Assert.Equal("-a b", _machine.Started());
            // The marker is deleted so that the second run's empty arguments cannot be mistaken
            // for the first run's.
            File.Delete(Path.Combine(_machine.GameDir, "started"));

            Assert.Equal(Ok, Call(m => m.RunExternalExecutable(exe, null)));
            // A null argument string starts the program with no arguments.
            Assert.Equal("", _machine.Started());
        }

        [Fact]
        public void InitializeOfflinePackageInstallsItsDatabaseAndDetector()
        {
            Detect();
            // The package is zipped from whichever of the three storage files exist, and any that
            // are missing are left out.
            string package = Path.Combine(_machine.Root, Guid.NewGuid().ToString("N") + ".zip");
            using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
                foreach (var file in new[] { "igloo.igdb", "igloo-log.igdb", "Detector/Detector.dll" }.Where(f => File.Exists(Path.Combine(_machine.Storage, f))))
                    zip.CreateEntryFromFile(Path.Combine(_machine.Storage, file), file);
            // A new home empties storage, so whatever is found afterwards must come from the
            // package.
            _machine.NewHome();

            Assert.Equal(Ok, (int)TELVIRIXManager.InitializeOfflinePackage(package));
            Assert.True(File.Exists(Path.Combine(_machine.Storage, "Detector", "Detector.dll")));
            // The detection stored before packaging is listed again from the package's database.
            Assert.Equal(new[] { 1001 }, DetectedTitleIds());
        }

        [Fact]
        public void WithTheServerStoppedTheOfflineDataIsUsed()
        {
            Detect();
            _machine.StopServer();
            try
            {
                var games = default(List<GameInfo>);
                // With the server stopped, detection still finds 1001 from stored data, and it
                // returns the offline code rather than Ok.
                Assert.Equal(GameDetectedUsingOfflineData, Call(m => m.DetectGames(out games)));
                Assert.Equal(new[] { 1001 }, games.Select(g => g.TitleId));
                string name = null;
                Assert.Equal(Ok, Call(m => m.GetGameName(out name, 1001)));
                Assert.Equal("Sample Game", name);
            }
            finally
            {
                _machine.StartServer();
            }
        }
    }
}
