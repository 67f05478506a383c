/*
 * Covers the video profile store: saving a built-in profile and a custom one, updating the custom
 * one under its own id, making it active, renaming it, counting the profiles and deleting them.
 * After a profile is deleted, a save under its old id is expected to create a new row. Saving the
 * same built-in profile a second time is expected to return -1 and store nothing more.
 */
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class VideoTests : StoreFolder
    {
        [Fact]
        public async Task VideoProfilesAreSavedActivatedRenamedAndDeleted()
        {
            var database = new DataAccess();
            int intel = await database.SaveIntelVideoSettingAsync(new VideoSettingsTable { Name = "Brighten", Type = "Intel", IsIntelOptimized = 1, SharpnessValue = 40 });
            int custom = await database.SaveVideoSettingsAsync(new VideoSettingsTable { Name = "Mine", Type = "Custom", SharpnessValue = 10 });
            // Passing the existing id as the second argument updates that row and returns the same
            // id, with no new row added.
            int updated = await database.SaveVideoSettingsAsync(new VideoSettingsTable { Id = custom, Name = "Mine", Type = "Custom", SharpnessValue = 20 }, custom);

            Assert.Equal(custom, updated);
            // Making the custom profile active leaves the built-in one with isActive 0, as the
            // checks below show.
            Assert.True(await database.SaveActiveSettingAsync(custom));
            Assert.True(await database.RenameProfileSettingNameAsync(custom, "Sharp"));
            Assert.Equal(custom, (await database.GetVideoSettingIdAsync("Sharp")).ID);
            // The count is 2, the built-in profile and the custom one, so the update added no row.
            Assert.Equal(2, await database.GetVideoSettingsCountAsync());

            var all = await ((IDataAccess)database).GetAllVideoSettingsAsync();
            var sharp = all.Single(x => x.Id == custom);
            Assert.Equal(("Sharp", "Custom", 20f, 1), (sharp.Name, sharp.Type, sharp.SharpnessValue, sharp.isActive));
            Assert.Equal(0, all.Single(x => x.Id == intel).isActive);

            // Removes only the custom profiles; the built-in "Brighten" is left.
            Assert.True(await database.DeleteCustomVideoProfilesAsync());
            Assert.Equal("Brighten", (await database.GetAllVideoSettingsAsync()).Single().Name);
            Assert.True(await database.DeleteVideoProfileAsync(intel));
            // With both profiles gone the count reads 0.
            Assert.Equal(0, await database.GetVideoSettingsCountAsync());
            // saved under the id of a profile that is gone: stored anew
            Assert.True(await database.SaveVideoSettingsAsync(new VideoSettingsTable { Name = "Mine", Type = "Custom" }, intel) > 0);
            Assert.Equal(1, await database.GetVideoSettingsCountAsync());
        }

        [Fact]
        public async Task BuiltInVideoProfileSavedTwiceIsStoredOnce()
        {
            var database = new DataAccess();
            Assert.True(await database.SaveIntelVideoSettingAsync(new VideoSettingsTable { Name = "Brighten", Type = "Intel" }) > 0);

            // -1 marks the repeated save, and the count of 1 confirms no second row was stored.
            Assert.Equal(-1, await database.SaveIntelVideoSettingAsync(new VideoSettingsTable { Name = "Brighten", Type = "Intel" }));
            Assert.Equal(1, await database.GetVideoSettingsCountAsync());
        }
    }
}
