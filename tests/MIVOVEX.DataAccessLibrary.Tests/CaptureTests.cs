/*
 * Exercises the capture-profile calls of DataAccess against a store in a folder of its own. Each
 * save returns the row's id, which then selects the rows to activate, rename, change and delete.
 */
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class CaptureTests : StoreFolder
    {
        [Fact]
        public async Task CaptureProfilesAreSavedActivatedRenamedAndDeleted()
        {
            var database = new DataAccess();
            // Each save without an id adds a row and returns its id; the two ids tell the rows
            // apart below.
            int local = await database.SaveCaptureSettingsAsync(new CaptureSettingsTable { Name = "Local", Type = "Default", FPS = 60, FolderPath = "/tmp" });
            int stream = await database.SaveCaptureSettingsAsync(new CaptureSettingsTable { Name = "Stream", Type = "Custom", StreamURL = "rtmp://127.0.0.1/live" });

            Assert.True(await database.SaveActiveCaptureSettingAsync(stream));
            Assert.True(await database.RenameCaptureProfileSettingNameAsync(stream, "Twitch"));
            // Looked up by the new name, so the rename must have reached the store; isActive 1
            // marks the stream profile as the active one.
            var active = await database.GetCaptureSettingIdAsync("Twitch");
            Assert.Equal(stream, active.ID);
            Assert.Equal(1, active.isActive);

            var all = await ((IDataAccess)database).GetAllCaptureSettingsAsync();
            Assert.Equal(new[] { "Local", "Twitch" }, all.Select(x => x.Name).OrderBy(x => x));
            Assert.Equal("rtmp://127.0.0.1/live", all.Single(x => x.Id == stream).StreamURL);
            // Activating one profile leaves the other one inactive.
            Assert.Equal(0, all.Single(x => x.Id == local).IsActive);

            // Deleting the custom profiles removes the Custom-type stream row; the Default row has
            // to be deleted by id before the list is empty.
            Assert.True(await database.DeleteCaptureCustomProfilesAsync());
            Assert.True(await database.DeleteCaptureProfileAsync(local));
            Assert.Empty(await database.GetAllCaptureSettingsAsync());
        }

        [Fact]
        public async Task SavedCaptureProfileIsChangedUnderItsId()
        {
            var database = new DataAccess();
            int id = await database.SaveCaptureSettingsAsync(new CaptureSettingsTable { Name = "Local", Type = "Default", FPS = 30 });

            // Passing the id as the second argument updates that row in place and returns the same
            // id instead of adding a new row.
            Assert.Equal(id, await database.SaveCaptureSettingsAsync(new CaptureSettingsTable { Id = id, Name = "Recordings", Type = "Default", FPS = 60 }, id));
            var saved = (await database.GetAllCaptureSettingsAsync()).Single();
            Assert.Equal(("Recordings", 60), (saved.Name, saved.FPS));
        }
    }
}
