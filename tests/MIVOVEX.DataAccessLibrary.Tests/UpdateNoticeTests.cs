/*
 * Checks that update notices are stored one row per name, and that turning off the notification
 * for a version clears the flag in that row. The row is read straight from the store.
 */
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class UpdateNoticeTests : StoreFolder
    {
        [Fact]
        public async Task UpdateNoticeIsSavedAndItsNotificationTurnedOff()
        {
            var database = new DataAccess();
            await database.SaveUpdateModelAsync(null, new UpdateModel { Name = "Driver", NewVersion = "31.0.1", ShortDescription = "old", ShowNotification = 1 });
            // Same name, so this replaces the first notice: one row remains, holding the newer
            // version and text.
            await database.SaveUpdateModelAsync(null, new UpdateModel { Name = "Driver", NewVersion = "31.0.2", ShortDescription = "new", ShowNotification = 1 });
            // Sets ShowNotification to 0 on the row whose version matches.
            await database.SaveUpdateNotificationAsync(0, "31.0.2");

            using (var store = OpenStore())
            {
                var row = store.GetCollection<UpdateModel>("UpdateModel").FindAll().Single();
                Assert.Equal(("31.0.2", "new", 0), (row.NewVersion, row.ShortDescription, row.ShowNotification));
            }
        }
    }
}
