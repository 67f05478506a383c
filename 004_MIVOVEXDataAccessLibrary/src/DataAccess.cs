/*
 * Sets up the app's local storage: a legacy SQLite file whose tables are created when missing, and
 * a password-protected LiteDB store in the app's local folder. CheckForDatabaseIntegrity stores
 * the SQLite path in the shared field _strDBName, runs InitializeDB on that file when it exists,
 * and then runs InitializeDatabaseAsync. DoesColumnExistAsync reads the same field, so it only
 * reaches the right file after CheckForDatabaseIntegrity has run. GetConnectionStringAsync builds
 * the LiteDB settings, and DoKeyMigrationAsync uses them to rewrite an unkeyed store under the
 * key. Each Initialize method runs one CREATE TABLE IF NOT EXISTS on a connection its caller has
 * already opened.
 */
using LiteDB;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Constants;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Util;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;


namespace MIVOVEX.DataAccessLibrary
{
    public partial class DataAccess : ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess
    {

        /// <summary>
        /// Builds new LiteDB settings on each call: the password comes from DBConstants.DBPwd, the
        /// file is IGCCApp.db in the app's local folder, and the connection type is Shared. Nothing
        /// here awaits, so the task is already complete when it is returned. Because each call
        /// returns a fresh object, DoKeyMigrationAsync can change its Password without affecting
        /// other callers.
        /// </summary>
        public async Task<ConnectionString> GetConnectionStringAsync()
        {
           ConnectionString _objConnectionString = new ConnectionString();
            string _strApplicationLocalDataLocation, _strDatabaseLocation;
            // Any exception is logged and swallowed, and the object is still returned. If reading
            // the local folder fails, the password is set but Filename is left unset, so callers
            // get partly filled settings instead of an error.
            try
            {
                _objConnectionString.Password = DBConstants.DBPwd;
                _strApplicationLocalDataLocation = ApplicationData.Current.LocalFolder.Path;

                _strDatabaseLocation = System.IO.Path.Combine(_strApplicationLocalDataLocation, "IGCCApp.db");
                _objConnectionString.Filename = _strDatabaseLocation;
                // Shared connection mode makes LiteDB open and close the file around each
                // operation instead of holding it exclusively.
                _objConnectionString.Connection = ConnectionType.Shared;


            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SqliteConnection>("GetConnectionString. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
            }

            return await Task.FromResult(_objConnectionString);

        }

        /// <summary>
        /// Prefix for the Microsoft.Data.Sqlite connection string; it is joined to _strDBName, a
        /// full path, to give a string such as "Filename=C:\...\file.db".
        /// </summary>
        public const string _strDBFName = "Filename=";
        /// <summary>
        /// Full path of the legacy SQLite file. Only CheckForDatabaseIntegrity sets it, and
        /// DoesColumnExistAsync uses it when building its connection.
        /// </summary>
        private string _strDBName;


        /// <summary>
        /// Awaits ProcessLiteDBMigrationAsync and turns any failure into a plain Exception whose
        /// message is the original message followed by the inner exception's text. Callers
        /// therefore have to catch Exception instead of a specific type.
        /// </summary>
        public async Task InitializeDatabaseAsync()
        {
            try
            {
               await ProcessLiteDBMigrationAsync();
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message + ex.InnerException);
            }

        }

        /// <summary>
        /// Points the legacy SQLite name at MIVOVEXApp.db in the local folder; when that file exists
        /// its tables are checked and any missing one is created, so that the migration into the
        /// LiteDB store can read every table. Then runs the migration.
        /// </summary>
        public async Task CheckForDatabaseIntegrity()
        {
            // The path is rebuilt on every call, so the shared field always follows the current
            // local folder and DBConstants.SQLLiteDBName.
            _strDBName = System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Path, DBConstants.SQLLiteDBName);
            // When the file is absent, no SQLite connection is opened, because opening one would
            // create an empty file. The run goes straight to InitializeDatabaseAsync.
            if (System.IO.File.Exists(_strDBName))
            {
                await InitializeDB(_strDBFName, _strDBName);
            }

