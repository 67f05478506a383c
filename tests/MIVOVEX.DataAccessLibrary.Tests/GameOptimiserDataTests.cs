/*
 * Checks that a fresh store keeps the newest value written under a configuration name, a game
 * version name and a title/asset pair, and that a detected game is stored under its title id. A
 * second write under the same key is expected to replace the first, so the later value is the one
 * read back. An unknown configuration name reads back as an empty string. The saved game is then
 * read straight from the LiteDB file, and its TitleName still has to be decrypted there.
 */
using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Util;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class GameOptimiserDataTests : StoreFolder
    {
        [Fact]
        public async Task ConfigurationGameInfoAndVersionsAreKept()
        {
            var database = new DataAccess();
            await database.SetTELVIRIXConfigurationAsync(new TELVIRIXConfigurationTable { ConfigurationName = "TelvirixCacheLocation", Value = "/tmp/a" });
            await database.SetTELVIRIXConfigurationAsync(new TELVIRIXConfigurationTable { ConfigurationName = "TelvirixCacheLocation", Value = "/tmp/b" });
            Assert.Equal("/tmp/b", await database.GetTELVIRIXConfigurationNameAsync("TelvirixCacheLocation"));
            Assert.Equal(string.Empty, await database.GetTELVIRIXConfigurationNameAsync("Platform"));

            // as the tray's TELVIRIXService saves a detected game: it goes on only with an id above 0
            var game = new TELVIRIXGameInfoModel { TitleId = 1234, TitleName = "Racer".Encrypt(), Status = 1, GameJson = "{}".Encrypt() };
            // Called through IDataAccess with the store file under LocalFolder; the id returned is
            // expected to be the title id 1234, not a generated number.
            int id = await ((IDataAccess)database).SaveTELVIRIXGameInfoAsync(game, System.IO.Path.Combine(LocalFolder, "MIVOVEXApp.db"));
            Assert.Equal(1234, id);
            using (var store = OpenStore())
            {
                Assert.Equal("Racer", store.GetCollection<TELVIRIXGameInfoModel>("TELVIRIXGameInfoModel").FindById(1234).TitleName.Decrypt());
            }

            Assert.True(await database.SaveTelvirixVersionAsync(new TELVIRIXVersionModel("DetectionGamesListVersion", "3")));
            Assert.True(await database.SaveTelvirixVersionAsync(new TELVIRIXVersionModel("DetectionGamesListVersion", "4")));
            Assert.Equal("4", (await database.GetTELVIRIXVersionAsync("DetectionGamesListVersion")).Value);

            Assert.True(await database.SaveProgramGameAssetInfoAsync(new ProgramGraphicsAssetsTable { TitleId = 1234, AssetId = 1, AssetPath = "/art/a.png" }));
            Assert.True(await database.SaveProgramGameAssetInfoAsync(new ProgramGraphicsAssetsTable { TitleId = 1234, AssetId = 1, AssetPath = "/art/b.png" }));
            // Assert.Single shows that the second save with the same TitleId and AssetId replaced
            // the first row rather than adding a new one.
            Assert.Equal("/art/b.png", Assert.Single(await database.GetProgramGameAssetInfoAsync(1234)).AssetPath);
        }
    }
}
