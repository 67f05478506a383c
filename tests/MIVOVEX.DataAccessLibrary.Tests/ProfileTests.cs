/*
 * Saves two profiles for one program, switches which one is active, renames one and deletes the
 * other, checking each step through the read calls.
 */
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Game.D3DModel;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class ProfileTests : StoreFolder
    {
        [Fact]
        public async Task ProfilesAreSavedActivatedReadAndDeleted()
        {
            var database = new DataAccess();
            var program = new ProgramTable { Name = "Racer", ProgramType = ProgramType.Game, ExecutablePath = @"C:\Games\racer.exe" };

            var first = await database.SaveSettingsAsync(program, new ProgramProfileTable { ProfileName = "Fast", ProfileType = SettingsProfileType.Custom, AntiAliasing = AntiAliasing.AlwaysOff });
            // Matched to the program saved above by name alone, so the same ProgramId comes back
            // with a new ProfileId.
            var second = await database.SaveSettingsAsync(new ProgramTable { Name = "Racer" }, new ProgramProfileTable { ProfileName = "Pretty", ProfileType = SettingsProfileType.Custom, AntiAliasing = AntiAliasing.AlwaysOn });

            Assert.True(first.ProgramId > 0);
            Assert.Equal(first.ProgramId, second.ProgramId);
            Assert.NotEqual(first.ProfileId, second.ProfileId);

            // The third argument marks the profile active; making the second profile active must
            // clear the first, as the IsActive reads below show.
            Assert.True(await database.SaveActiveProfileAsync(first.ProgramId, first.ProfileId, false));
            Assert.True(await database.SaveActiveProfileAsync(first.ProgramId, second.ProfileId, true));
            var pretty = await database.GetProfileDataForProgramAsync(second.ProfileId);
            Assert.Equal(1, pretty.IsActive);
            Assert.Equal(AntiAliasing.AlwaysOn, pretty.AntiAliasing);
            Assert.Equal(0, (await database.GetProfileDataForProgramAsync(first.ProfileId)).IsActive);
            var rows = await database.GetProgramProfileDataAsync(first.ProgramId);
            // Exactly one row of the program's profile data is active, and it is the second
            // profile.
            Assert.Equal(second.ProfileId, rows.Single(x => x.profileData.IsActive == 1).profileData.Id);

            Assert.True(await database.SaveProfileNameAsync(first.ProfileId, "Quick"));
            // Once the active profile is deleted, only the renamed one is left, still of type
            // Custom.
            Assert.True(await database.DeleteProgramProfileAsync(second.ProfileId));
            var left = await database.GetProfileInfoForProgramAsync(first.ProgramId);
            Assert.Equal("Quick", left.Single().Name);
            Assert.Equal(SettingsProfileType.Custom, left.Single().ProfileType);
        }
    }
}