            await InitializeDatabaseAsync();
        }

        /// <summary>
        /// Puts a store that was written without the database key under it: a store that opens
        /// with the key is left as it is; any other is read without one, set aside with its log
        /// as -backup, and written anew under the key. (LiteDB 5.0.21's Rebuild, which would do
        /// this, fails its checkpoint under Mono.)
        /// </summary>
        public async Task DoKeyMigrationAsync()
        {
            // A fresh settings object, so setting Password to null below only affects this
            // method's copy.
            ConnectionString connectionString = await GetConnectionStringAsync();
            // With no store file, there is nothing to rekey; a store created later through these
            // settings is created under the key.
            if (!System.IO.File.Exists(connectionString.Filename))
            {
                return;
            }

            try
            {
                // Reading the collection names makes LiteDB actually read the file, and ToList
                // forces the enumeration to run. If that succeeds with the password, the store is
                // already keyed and the method returns. The catch takes only a LiteException, so
                // I/O errors and other failures still reach the caller.
                using (LiteDatabase database = new LiteDatabase(connectionString))
                {
                    database.GetCollectionNames().ToList();
                    return;
                }
            }
            catch (LiteException)
            {
                // Not under the key yet.
            }

            // The key is kept aside so it can be put back after the store has been read without
            // one.
            string password = connectionString.Password;
            connectionString.Password = null;
            // Every document of every collection is held in memory between reading the old store
            // and writing the new one, so memory use grows with the size of the store.
            var collections = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<BsonDocument>>();
            using (LiteDatabase database = new LiteDatabase(connectionString))
            {
                // If this open also fails, because the file is keyed with some other password or
                // damaged, the LiteException goes to the caller and no files have been moved yet.
                foreach (string name in database.GetCollectionNames().ToList())
                {
                    collections[name] = database.GetCollection(name).FindAll().ToList();
                }
            }

            // For IGCCApp.db, ChangeExtension(..., null) gives the path without ".db". The first
            // pass moves IGCCApp-log.db to IGCCApp-backup-log.db, and the second moves IGCCApp.db
            // to IGCCApp-backup.db. Moving the log too keeps LiteDB from replaying a stale log
            // into the new file.
            foreach (string suffix in new[] { "-log", string.Empty })
            {
                string file = System.IO.Path.ChangeExtension(connectionString.Filename, null) + suffix + ".db";
                string backup = System.IO.Path.ChangeExtension(connectionString.Filename, null) + "-backup" + suffix + ".db";
                if (System.IO.File.Exists(file))
                {
                    // Deleting a backup path that does not exist does not throw. An earlier backup
                    // is replaced, because File.Move fails when its target already exists.
                    System.IO.File.Delete(backup);
                    System.IO.File.Move(file, backup);
                }
            }

            // With the password restored, the next open finds no file at the original path and
            // creates a new store under the key.
            connectionString.Password = password;
            using (LiteDatabase database = new LiteDatabase(connectionString))
            {
                // Collections are written back under their original names. If an insert fails
                // here, the unkeyed data still exists in the -backup files.
                foreach (var collection in collections)
                {
                    database.GetCollection(collection.Key).InsertBulk(collection.Value);
                }
            }
        }

