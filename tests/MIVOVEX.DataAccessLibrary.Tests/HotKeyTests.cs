/*
 * Saves a hot key by name, reads it back, then saves again under the same id to rebind it.
 */
using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class HotKeyTests : StoreFolder
    {
        [Fact]
        public async Task HotKeyIsSavedAndRebound()
        {
            IDataAccess database = new DataAccess();
            // A name with no row yields a record with Id 0, not null.
            Assert.Equal(0, (await database.GetHotKeySettingAsync(null, "Capture")).Id);

            await database.SaveHotKeyAsync(null, new HotKeyTable { Name = "Capture", KeyboardModifier = 3, IntValue = 67, StrValue = "C" });
            var saved = await database.GetHotKeySettingAsync(null, "Capture");
            // Carrying the saved Id makes this an update of the same row rather than a second
            // Capture entry.
            await database.SaveHotKeyAsync(null, new HotKeyTable { Id = saved.Id, Name = "Capture", KeyboardModifier = 1, IntValue = 68, StrValue = "68" });
            var rebound = await database.GetHotKeySettingAsync(null, "Capture");

            Assert.True(saved.Id > 0);
            Assert.Equal(saved.Id, rebound.Id);
            Assert.Equal(1, rebound.KeyboardModifier);
            Assert.Equal(68, rebound.IntValue);
        }
    }
}
