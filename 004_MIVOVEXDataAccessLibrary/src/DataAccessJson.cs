/*
 * Sets up and maintains the program's tables across two stores: the schema and version steps run
 * on a SqliteConnection the caller passes in, while every delete and the configuration upsert open
 * their own LiteDB database from GetConnectionStringAsync for one call. SetupTablesAsync walks
 * DBConstants.TableList; for each name TableVersionStates asks CheckDBForTable whether the table
 * exists in sqlite_master and what version the TableVersions table holds for it, compares that
 * with CurrentDBTableVersions, and hands the result to ProcessIndividualTables, which records a
 * version and creates the table only when it was missing. Because of that second lookup, the
 * TableVersions table has to exist before setup queries any existing table.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LiteDB;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Constants;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Game;

namespace MIVOVEX.DataAccessLibrary
{
    public partial class DataAccess : ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess
    {
        #region Tables DB Version Scheme

        /// <summary>
        /// Creates the TelvirixConfiguration table. IF NOT EXISTS makes a repeated run leave an existing
        /// table and its rows untouched.
        /// </summary>
        private async Task InitializeTelvirixConfiguration(SqliteConnection db)
        {
            string sqlCmd =
                "CREATE TABLE IF NOT EXISTS TelvirixConfiguration(ConfigurationName TEXT NOT NULL, Value TEXT NOT NULL," +
                "CreatedDate TEXT,ModifiedDate TEXT ); ";
            using (SqliteCommand sqliteCommand = new SqliteCommand(sqlCmd, db))
            {
                try
                {
                    //Now Execute SqliteCommand 
                    using (var msg = await sqliteCommand.ExecuteReaderAsync())
                    {
                        // The DDL runs through a reader, so the reader is closed and disposed at
                        // once; it returns no rows.
                        msg?.Close();
                    }
                }
                catch (SqliteException exception)
                {
                    // The failure is logged, then raised again as a new SqliteException with the
                    // method name in front of the message and the same SQLite error code.
                    LoggingServices.Instance.WriteLine<SqliteConnection>(
                        "InitializeTelvirixConfiguration. Exception:" + exception.Message + exception.InnerException,
                        LogLevel.Error);
                    throw new SqliteException(
                        "InitializeTelvirixConfiguration " + exception.Message,
                        exception.SqliteErrorCode);
                }
            }
        }

        /// <summary>
        /// Creates the TelvirixVersion table with the same column layout as TelvirixConfiguration. It is safe
        /// to run again on an existing database.
        /// </summary>
        private async Task InitializeTelvirixVersions(SqliteConnection db)
        {
            string sqlCmd =
                "CREATE TABLE IF NOT EXISTS TelvirixVersion(ConfigurationName TEXT NOT NULL, Value TEXT NOT NULL," +
                "CreatedDate TEXT,ModifiedDate TEXT ); ";
            using (SqliteCommand sqliteCommand = new SqliteCommand(sqlCmd, db))
            {
                try
                {
                    //Now Execute SqliteCommand 
                    using (var msg = await sqliteCommand.ExecuteReaderAsync())
                    {
                        msg?.Close();
                    }
                }
                catch (SqliteException exception)
                {
                    LoggingServices.Instance.WriteLine<SqliteConnection>(
                        "InitializeTelvirixVersions. Exception:" + exception.Message + exception.InnerException,
                        LogLevel.Error);
                    throw new SqliteException(
                        "InitializeTelvirixVersions " + exception.Message,
                        exception.SqliteErrorCode);
                }
            }
        }

        /// <summary>
        /// Creates the ProgramGameAssetInfo table if it is missing; a repeated run leaves an
        /// existing table and its rows as they are. Like the other Initialize methods, it logs a
        /// SqliteException and raises it again with the method name added to the message.
        /// </summary>
        private async Task InitializeProgramAssetInfo(SqliteConnection db)
        {
            string sqlCmd =
                "CREATE TABLE IF NOT EXISTS ProgramGameAssetInfo " +
                "(TitleID INTEGER NOT NULL, AssetId INTEGER NOT NULL,Version INTEGER, Column1 TEXT,Column2 TEXT, AssetPath TEXT, " +
                "CreatedDate TEXT,ModifiedDate TEXT ); ";
            using (SqliteCommand sqliteCommand = new SqliteCommand(sqlCmd, db))
            {
                try
                {
                    //Now Execute SqliteCommand 
                    using (var msg = await sqliteCommand.ExecuteReaderAsync())
                    {
                        msg?.Close();
                    }
                }
                catch (SqliteException exception)
                {
                    LoggingServices.Instance.WriteLine<SqliteConnection>(
                        "InitializeProgramAssetInfo. Exception:" + exception.Message + exception.InnerException,
                        LogLevel.Error);
                    throw new SqliteException(
                        "InitializeProgramAssetInfo " + exception.Message,
                        exception.SqliteErrorCode);
                }
            }
        }

        /// <summary>
        /// Deletes all LiteDB asset records for one title. A titleId of zero or less returns false
        /// without opening the database. If no records match, the list is empty and the result is
        /// still true.
        /// </summary>
        public async Task<bool> DeleteProgramGameAssetInfoAsync(int titleId)
        {
            bool retStatus = false;
            if (titleId <= 0)
                return retStatus;
            try
            {
                // Each call opens and disposes its own LiteDatabase from the connection string, so
                // no handle is held between calls.
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<ProgramGraphicsAssetsTable>(nameof(ProgramGraphicsAssetsTable));
                // ToList loads every match before deleting, so the deletes do not run while the
                // query is still being enumerated.
                var foundRecordGroup = col1.Find(x => (x.TitleId == titleId)).ToList();
                if (foundRecordGroup != null)
                {
                    foreach (var record in foundRecordGroup)
                    {
                        // The bool from Delete is not checked, so a record that fails to delete
                        // does not change the returned status.
                        bool delRec = col1.Delete(record.Id);
                    }
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<ProgramGraphicsAssetsTable>(
                        "DeleteProgramGameAssetInfoAsync. Record not found", LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                // Any failure, LiteDB or otherwise, reaches the caller as a plain Exception whose
                // message holds the original message and inner exception text.
                throw new Exception(
                    "DeleteProgramGameAssetInfoAsync. " + e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Deletes one program and then every ProgramProfileTable record whose ProgramId points to
        /// it. If the program id is not found, false is returned and no profile is touched.
        /// </summary>
        public async Task<bool> DeleteProgramAsync(int programId)
        {
            bool retStatus = false;
            if (programId <= 0)
                return false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<ProgramTable>(nameof(ProgramTable));
                var col2 = db.GetCollection<ProgramProfileTable>(nameof(ProgramProfileTable));
                var foundRecord = col1.FindOne(x => (x.Id == programId));
                // The Id > 0 check also treats a record with an unset or zero id as not found.
                if ((foundRecord != null) && (foundRecord.Id > 0))
                {
                    bool delRec = col1.Delete(foundRecord.Id);
                    // Profiles are looked up by the requested programId after the program row is
                    // gone. The two deletes are separate calls.
                    var foundRecordGroup = col2.Find(x => (x.ProgramId == programId)).ToList();
                    foreach (var record in foundRecordGroup)
                    {
                        bool delRecGroup = col2.Delete(record.Id);
                    }
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<ProgramTable>("DeleteProgram. Record not found",
                        LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Deletes a single ProgramProfileTable record by id. It returns false for ids of zero or
        /// less and for ids that are not found.
        /// </summary>
        public async Task<bool> DeleteProgramProfileAsync(int profileId)
        {
            bool retStatus = false;
            if (profileId <= 0)
                return false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<ProgramProfileTable>(nameof(ProgramProfileTable));
                var foundRecord = col1.FindOne(x => (x.Id == profileId));
                if ((foundRecord != null) && (foundRecord.Id > 0))
                {
                    bool delRec = col1.Delete(foundRecord.Id);
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<ProgramProfileTable>(
                        "DeleteProgramProfile. Record not found", LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                // The exception is rethrown as a plain Exception carrying the message and inner
                // exception text, so the LiteDB exception type is not kept.
                throw new Exception(e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Deletes one CaptureSettingsTable record by id, following the same rules as
        /// DeleteProgramProfileAsync.
        /// </summary>
        public async Task<bool> DeleteCaptureProfileAsync(int profileId)
        {
            bool retStatus = false;
            if (profileId <= 0)
                return false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<CaptureSettingsTable>(nameof(CaptureSettingsTable));
                var foundRecord = col1.FindOne(x => (x.Id == profileId));
                if ((foundRecord != null) && (foundRecord.Id > 0))
                {
                    bool delRec = col1.Delete(foundRecord.Id);
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<CaptureSettingsTable>(
                        "DeleteCaptureProfile. Record not found", LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Deletes every CaptureSettingsTable record whose Type is exactly "Custom" and leaves
        /// every other type in place. It takes no id, so there is no early false; it is true
        /// whenever the query and the deletes do not throw.
        /// </summary>
        public async Task<bool> DeleteCaptureCustomProfilesAsync()
        {
            bool retStatus = false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<CaptureSettingsTable>(nameof(CaptureSettingsTable));
                // The match is on the whole string "Custom"; a record with any other Type value is
                // kept.
                var foundRecordGroup = col1.Find(x => (x.Type == "Custom")).ToList();
                if (foundRecordGroup != null)
                {
                    foreach (var record in foundRecordGroup)
                    {
                        bool delRec = col1.Delete(record.Id);
                    }
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<ProgramTable>(
                        "DeleteCaptureCustomProfiles. Record not found", LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Deletes one VideoSettingsTable record by id. Ids of zero or less and ids that are not
        /// found give false.
        /// </summary>
        public async Task<bool> DeleteVideoProfileAsync(int profileId)
        {
            bool retStatus = false;
            if (profileId <= 0)
                return false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<VideoSettingsTable>(nameof(VideoSettingsTable));
                var foundRecord = col1.FindOne(x => (x.Id == profileId));
                if ((foundRecord != null) && (foundRecord.Id > 0))
                {
                    bool delRec = col1.Delete(foundRecord.Id);
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<VideoSettingsTable>(
                        "DeleteVideoProfile. Record not found", LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Deletes every VideoSettingsTable record whose optimization flag field equals 0; records
        /// with any other value in that field are kept.
        /// </summary>
        public async Task<bool> DeleteCustomVideoProfilesAsync()
        {
            bool retStatus = false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col1 = db.GetCollection<VideoSettingsTable>(nameof(VideoSettingsTable));
                var foundRecordGroup = col1.Find(x => (x.IsIntelOptimized == 0)).ToList();
                if (foundRecordGroup != null)
                {
                    foreach (var record in foundRecordGroup)
                    {
                        bool delRec = col1.Delete(record.Id);
                    }
                    retStatus = true;
                }
                else
                {
                    LoggingServices.Instance.WriteLine<ProgramTable>(
                        "DeleteCustomVideoProfiles. Record not found", LogLevel.Error);
                    retStatus = false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + @e.InnerException);
            }

            return retStatus;
        }

        /// <summary>
        /// Tables are processed one at a time, in the order of DBConstants.TableList. An exception
        /// from any table stops the loop, so the tables after it are not set up, and it is only
        /// logged, so the caller sees the setup complete normally.
        /// </summary>
        public async Task SetupTablesAsync(SqliteConnection db)
        {
            try
            {
                foreach (string tableName in DBConstants.TableList)
                {
                    await TableVersionStates(db, tableName);
                }
            }
            catch (Exception exception)
            {
                LoggingServices.Instance.WriteLine<DataAccess>(
                    "SetupTables. Exception:" + exception.Message + exception.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// Runs synchronously and returns an already completed Task. It blocks on each table check
        /// and returns false at the first table that is missing. An exception also gives false,
        /// after it is logged.
        /// </summary>
        public Task<bool> VerifyTablesAsync(SqliteConnection db)
        {
            try
            {
                foreach (string tableName in DBConstants.TableList)
                {
                    // GetAwaiter().GetResult() blocks the calling thread until the SQLite lookup
                    // finishes.
                    if (!CheckIfTableExists(db, tableName).GetAwaiter().GetResult())
                        return Task.FromResult(false);
                }
            }
            catch (Exception exception)
            {
                LoggingServices.Instance.WriteLine<DataAccess>(
                    "VerifyTables. Exception:" + exception.Message + exception.InnerException, LogLevel.Error);
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// A non-empty string from CheckDBForTable means the table exists. The string is the stored
        /// version, or the table name itself when no version row exists, so a table without a
        /// version still counts as present.
        /// </summary>
        private Task<bool> CheckIfTableExists(SqliteConnection db, string tableName)
        {
            var foundTableName = CheckDBForTable(db, tableName).GetAwaiter().GetResult();
            if (string.IsNullOrEmpty(foundTableName))
                return Task.FromResult(false);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Acts only on NotVersionTable, meaning the table was not found. Match, MisMatch and
        /// NotAvailable states come back unchanged, so a table whose version differs is neither
        /// altered nor rebuilt here.
        /// </summary>
        private async Task<TableVersions> ProcessIndividualTables(SqliteConnection db, string tableName,
            TableVersions tableVersions)
        {
            if (tableVersions.DBTablesStates == DBTablesStates.NotVersionTable)
            {
                // The version row is written before the table is created. For example, a missing
                // "VideoSettings" table gets version 1 recorded, then InitializeVideoSettings
                // runs, and TableCreated becomes true.
                tableVersions.TableVersionRecordCreated =
                    await InsertRecord(db, tableName, CurrentDBTableVersions(tableName));
                // These case names have to match the names in CurrentDBTableVersions and in
                // DBConstants.TableList. A name that reaches default records version 0, creates no
                // table, and is still marked TableCreated.
                switch (tableName)
                {
                    case "Program":
                        await InitializeProgram(db);
                        break;
                    case "ProgramProfile":
                        await InitializeProgramProfile(db);
                        break;
                    case "CaptureAndStreamingTable":
                        await InitializeCaptureSettings(db);
                        break;
                    case "VideoSettings":
                        await InitializeVideoSettings(db);
                        break;
                    case "DisplayColorSetting":
                        await InitializeDisplaySettings(db);
                        break;
                    case "HotKeySettings":
                        await InitializeHotKeySettings(db);
                        break;
                    case "PreferencesSettings":
                        await InitializePreferencesSettings(db);
                        break;
                    case "TelvirixConfiguration":
                        await InitializeTelvirixConfiguration(db);
                        break;
                    case "TelvirixGameAvailableProfile":
                        await InitializeTelvirixGameAvailableProfile(db);
                        break;
                    case "TelvirixGameDetection":
                        await InitializeTelvirixGameDetection(db);
                        break;
                    case "TelvirixGameInfo":
                        await InitializeTelvirixGameInfo(db);
                        break;
                    case "TelvirixGameRestoreFile":
                        await InitializeTelvirixGameRestoreFile(db);
                        break;
                    case "TelvirixGameStatus":
                        await InitializeTELVIRIXGameStatus(db);
                        break;
                    case "TelvirixVersion":
                        await InitializeTelvirixVersions(db);
                        break;
                    case "ProgramGameAssetInfo":
                        await InitializeProgramAssetInfo(db);
                        break;
                    case "UpdateSetting":
                        await InitializeUpdateInfo(db);
                        break;
                    default:
                        break;
                }

                tableVersions.TableCreated = true;
            }

            return tableVersions;
        }

        /// <summary>
        /// Writes the table's version into TableVersions as invariant-culture text, so 1 is stored
        /// as "1". TableVersionStates later reads it back as a string and parses it with
        /// Int32.TryParse.
        /// </summary>
        private async Task<bool> InsertRecord(SqliteConnection db, string tableName, int version)
        {
            SqliteCommand insertProgramCommand1 = new SqliteCommand
            {
                Connection = db,
                CommandText =
                    "INSERT OR REPLACE INTO TableVersions (Name, Value) VALUES (@Param1, @Param2);"
            };

            using (insertProgramCommand1)
            {
                insertProgramCommand1.Parameters.AddWithValue("@Param1", tableName);
                insertProgramCommand1.Parameters.AddWithValue("@Param2",
                    version.ToString(CultureInfo.InvariantCulture));
                // A failed insert is logged and not rethrown.
                try
                {
                    using (SqliteDataReader nonQueryReader = await insertProgramCommand1.ExecuteReaderAsync())
                    {
                        nonQueryReader?.Close();
                    }
                }
                catch (Exception exception)
                {
                    LoggingServices.Instance.WriteLine<DataAccess>(
                        "InsertRecord. Exception:" + exception.Message + exception.InnerException, LogLevel.Error);
                }
            }

            // The result is true whether or not the insert succeeded, so TableVersionRecordCreated
            // does not show a failure.
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Classifies one table from what CheckDBForTable returns. For example, with "Program"
        /// whose current version is 1: a stored "1" gives TableVersionMatch, a stored "2" gives
        /// TableVersionMisMatch and is logged, and an existing table with no version row returns
        /// "Program", which does not parse and gives TableVersionNotAvailable.
        /// </summary>
        private async Task<TableVersions> TableVersionStates(SqliteConnection db, string tableName)
        {
            TableVersions retStatus = new TableVersions();
            var foundVersionString = await CheckDBForTable(db, tableName);
            // Null or empty means sqlite_master has no table of this name, so it is marked for
            // creation.
            if (string.IsNullOrEmpty(foundVersionString))
            {
                retStatus.DBTablesStates = DBTablesStates.NotVersionTable;
            }
            else
            {
                if (Int32.TryParse(foundVersionString, out int version))
                {
                    retStatus.Version = version;
                    int tableDBVersion = CurrentDBTableVersions(tableName);
                    // A current version of 0 means the name is unknown to CurrentDBTableVersions,
                    // even though a numeric version is stored for it.
                    if (tableDBVersion == 0)
                    {
                        retStatus.DBTablesStates = DBTablesStates.TableVersionNotAvailable;
                        LoggingServices.Instance.WriteLine<DataAccess>(
                            "TableVersionStates. The table " + tableName +
                            " does not exists in the versioning system",
                            LogLevel.Error);
                    }
                    else
                    {
                        if (version == tableDBVersion)
                            retStatus.DBTablesStates = DBTablesStates.TableVersionMatch;
                        else
                        {
                            retStatus.DBTablesStates = DBTablesStates.TableVersionMisMatch;
                            LoggingServices.Instance.WriteLine<DataAccess>(
                                "TableVersionStates. The table " + tableName +
                                " version mismatch. table schmema change",
                                LogLevel.Error);
                        }
                    }
                }
                else // this is a string / different table schma style
                    retStatus.DBTablesStates = DBTablesStates.TableVersionNotAvailable;
            }

            // Every state is passed on to ProcessIndividualTables, which does work only for
            // NotVersionTable.
            return await ProcessIndividualTables(db, tableName, retStatus);
        }

        /// <summary>
        /// Returns null if the table is not in sqlite_master. Otherwise it returns the Value from
        /// TableVersions for that name, or the table name itself when that second query finds no
        /// row, because foundRecord keeps the name from the first query.
        /// </summary>
        private async Task<string> CheckDBForTable(SqliteConnection db, string tableName)
        {
            string foundRecord = null;
            SqliteCommand SelectCommand = new SqliteCommand()
            {
                Connection = db,
                CommandText = "SELECT Name FROM sqlite_master WHERE type='table' AND Name=@Param1;"
            };
            try
            {
                SelectCommand.Parameters.AddWithValue("@Param1", tableName);
                try
                {
                    using (SqliteDataReader query = await SelectCommand.ExecuteReaderAsync())
                    {
                        // If several rows come back, the last one wins.
                        while (query.Read())
                        {
                            foundRecord = query.GetString(0);
                        }
                    }
                }
                catch (SqliteException exception)
                {
                    LoggingServices.Instance.WriteLine<SqliteConnection>(
                        "TableVersionStates. Exception:" + exception.Message + exception.InnerException,
                        LogLevel.Error);
                    // The exception is raised again with the same message and error code. The
                    // finally block still disposes the command.
                    throw new SqliteException(exception.Message, exception.SqliteErrorCode);
                }
            }
            finally
            {
                SelectCommand?.Dispose();
            }

            // Returning here skips the TableVersions query when the table does not exist at all.
            if (string.IsNullOrEmpty(foundRecord))
                return await Task.FromResult(foundRecord);
            // check if table version exists
            SelectCommand = new SqliteCommand()
            {
                Connection = db,
                CommandText = "SELECT Value FROM TableVersions  WHERE Name=@Param1;"
            };
            try
            {
                SelectCommand.Parameters.AddWithValue("@Param1", tableName);
                try
                {
                    using (SqliteDataReader query = await SelectCommand.ExecuteReaderAsync())
                    {
                        // This loop only overwrites foundRecord when TableVersions has a row for
                        // the name. Otherwise the table name from the first query is left in
                        // place.
                        while (query.Read())
                        {
                            foundRecord = query.GetString(0);
                        }
                    }
                }
                catch (SqliteException exception)
                {
                    LoggingServices.Instance.WriteLine<SqliteConnection>(
                        "TableVersionStates. Exception:" + exception.Message + exception.InnerException,
                        LogLevel.Error);
                    throw new SqliteException(exception.Message, exception.SqliteErrorCode);
                }
            }
            finally
            {
                SelectCommand?.Dispose();
            }

            // The string returned here drives both TableVersionStates and CheckIfTableExists.
            return foundRecord;
        }

        /// <summary>
        /// Gives the schema version this code expects for each table name. Each listed name is at
        /// 1, and 0 stands for an unknown name. Raising a number here makes the next setup log a
        /// mismatch for any existing table of that name, but nothing here migrates that table.
        /// </summary>
        private int CurrentDBTableVersions(string tableName)
        {
            switch (tableName)
            {
                case "Program":
                    return 1;
                case "ProgramProfile":
                    return 1;
                case "CaptureAndStreamingTable":
                    return 1;
                case "VideoSettings":
                    return 1;
                case "DisplayColorSetting":
                    return 1;
                case "HotKeySettings":
                    return 1;
                case "PreferencesSettings":
                    return 1;
                case "TelvirixConfiguration":
                    return 1;
                case "TelvirixGameAvailableProfile":
                    return 1;
                case "TelvirixGameDetection":
                    return 1;
                case "TelvirixGameInfo":
                    return 1;
                case "TelvirixGameRestoreFile":
                    return 1;
                case "TelvirixGameStatus":
                    return 1;
                case "TelvirixVersion":
                    return 1;
                case "ProgramGameAssetInfo":
                    return 1;
                case "UpdateSetting":
                    return 1;
                default:
                    break;
            }

            return 0;
        }

        #endregion

        #region TELVIRIX Data

        /// <summary>
        /// Upserts one configuration entry in LiteDB, keyed by ConfigurationName. This is a LiteDB
        /// collection, separate from the SQLite TelvirixConfiguration table above. A null model is
        /// logged and raises ArgumentNullException before any database is opened, and that
        /// exception is not wrapped.
        /// </summary>
        public async Task SetTELVIRIXConfigurationAsync(TELVIRIXConfigurationTable model)
        {
            if (model == null)
            {
                LoggingServices.Instance.WriteLine<Task>("SetTELVIRIXConfiguration. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(model));
            }

            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<TELVIRIXConfigurationTable>(nameof(TELVIRIXConfigurationTable));
                var foundRecord = col.FindOne(x => (x.ConfigurationName == model.ConfigurationName));
                // When no record has this name, or the record found has an id of zero or less, the
                // whole model is inserted as a new record.
                if ((foundRecord == null) || (foundRecord.Id <= 0))
                {
                    var insertRecord = col.Insert(model);
                }
                else
                {
                    // On update, only Value is copied onto the stored record; every other field of
                    // the passed model is ignored.
                    foundRecord.Value = model.Value;
                    var updateRecord = col.Update(foundRecord);
                    // The ConfigurationName index is ensured only on the update path, not when a
                    // record is first inserted.
                    var ensureIndex = col.EnsureIndex(x => x.ConfigurationName);
                }
            }
            catch (Exception e)
            {
                // As in the delete methods, LiteDB failures reach the caller as a plain Exception
                // carrying the message and inner exception text.
                throw new Exception(e.Message + @e.InnerException);
            }
        }

        #endregion
    }
}