        /// <summary>
        /// Reports whether the SQLite table has a column with the given name. It returns true on
        /// the first match, and false when the table is unknown or has no such column. It uses the
        /// path set by CheckForDatabaseIntegrity.
        /// </summary>
        public async Task<bool> DoesColumnExistAsync(string table, string column)
        {
            // A null table is logged and then rejected, while an empty name returns false without
            // touching the database.
            if (table == null)
            {
                LoggingServices.Instance.WriteLine<Task>("isColumnExists. Null", LogLevel.PROD, null);
                throw new ArgumentNullException("table");
            }

            // Zero length table name is not valid
            if (table.Length == 0)
            {
                return false;
            }

            using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
            {


                var SelectProgramCommand = new SqliteCommand();
                SelectProgramCommand.Connection = db;

                SelectProgramCommand.CommandText = "SELECT * FROM pragma_table_info(@table)";

                using (var SelectProgramCommand_With = SelectProgramCommand)
                {
                    SelectProgramCommand_With.Parameters.AddWithValue("@table", table);

                    try
                    {
                        await db.OpenAsync();
                        using (SqliteDataReader reader = await SelectProgramCommand_With.ExecuteReaderAsync())
                        {
                            while (reader.Read())
                            {
                                var columnName = reader.GetString(1);

                                if (columnName == column)
                                {
                                    // Returning from inside the using blocks still disposes the
                                    // reader, the command and the connection.
                                    return true;
                                }
                            }

                            reader.Close();
                        }
                    }
                    catch (Exception ex)
                    {

                        LoggingServices.Instance.WriteLine<SqliteConnection>("isColumnExists. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                        // The rethrown exception carries the original message and the original's
                        // inner exception, but not the original exception itself or its type.
                        throw new Exception(ex.Message, ex.InnerException);

                    }
                    finally
                    {
                        db?.Close();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the SQLite file named by the two parts, creates the TableVersions table first, and
        /// then passes the same open connection to SetupTablesAsync. Any failure is rethrown as a
        /// plain Exception with the message and inner exception text joined together.
        /// </summary>
        private async Task InitializeDB(string strDBFName, string strDBName)
        {
            using (SqliteConnection db = new SqliteConnection(strDBFName + strDBName))
            {
                try
                {
                    await db.OpenAsync();
                    // all the required initial tables
                    await InitializeTableVersions(db);
                    await SetupTablesAsync(db);
                }
                catch (Exception ex)
                {

                    throw new Exception(ex.Message + ex.InnerException);

                }
                finally
                {
                    // Close and the enclosing using both release the connection; closing a
                    // connection twice is harmless.
                    db?.Close();
                }
            }
        }

        /// <summary>
        /// All the tables with version.
        /// </summary>
        /// <param name="db"></param>
        private async Task InitializeTableVersions(SqliteConnection db)
        {
            // CREATE TABLE IF NOT EXISTS does nothing when a table of that name is already there,
            // even if its columns differ. Running this, or any of the methods below, again never
            // changes an existing table.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS TableVersions(Name TEXT NOT NULL, Value TEXT NOT NULL,Column1 TEXT,CreatedDate TEXT,ModifiedDate TEXT ); ";

            using (SqliteCommand createDefaultD3DSettingTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    // ExecuteReaderAsync also runs DDL statements. The reader returns no rows and
                    // is closed straight away so the connection can take the next command.
                    SqliteDataReader reader = await createDefaultD3DSettingTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeTableVersions. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    // Every Initialize method follows this pattern: it logs the error and throws a
                    // new SqliteException that starts with a label and keeps the SQLite error
                    // code. The original exception is not attached as the inner exception.
                    throw new SqliteException("InitializeTableVersions " + ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeProgram(SqliteConnection db)
        {
            // Name is UNIQUE, so a second program with the same name fails to insert. Id is
            // declared INTEGER with PRIMARY KEY(Id), which makes it an alias of SQLite's rowid, so
            // a row inserted without an Id gets the next free value.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS Program ( Id INTEGER NOT NULL, Name TEXT NOT NULL UNIQUE," +
                 "Type INTEGER NOT NULL, ExecutablePath TEXT, IconSourcePath TEXT, TELVIRIXGameId TEXT,"
                 + " ActiveProfileId INTEGER, IsIntelOptimized INTEGER, IsOptimizable INTEGER, IsDemo INTEGER, Column1 TEXT," +
                 "Column2 TEXT, Column3 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createProgramsTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createProgramsTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeProgram. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeProgram" + ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeProgramProfile(SqliteConnection db)
        {
            // ProgramId is required, but no foreign key is declared, so SQLite does not check that
            // the program exists.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS ProgramProfile( Id INTEGER NOT NULL , Name TEXT NOT NULL," +
                 "ProfileType TEXT NOT NULL, IsActive NUMERIC NOT NULL, ProgramId INTEGER NOT NULL," +
                 " AntiAliasing INTEGER,AntiAliasingType INTEGER,AntiAliasingSamplingLevel INTEGER,AnisotropicFiltering INTEGER," +
                 "AnisotropicFilteringLevel INTEGER,TextureFiltering INTEGER,TextureFilteringMode INTEGER,AdaptiveTessellation INTEGER," +
                 "VerticalSync INTEGER,FramePacing INTEGER,IsInitial INTEGER, Column1 TEXT,Column2 TEXT, Column3 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeProgramProfile. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeProgramProfile" + ex.Message, ex.SqliteErrorCode);

                }
            }
        }

        private async Task InitializeD3DDefaultSetting(SqliteConnection db)
        {
            // The columns match ProgramProfile's graphics settings, without IsActive, ProgramId or
            // IsInitial.
            string strCreateD3DDefaultSettingTable = "CREATE TABLE IF NOT EXISTS DefaultD3DSetting ( Id INTEGER NOT NULL , Name TEXT NOT NULL," +
                 "ProfileType TEXT NOT NULL," +
                 " AntiAliasing INTEGER,AntiAliasingType INTEGER,AntiAliasingSamplingLevel INTEGER,AnisotropicFiltering INTEGER," +
                 "AnisotropicFilteringLevel INTEGER,TextureFiltering INTEGER,TextureFilteringMode INTEGER,AdaptiveTessellation INTEGER," +
                 "VerticalSync INTEGER,FramePacing INTEGER,Column1 TEXT,Column2 TEXT, Column3 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createDefaultD3DSettingTable = new SqliteCommand(strCreateD3DDefaultSettingTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createDefaultD3DSettingTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeD3DDefaultSetting. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    // The thrown message starts with "DefaultD3DSetting", not with the method
                    // name, so search logs for that label.
                    throw new SqliteException("DefaultD3DSetting" + ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeCustomSettings(SqliteConnection db)
        {
            string strCreateTable = "CREATE TABLE IF NOT EXISTS CustomSettings (Id INTEGER NOT NULL PRIMARY KEY, Name TEXT NOT NULL , Type TEXT NOT NULL," +
                 " Value TEXT, ProfileId INTEGER NOT NULL, Column1 TEXT,Column2 TEXT, Column3 TEXT, CreatedDate TEXT, ModifiedDate TEXT, FOREIGN KEY(ProfileId) REFERENCES ProgramProfile(Id) );";

            using (SqliteCommand createSettingsTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createSettingsTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeCustomSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeCustomSettings " + ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeCaptureSettings(SqliteConnection db)
        {
            // Unlike the other tables here, this one has no Column1, CreatedDate or ModifiedDate
            // columns, and CaptureType takes the place of Column1. Name is UNIQUE, so each capture
            // or streaming entry needs its own name.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS CaptureAndStreamingTable( Id INTEGER NOT NULL, Name TEXT NOT NULL UNIQUE," +
                "IsActive NUMERIC NOT NULL, Type TEXT NOT NULL, FPS INTEGER,"
                 + "Width INTEGER,Height INTEGER,Bitrate INTEGER,"
                 + "EnableMouse INTEGER,EnableStreaming INTEGER,StreamURL TEXT,"
                 + "FolderPath TEXT,FileName TEXT,Format INTEGER,EnableScreenCapture INTEGER,"
                 + "DesktopToCapture INTEGER,EnableAudioCapture INTEGER,AudioBitrate INTEGER,"
                 + "AudioDeviceName TEXT,CaptureType Integer,Column2 TEXT,Column3 TEXT,PRIMARY KEY(Id));";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeCaptureSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeCaptureSettings " + ex.Message, ex.SqliteErrorCode);
                }
            }
        }
        private async Task InitializeVideoSettings(SqliteConnection db)
        {
            // Name is UNIQUE and Type and IsActive are required. The other settings columns accept
            // NULL.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS VideoSettings( Id INTEGER NOT NULL, Name TEXT NOT NULL UNIQUE,Type INTEGER NOT NULL," +
                " IsActive NUMERIC NOT NULL, IsIntelOptimized INTEGER, SCC INTEGER,"
                 + "SCCBrightness INTEGER,SCCContrast INTEGER,SCCHue INTEGER,SCCSaturation INTEGER,"
                 +"InputRange INTEGER,TCC INTEGER,TCCRed INTEGER,"
                 +"TCCGreen INTEGER,TCCBlue INTEGER,TCCCyan INTEGER,"
                 + "TCCMagenta INTEGER,TCCYellow INTEGER,Sharpness INTEGER,"
                 +"SharpnessValue INTEGER,STE INTEGER,STEVal INTEGER,"
                 + "NR INTEGER,NRVal INTEGER,CE INTEGER,CEVal INTEGER,FMD INTEGER, Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeVideoSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeVideoSettings " + ex.Message, ex.SqliteErrorCode);

                }
            }
        }

        private async Task InitializeDisplaySettings(SqliteConnection db)
        {
            // Display is required and Name is not unique, so several rows may have the same name.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS DisplayColorSetting( Id INTEGER NOT NULL, Name TEXT NOT NULL,MonitorName TEXT, SubType TEXT, Display TEXT NOT NULL," +
                 "IsBrightnessAllActive INTEGER,IsContrastAllActive INTEGER,ColorBrightness INTEGER,ColorContrast INTEGER," +
                 "ColorHue INTEGER,ColorSaturation INTEGER,Column1 TEXT,Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeDisplaySettings. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeDisplaySettings " + ex.Message, ex.SqliteErrorCode);

                }
            }
        }

        private async Task InitializeHotKeySettings(SqliteConnection db)
        {
            // A hot key row holds its data in IntValue or StrValue, together with
            // KeyboardModifier. None of these columns is required.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS HotKeySettings( Id INTEGER NOT NULL, Name TEXT NOT NULL,KeyboardModifier INTEGER, IntValue INTEGER,StrValue TEXT,Column1 TEXT, Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeHotKeySettings. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeHotKeySettings " + ex.Message, ex.SqliteErrorCode);

                }
            }
        }

