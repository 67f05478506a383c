/*
 * Seeds a legacy SQLite file in the per-test folder and checks how DataAccess carries it into the
 * LiteDB store. The first test writes the old schema with one row per table and sets
 * AppFirstTimeKey in local settings. It then expects the first use of
 * DataAccessManager.Instance.UIDatabase to bring every row across, with values decrypted and
 * retyped, and to record both the LiteDB and key migrations. The second test shows
 * CheckForDatabaseIntegrity migrates only once. The third writes a LiteDB file with no password
 * and expects DoKeyMigrationAsync to put it under the store's key. Execute binds values by
 * position to @p0, @p1 and so on.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LiteDB;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Util;
using Windows.Storage;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class MigrationTests : StoreFolder
    {
        [Fact]
        public async Task LegacySqliteStoreMovesIntoTheLiteDBStoreOnFirstStart()
        {
            // The legacy file is MIVOVEXApp.db in this test's own LocalFolder, so each test starts
            // from a file no other test has touched.
            string legacy = Path.Combine(LocalFolder, "MIVOVEXApp.db");
            using (var db = new SqliteConnection("Filename=" + legacy))
            {
                db.Open();
                // the tables the old app held; the rest are created by the integrity check
                Execute(db, "CREATE TABLE Program (Id INTEGER NOT NULL, Name TEXT NOT NULL UNIQUE, Type INTEGER NOT NULL, ExecutablePath TEXT, IconSourcePath TEXT, TELVIRIXGameId TEXT, ActiveProfileId INTEGER, IsIntelOptimized INTEGER, IsOptimizable INTEGER, IsDemo INTEGER, Column1 TEXT, Column2 TEXT, Column3 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");
                Execute(db, "CREATE TABLE ProgramProfile (Id INTEGER NOT NULL, Name TEXT NOT NULL, ProfileType TEXT NOT NULL, IsActive NUMERIC NOT NULL, ProgramId INTEGER NOT NULL, AntiAliasing INTEGER, AntiAliasingType INTEGER, AntiAliasingSamplingLevel INTEGER, AnisotropicFiltering INTEGER, AnisotropicFilteringLevel INTEGER, TextureFiltering INTEGER, TextureFilteringMode INTEGER, AdaptiveTessellation INTEGER, VerticalSync INTEGER, FramePacing INTEGER, IsInitial INTEGER, Column1 TEXT, Column2 TEXT, Column3 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");
                Execute(db, "CREATE TABLE TelvirixGameDetection (TitleID INTEGER NOT NULL, DetectionStatus INTEGER, ActionID INTEGER, ActionArguments INTEGER, ExecutableLocation TEXT, StartupParameters TEXT, GameVersion TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(TitleID));");
                Execute(db, "CREATE TABLE TelvirixConfiguration (ConfigurationName TEXT NOT NULL, Value TEXT NOT NULL, CreatedDate TEXT, ModifiedDate TEXT);");
                Execute(db, "CREATE TABLE PreferencesSettings (Id INTEGER NOT NULL, Name TEXT NOT NULL, Value TEXT, Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");
                Execute(db, "CREATE TABLE HotKeySettings (Id INTEGER NOT NULL, Name TEXT NOT NULL, KeyboardModifier INTEGER, IntValue INTEGER, StrValue TEXT, Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");
                Execute(db, "CREATE TABLE CaptureAndStreamingTable (Id INTEGER NOT NULL, Name TEXT NOT NULL UNIQUE, IsActive NUMERIC NOT NULL, Type TEXT NOT NULL, FPS INTEGER, Width INTEGER, Height INTEGER, Bitrate INTEGER, EnableMouse INTEGER, EnableStreaming INTEGER, StreamURL TEXT, FolderPath TEXT, FileName TEXT, Format INTEGER, EnableScreenCapture INTEGER, DesktopToCapture INTEGER, EnableAudioCapture INTEGER, AudioBitrate INTEGER, AudioDeviceName TEXT, CaptureType Integer, Column2 TEXT, Column3 TEXT, PRIMARY KEY(Id));");
                Execute(db, "CREATE TABLE VideoSettings (Id INTEGER NOT NULL, Name TEXT NOT NULL UNIQUE, Type INTEGER NOT NULL, IsActive NUMERIC NOT NULL, IsIntelOptimized INTEGER, SCC INTEGER, SCCBrightness INTEGER, SCCContrast INTEGER, SCCHue INTEGER, SCCSaturation INTEGER, InputRange INTEGER, TCC INTEGER, TCCRed INTEGER, TCCGreen INTEGER, TCCBlue INTEGER, TCCCyan INTEGER, TCCMagenta INTEGER, TCCYellow INTEGER, Sharpness INTEGER, SharpnessValue INTEGER, STE INTEGER, STEVal INTEGER, NR INTEGER, NRVal INTEGER, CE INTEGER, CEVal INTEGER, FMD INTEGER, Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");
                Execute(db, "CREATE TABLE DisplayColorSetting (Id INTEGER NOT NULL, Name TEXT NOT NULL, MonitorName TEXT, SubType TEXT, Display TEXT NOT NULL, IsBrightnessAllActive INTEGER, IsContrastAllActive INTEGER, ColorBrightness INTEGER, ColorContrast INTEGER, ColorHue INTEGER, ColorSaturation INTEGER, Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");

                // Execute binds 77 to @p0, 1 to @p1 and the encrypted path to @p2. Only this
                // detection row holds the executable path. The Program row below leaves
                // ExecutablePath empty and refers to this row through the text "77" in
                // TELVIRIXGameId.
                Execute(db, "INSERT INTO TelvirixGameDetection (TitleID, DetectionStatus, ExecutableLocation) VALUES (@p0, @p1, @p2);", 77, 1, @"C:\Games\racer.exe".Encrypt());
                // Binds Id 5, Type as the text "Game", ActiveProfileId 9 and an encrypted
                // IconSourcePath, which the migrated program is expected to return in plain form.
                Execute(db, "INSERT INTO Program (Id, Name, Type, IconSourcePath, TELVIRIXGameId, ActiveProfileId, IsIntelOptimized, IsOptimizable, IsDemo, ModifiedDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9);", 5, "Racer", "Game", @"C:\Art\racer.png".Encrypt(), "77", 9, 1, 1, 0, "1/1/2020");
                // Profile 9 belongs to program 5, and its AntiAliasingType is bound to 99. After
                // migration it is read back as AntiAliasingTypes.MultiSample.
                Execute(db, "INSERT INTO ProgramProfile (Id, Name, ProfileType, IsActive, ProgramId, AntiAliasing, AntiAliasingType, AntiAliasingSamplingLevel, AnisotropicFiltering, AnisotropicFilteringLevel, TextureFiltering, TextureFilteringMode, AdaptiveTessellation, VerticalSync, FramePacing, ModifiedDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15);", 9, "Fast", "Custom", 1, 5, 1, 99, 0, 0, 4, 0, 1, 0, 2, 0, "1/1/2020");
                // a row that leaves every column it may empty
                Execute(db, "INSERT INTO ProgramProfile (Id, Name, ProfileType, IsActive, ProgramId) VALUES (@p0, @p1, @p2, @p3, @p4);", 10, "Bare", "Custom", 0, 5);
                // The configuration table has no key column; the migrated value is found again
                // only by its ConfigurationName.
                Execute(db, "INSERT INTO TelvirixConfiguration (ConfigurationName, Value) VALUES (@p0, @p1);", "TelvirixCacheLocation", "/cache");
                Execute(db, "INSERT INTO PreferencesSettings (Id, Name, Value) VALUES (@p0, @p1, @p2);", 1, "EnableHotKeys", "True");
                Execute(db, "INSERT INTO HotKeySettings (Id, Name, KeyboardModifier, IntValue, StrValue) VALUES (@p0, @p1, @p2, @p3, @p4);", 1, "Capture", 3, 67, "67");
                // Only Name is encrypted in this row. GetAllCaptureSettingsAsync must return it as
                // plain "Local", next to the unencrypted FolderPath and FPS.
                Execute(db, "INSERT INTO CaptureAndStreamingTable (Id, Name, IsActive, Type, FPS, Width, Height, Bitrate, EnableMouse, EnableStreaming, StreamURL, FolderPath, FileName, Format, EnableScreenCapture, DesktopToCapture, EnableAudioCapture, AudioBitrate, AudioDeviceName, CaptureType) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19);", 1, "Local".Encrypt(), 1, "Default", 60, 1920, 1080, 8000, 1, 0, "", "/videos", "clip", 0, 1, 0, 1, 128, "Mic", 0);
                // Name and Type are both encrypted and must come back in plain form.
                // SharpnessValue 30, held in an INTEGER column, is read back as the float 30f.
                Execute(db, "INSERT INTO VideoSettings (Id, Name, Type, IsActive, IsIntelOptimized, SharpnessValue) VALUES (@p0, @p1, @p2, @p3, @p4, @p5);", 1, "Mine".Encrypt(), "Custom".Encrypt(), 1, 0, 30);
                // Column1 carries the text "0.5"; the migrated DisplayColorTable row is later
                // checked for the float 0.5 in ColorAccuracy_Value.
                Execute(db, "INSERT INTO DisplayColorSetting (Id, Name, MonitorName, SubType, Display, ColorBrightness, Column1) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6);", 1, "Color", "Monitor", "All", @"\\.\DISPLAY1", 20, "0.5");
            }
            // Drops pooled SQLite connections so no open handle to the legacy file outlives the
            // using block before DataAccess opens it.
            SqliteConnection.ClearAllPools();
            // Marks the app's first start. The checks below depend on the migration having run by
            // the time UIDatabase is first reached.
            ApplicationData.Current.LocalSettings.Values["AppFirstTimeKey"] = "true";

            // Nothing calls a migration method directly in this test; getting the shared
            // UIDatabase is what starts the work.
            var database = DataAccessManager.Instance.UIDatabase;

            Assert.Equal("True", (await database.GetPreferencesSettingAsync("EnableHotKeys")).Value);
            // LiteDBMigration set to "True" is the marker the migration leaves among the
            // preferences; it was never in the legacy rows.
            Assert.Equal("True", (await database.GetPreferencesSettingAsync("LiteDBMigration")).Value);
            // IntValue 67 from the legacy HotKeySettings row comes through unchanged.
            Assert.Equal(67, (await database.GetHotKeySettingAsync(null, "Capture")).IntValue);
            var capture = (await database.GetAllCaptureSettingsAsync()).Single();
            Assert.Equal(("Local", "/videos", 60), (capture.Name, capture.FolderPath, capture.FPS));
            var video = (await database.GetAllVideoSettingsAsync()).Single();
            Assert.Equal(("Mine", "Custom", 30f), (video.Name, video.Type, video.SharpnessValue));

            // The program, profile, configuration and column queries below are called on the
            // concrete DataAccess that UIDatabase holds.
            var store = (DataAccess)database;
            // Single also shows that exactly one game program was made from the single legacy
            // Program row whose Type text is "Game".
            var game = (await store.GetAllProgramsDataAsync(ProgramType.Game)).Single();
            // the path comes from the game's detection row, matched by its title id
            Assert.Equal((5, @"C:\Games\racer.exe", @"C:\Art\racer.png"), (game.Id, game.ExecutablePath, game.IconSourcePath));
            // The argument selects the profile by its Id: 9 gives "Fast", with the text "Custom"
            // mapped to SettingsProfileType.Custom and ProgramId 5 kept.
            var profile = await store.GetProfileDataForProgramAsync(9);
            Assert.Equal(("Fast", SettingsProfileType.Custom, 5), (profile.ProfileName, profile.ProfileType, profile.ProgramId));
            // a stored number the enum lacks falls back to the named member
            Assert.Equal(ML.CommonLibrary.Model.Settings.AntiAliasingTypes.MultiSample, profile.AntiAliasingType);
            // Profile 10 has only its required columns set, so every nullable setting must migrate
            // without failing.
            Assert.Equal("Bare", (await store.GetProfileDataForProgramAsync(10)).ProfileName);
            Assert.Equal("/cache", await store.GetTELVIRIXConfigurationNameAsync("TelvirixCacheLocation"));
            // True for TELVIRIXGameId, a column the Program table was created with above, and
            // false for Version, a column it never had.
            Assert.True(await store.DoesColumnExistAsync("Program", "TELVIRIXGameId"));
            Assert.False(await store.DoesColumnExistAsync("Program", "Version"));
            using (var lite = OpenStore())
            {
                // Read straight from the LiteDB file, where the text "0.5" from Column1 has become
                // a float.
                Assert.Equal(0.5f, lite.GetCollection<DisplayColorTable>("DisplayColorTable").FindAll().Single().ColorAccuracy_Value);
                // The detection row also appears in its own TELVIRIXGameTable collection and keeps
                // title id 77.
                Assert.Equal(77, lite.GetCollection<TELVIRIXGameTable>("TELVIRIXGameTable").FindAll().Single().TitleId);
            }
            // A DBKeyMigration value of "true" in local settings shows the key migration also ran
            // as part of the first start.
            Assert.True(ApplicationData.Current.LocalSettings.Values.TryGetValue("DBKeyMigration", out var keyMigration));
            Assert.Equal("true", keyMigration);
        }

        [Fact]
        public async Task MigrationRunsOnceSoLaterChangesStay()
        {
            // This legacy file holds a single preference, AppTheme = Light.
            using (var db = new SqliteConnection("Filename=" + Path.Combine(LocalFolder, "MIVOVEXApp.db")))
            {
                db.Open();
                Execute(db, "CREATE TABLE PreferencesSettings (Id INTEGER NOT NULL, Name TEXT NOT NULL, Value TEXT, Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));");
                Execute(db, "INSERT INTO PreferencesSettings (Id, Name, Value) VALUES (@p0, @p1, @p2);", 1, "AppTheme", "Light");
            }
            SqliteConnection.ClearAllPools();
            // A new DataAccess is used instead of the shared UIDatabase, so
            // CheckForDatabaseIntegrity is the call that brings the legacy row across.
            var database = new DataAccess();

            await database.CheckForDatabaseIntegrity();
            Assert.Equal("Light", (await database.GetPreferencesSettingAsync("AppTheme")).Value);
            // Changes the migrated value so a second migration would be noticed.
            await database.SavePreferencesAsync(new PreferencesTable { Name = "AppTheme", Value = "Dark" });
            // The second check must not migrate again; if it did, the legacy "Light" would
            // overwrite the saved "Dark".
            await database.CheckForDatabaseIntegrity();

            Assert.Equal("Dark", (await database.GetPreferencesSettingAsync("AppTheme")).Value);
        }

        [Fact]
        public async Task StoreWrittenWithoutTheKeyIsRebuiltUnderIt()
        {
            var database = new DataAccess();
            // GetConnectionStringAsync returns the LiteDB connection settings the store itself
            // uses, password included.
            var connection = await database.GetConnectionStringAsync();
            string password = connection.Password;
            // With Password cleared, the LiteDatabase below writes an unencrypted store at the
            // store's own file.
            connection.Password = null;
            using (var plain = new LiteDatabase(connection))
            {
                plain.GetCollection<PreferencesTable>("PreferencesTable").Insert(new PreferencesTable { Name = "AppTheme", Value = "Dark" });
            }

            // Called twice: the second call finds the store already under the key and must leave
            // its data as it is.
            await database.DoKeyMigrationAsync();
            await database.DoKeyMigrationAsync();

            Assert.Equal("Dark", (await database.GetPreferencesSettingAsync("AppTheme")).Value);
            // Opening with the password-less connection now throws LiteException, so the file is
            // encrypted. ToList makes the collection names actually be read.
            Assert.Throws<LiteException>(() => new LiteDatabase(connection).GetCollectionNames().ToList());
        }

        private static void Execute(SqliteConnection db, string sql, params object[] values)
        {
            using (var command = new SqliteCommand(sql, db))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                // The command is disposed after it runs, but the connection stays open for the
                // next Execute call.
                command.ExecuteNonQuery();
            }
        }
    }
}
