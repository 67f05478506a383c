using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class PreferencesTests : StoreFolder
    {
        [Fact]
        public async Task PreferenceIsSavedReadAndOverwrittenByName()
        {
            IDataAccess database = new DataAccess();

            Assert.Equal(0, (await database.GetPreferencesSettingAsync("EnableTrayIcon")).Id);

            await database.SavePreferencesAsync(new PreferencesTable { Name = "EnableTrayIcon", Value = "True" }, "ignored.db");
            await database.SavePreferencesAsync(new PreferencesTable { Name = "EnableTrayIcon", Value = "False" });
            var preference = await database.GetPreferencesSettingAsync("EnableTrayIcon", "ignored.db");

            Assert.True(preference.Id > 0);
            Assert.Equal("False", preference.Value);
        }
    }
}