        private async Task InitializePreferencesSettings(SqliteConnection db)
        {
            // Name is not unique here, so looking up a preference by name can return more than one
            // row.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS PreferencesSettings( Id INTEGER NOT NULL, Name TEXT NOT NULL,Value TEXT,Column1 TEXT,Column2 TEXT, CreatedDate TEXT, ModifiedDate TEXT, PRIMARY KEY(Id));";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializePreferencesSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializePreferencesSettings " + ex.Message, ex.SqliteErrorCode);

                }
            }
        }


        private async Task InitializeUpdateInfo(SqliteConnection db)
        {
            // Every column except Id accepts NULL.
            string strCreateTable = "CREATE TABLE IF NOT EXISTS UpdateSetting (Id INTEGER NOT NULL, Type TEXT ,Name TEXT, ReleaseDate TEXT, CurrentVersion TEXT, NewVersion TEXT, " +
                "ShortDescription TEXT, FullDescription TEXT,DownloadURL TEXT, IsCurrent INTEGER,UpdateInfoDetail INTEGER,ShowNotification INTEGER, Column1 TEXT,Column2 TEXT, Column3 TEXT, CreatedDate TEXT,ModifiedDate TEXT," +
                 "PRIMARY KEY(Id)); ";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeUpdateInfo. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    // The thrown message starts with "InitializeTelvirixConfiguration", not this
                    // method's name, so search logs for that label.
                    throw new SqliteException("InitializeTelvirixConfiguration " + ex.Message, ex.SqliteErrorCode);

                }
            }

        }

        private async Task InitializeTELVIRIXGameStatus(SqliteConnection db)
        {
            // TitleID is the primary key, so each title has at most one status row, and inserting
            // the same TitleID again fails.
            string strCreateTable =
                 "CREATE TABLE IF NOT EXISTS TelvirixGameStatus(" +
                 "TitleID INTEGER NOT NULL, GameOptimizationStatus INTEGER NOT NULL, ProfileUsed INTEGER, Version INTEGER, BIGS INTEGER, CreatedDate TEXT,ModifiedDate TEXT," +
                  "PRIMARY KEY(TitleID) ); ";


            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeTELVIRIXGameStatus. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeTELVIRIXGameStatus " + ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeTelvirixGameRestoreFile(SqliteConnection db)
        {
            // No primary key is declared, so the same TitleID and file can be stored more than
            // once. LocationPath has INTEGER affinity, so a path string is still stored as text
            // unless it looks like a number.
            string strCreateTable =
                 "CREATE TABLE IF NOT EXISTS TelvirixGameRestoreFile(" +
                 "TitleID INTEGER NOT NULL, OriginalFileName TEXT NOT NULL,LocationPath INTEGER NOT NULL,CreatedDate TEXT,ModifiedDate TEXT); ";


            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {
                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeTelvirixGameRestoreFile. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeTelvirixGameRestoreFile " + ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeTelvirixGameInfo(SqliteConnection db)
        {
            // TitleID is the primary key, and TitleName, TELVIRIXStatus and GameJSON are all
            // required.
            string strCreateTable =
                  "CREATE TABLE IF NOT EXISTS TelvirixGameInfo(" +
                  "TitleID INTEGER NOT NULL, TitleName TEXT NOT NULL,TELVIRIXStatus INTEGER NOT NULL,GameJSON TEXT NOT NULL,CreatedDate TEXT,ModifiedDate TEXT,PRIMARY KEY(TitleID) ); ";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeTelvirixGameInfo. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    // This rethrow adds no label, so the message is only SQLite's own text.
                    throw new SqliteException(ex.Message, ex.SqliteErrorCode);
                }
            }
        }

        private async Task InitializeTelvirixGameDetection(SqliteConnection db)
        {
            // TitleID is the primary key, so each title has at most one detection row. Every other
            // column accepts NULL.
            string strCreateTable =
                 "CREATE TABLE IF NOT EXISTS TelvirixGameDetection( " +
                 "TitleID INTEGER NOT NULL, DetectionStatus INTEGER,ActionID INTEGER, ActionArguments INTEGER, ExecutableLocation TEXT,"
                 + "StartupParameters   TEXT, GameVersion TEXT, CreatedDate TEXT,ModifiedDate TEXT,PRIMARY KEY(TitleID) ); ";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeTelvirixGameDetection. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("TelvirixGameDetection " + ex.Message, ex.SqliteErrorCode);
                }
            }


        }

        private async Task InitializeTelvirixGameAvailableProfile(SqliteConnection db)
        {
            // No primary key is declared, so a title can list many profiles, and exact duplicate
            // rows are not rejected.
            string strCreateTable =
                 "CREATE TABLE IF NOT EXISTS TelvirixGameAvailableProfile(TitleID INTEGER NOT NULL, ProfileID   INTEGER NOT NULL, LocationPath TEXT NOT NULL,CreatedDate TEXT,ModifiedDate TEXT); ";

            using (SqliteCommand createTable = new SqliteCommand(strCreateTable, db))
            {
                try
                {
                    SqliteDataReader reader = await createTable.ExecuteReaderAsync();
                    reader.Close();
                }
                catch (SqliteException ex)
                {

                    LoggingServices.Instance.WriteLine<SqliteConnection>("InitializeTelvirixGameAvailableProfile. Exception:" + ex.Message + ex.InnerException, LogLevel.PROD, null);
                    throw new SqliteException("InitializeTelvirixGameAvailableProfile " + ex.Message, ex.SqliteErrorCode);
                }
            }
        }
    }

}
