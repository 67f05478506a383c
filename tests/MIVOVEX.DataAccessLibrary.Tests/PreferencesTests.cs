/*
 * Checks that preferences are saved and read by name, and that two processes writing to one store
 * at the same time lose none of their rows. The second test runs this same assembly as a program,
 * whose Main writes thirty named preferences in parallel. Both child processes inherit the
 * XDG_DATA_HOME set by StoreFolder, so they share the test's store.
 */
using System.Diagnostics;
using System.Linq;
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

            // The trailing file name does not pick a different store: the plain save below
            // overwrites this value, and a read given the same name returns it.
            await database.SavePreferencesAsync(new PreferencesTable { Name = "EnableTrayIcon", Value = "True" }, "ignored.db");
            await database.SavePreferencesAsync(new PreferencesTable { Name = "EnableTrayIcon", Value = "False" });
            var preference = await database.GetPreferencesSettingAsync("EnableTrayIcon", "ignored.db");

            Assert.True(preference.Id > 0);
            Assert.Equal("False", preference.Value);
        }

        /// <summary>This assembly run as a program (as the tray or the front end): saves preferences args[0]0..29, several at once.</summary>
        private static void Main(string[] args)
        {
            IDataAccess database = new DataAccess();
            // Thirty saves run concurrently on one DataAccess, each blocking until its write
            // finishes.
            Parallel.For(0, 30, i => database.SavePreferencesAsync(new PreferencesTable { Name = args[0] + i, Value = "v" + i }).GetAwaiter().GetResult());
        }

        [Fact]
        public async Task TwoProcessesSavingAtOnceKeepEveryPreference()
        {
            string[] names = { "Tray", "FrontEnd" };
            // CodeBase is a file URI; LocalPath turns it into the path handed to the runtime.
            string self = new System.Uri(GetType().Assembly.CodeBase).LocalPath;
            var processes = names.Select(name => Process.Start(new ProcessStartInfo("mono", $"\"{self}\" {name}") { UseShellExecute = false })).ToList();
            // Both children run at the same time, and their sixty preferences are read back only
            // after both have exited.
            processes.ForEach(process => process.WaitForExit());

            IDataAccess database = new DataAccess();
            foreach (string name in names)
            {
                for (int i = 0; i < 30; i++)
                {
                    Assert.Equal("v" + i, (await database.GetPreferencesSettingAsync(name + i)).Value);
                }
            }
        }
    }
}
