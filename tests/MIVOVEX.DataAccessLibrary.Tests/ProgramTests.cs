/*
 * Exercises the program records in DataAccess. A game is saved after another program, found again
 * by executable path and by title id, renamed, given custom art, listed by ProgramType and
 * deleted. The second test checks that a name the store does not know, with no path to fall back
 * on, resolves to 0.
 */
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.Game;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class ProgramTests : StoreFolder
    {
        [Fact]
        public async Task ProgramIsAddedRenamedGivenArtAndDeleted()
        {
            var database = new DataAccess();
            int other = await database.SaveProgramInfoAsync(new ProgramTable { Name = "Notes", ProgramType = ProgramType.Program });
            // TELVIRIXGameID "42" is the value GetProgramIdFromTitleIdAsync matches further down.
            int id = await database.SaveProgramInfoAsync(new ProgramTable { Name = "Racer", ProgramType = ProgramType.Game, ExecutablePath = @"C:\Games\racer.exe", TELVIRIXGameID = "42" });

            Assert.True(other > 0);
            // Ids grow with each save, so the game, saved second, has the larger id.
            Assert.True(id > other);
            // found again by its executable path (decrypted) under another name
            Assert.Equal(id, await database.GetProgramIdAsync("Racer 2", @"C:\Games\racer.exe"));
            Assert.Equal(id, await database.GetProgramIdFromTitleIdAsync("42"));
            // a program without an id yet is found by its path, and keeps its plain path
            var lookup = new ProgramTable { Name = "Racer 2", ExecutablePath = @"C:\Games\racer.exe" };
            Assert.Equal(id, await database.GetProgramInfoAsync(lookup));
            Assert.Equal(@"C:\Games\racer.exe", lookup.ExecutablePath);

            // The rename finds the program by the old Name in the object passed in, so the art
            // update after it has to use the new name.
            Assert.True(await database.UpdateGameNameAsync(new ProgramTable { Name = "Racer" }, "Racer Deluxe"));
            Assert.True(await database.UpdateGameArtAsync(new ProgramTable { Name = "Racer Deluxe" }, @"C:\Art\racer.png"));
            // The art path is read back by program id exactly as it was given.
            Assert.Equal(@"C:\Art\racer.png", await database.GetProgramCustomArtFromIdAsync(id));

            var games = await database.GetAllProgramsDataAsync(ProgramType.Game);
            Assert.Equal("Racer Deluxe", games.Single().Name);
            Assert.Equal(@"C:\Games\racer.exe", games.Single().ExecutablePath);
            Assert.Equal("Notes", (await database.GetAllProgramsDataAsync(ProgramType.Program)).Single().Name);

            // After deletion, both the lookup by id and the list by type are expected to be empty.
            Assert.True(await database.DeleteProgramAsync(id));
            Assert.Empty(await database.GetProgramsDataAsync(id));
            Assert.Empty(await database.GetAllProgramsDataAsync(ProgramType.Game));
        }

        [Fact]
        public async Task UnknownNameWithoutPathFindsNoProgram()
        {
            var database = new DataAccess();
            await database.SaveProgramInfoAsync(new ProgramTable { Name = "Notes", ProgramType = ProgramType.Program });

            // No program is named "Racer" and there is no path to fall back on, so 0 stands for
            // not found.
            Assert.Equal(0, await database.GetProgramIdAsync("Racer", null));
            // Id 1 is set, yet with an unknown name and no path the result is still 0.
            Assert.Equal(0, await database.GetProgramInfoAsync(new ProgramTable { Id = 1, Name = "Racer" }));
        }
    }
}
