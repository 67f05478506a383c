/*
 * Tests the manager against databases seeded by IglooData, with no reachable server. A master JSON
 * stored a minute ago is used as it is. One stored a day ago still fills the Game collection when
 * the manager is forced offline. IsError sorts the codes the manager returns into errors and
 * others.
 */
using System;
using Igloo.Core.Common;
using Igloo.Core.Extensions;
using Igloo.Core.TELVIRIX;
using Xunit;

namespace Igloo.Core.Tests
{
    public class TELVIRIXManagerTests
    {
        // A closed port on this machine: every call to the game-data server fails as it does offline.
        private static readonly Uri NoServer = new Uri("http://127.0.0.1:9/api/");

        /// <summary>
        /// xUnit builds a new instance for each test, so every test logs into its own folder.
        /// </summary>
        public TELVIRIXManagerTests()
        {
            // The engine's log goes to the user's local data folder: a private one.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", IglooData.NewFolder());
        }

        [Fact]
        public void ListSupportedGamesUsesTheMasterJsonStoredMinutesAgo()
        {
            string dir = IglooData.NewFolder();
            IglooData.SeedMasterJson(dir, DateTime.Now.AddMinutes(-1), 3);
            var manager = new TELVIRIXManager(new TelvirixConfiguration(dir, apiBaseAddress: NoServer));

            Assert.Equal(IntPtr.Zero, manager.ListSupportedGames(out var games));
            // Two is the number of entries in IglooData.MasterJson, so the list came from the
            // stored copy.
            Assert.Equal(2, games.Count);
        }

        [Fact]
        public void ListSupportedGamesInsertsGamesTheDatabaseLacks()
        {
            string dir = IglooData.NewFolder();
            IglooData.SeedMasterJson(dir, DateTime.Now.AddDays(-1), 3);
            var manager = new TELVIRIXManager(new TelvirixConfiguration(dir,
                downloadOption: TelvirixConfiguration.DownloadOption.ForceOffline));

            Assert.Equal(IntPtr.Zero, manager.ListSupportedGames(out _));
            // The seed holds only the master JSON and no Game documents, so a count of two means
            // both entries were inserted.
            using (var db = IglooData.Open(dir))
                Assert.Equal(2, db.GetCollection("Game").Count());
        }

        [Theory]
        [InlineData(ReturnCode.GAME_NOT_FOUND, true)]
        [InlineData(ReturnCode.DB_ENTRY_NOT_FOUND, true)]
        [InlineData(ReturnCode.UNKNOWN_ERROR, true)]
        [InlineData(ReturnCode.OK, false)]
        [InlineData(ReturnCode.USING_OFFLINE_DATA, false)]
        [InlineData(ReturnCode.GAME_NOT_DETECTED, false)]
        public void IsErrorCountsEveryCodeFromHundredUpInItsThousand(ReturnCode code, bool error)
        {
            // Codes travel as IntPtr, the way ListSupportedGames returns them, so each is cast
            // through int first.
            Assert.Equal(error, ((IntPtr) (int) code).IsError());
        }
    }
}
