/*
 * Moves settings from the old SQLite database into the LiteDB document store and answers lookups
 * on programs, configuration values, graphic assets and versions. Each migration step reads the
 * old rows through a Migration helper and writes them one by one through the matching Save method
 * of this class, so any rewriting a save does, such as encrypting names, applies to migrated rows
 * too. Reads from the old database open a fresh SqliteConnection from _strDBFName and _strDBName.
 * Reads from the new store open a LiteDatabase from GetConnectionStringAsync for the length of one
 * call. Stored paths are decrypted with DataProtection before they are returned. Migration steps
 * rethrow failures, while most lookups log them and return an empty or zero result.
 */
using LiteDB;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Util;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIVOVEX.DataAccessLibrary.Util;

namespace MIVOVEX.DataAccessLibrary
{
    public partial class DataAccess : IDataAccess
    {
        /// <summary>
        /// Every capture row from the old database is copied into the new store one at a time. The
        /// 0 passed to the save is kept as written. Any failure stops the loop with some rows
        /// already saved.
        /// </summary>
        private async Task ProcessCaptureStreamingTableMigrationAsync()
        {

            try
            {
                // A null or empty list skips the loop, so the step finishes without saving and
                // without error.
                var lstCaptureStreamingInfo = await MigrationGetAllCaptureSettingsAsync();
                if (lstCaptureStreamingInfo != null && lstCaptureStreamingInfo.Count > 0)
                {
                    foreach (CaptureSettingsTable values in lstCaptureStreamingInfo)
                    {
                        await SaveCaptureSettingsAsync(values, 0);
                    }
                }

            }
            catch (Exception ex)
            {
                // The wrapping keeps only the message and inner exception text, not the original
                // exception object or its stack.
                throw new Exception("ProcessCaptureStreamingTableMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }

            // Reached only when nothing was thrown above, and it completes at once.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies every old hot-key row into the new store through SaveHotKeyAsync, passing null as
        /// its first argument. A null or empty list leaves the store unchanged.
        /// </summary>
        private async Task ProcessHotKeyTableMigrationAsync()
        {
            try
            {
                var lstHotKeyInfo = await MigrationGetHotKeySettingsAsync();

                if (lstHotKeyInfo != null && lstHotKeyInfo.Count > 0)
                {
                    foreach (HotKeyTable values in lstHotKeyInfo)
                    {
                        // Rows are saved in the order read. A failure partway leaves the earlier
                        // rows migrated.
                        await SaveHotKeyAsync(null, values);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every migration step throws a plain Exception, so the method name at the front
                // of the message is what tells the caller which step failed. A null InnerException
                // adds nothing to the text.
                throw new Exception("ProcessHotKeyTableMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies every old preferences row into the new store through SavePreferencesAsync, with
        /// the same null-or-empty skip and the same rethrow as the other steps.
        /// </summary>
        private async Task ProcessPreferencesMigrationAsync()
        {
            try
            {
                var lstPrefInfo = await MigrationGetPreferencesSettingAsync();

                if (lstPrefInfo != null && lstPrefInfo.Count > 0)
                {
                    foreach (PreferencesTable values in lstPrefInfo)
                    {
                        // Passing null as the second argument keeps the row's own values. Each row
                        // is saved separately.
                        await SavePreferencesAsync(values, null);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ProcessPreferencesMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies every old display colour row through SaveDisplayColorSettingsAsync, which takes
        /// only the row.
        /// </summary>
        private async Task ProcessDisplayColorAsync()
        {
            try
            {
                var lstDisplayInfo = await MigrationGetDisplaySettingAsync();

                if (lstDisplayInfo != null && lstDisplayInfo.Count > 0)
                {
                    foreach (DisplayColorTable values in lstDisplayInfo)
                    {
                        // Each colour row is saved on its own, so a throw leaves a partial
                        // migration.
                        await SaveDisplayColorSettingsAsync(values);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ProcessDisplayColorAsync. Exception:" + ex.Message + ex.InnerException);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies every old video settings row through SaveVideoSettingsAsync, with the same
        /// wrap-and-rethrow rule as the capture step.
        /// </summary>
        private async Task ProcessVideoTableAsync()
        {
            try
            {
                var lstVideoSettings = await MigrationGetAllVideoSettingsAsync();

                if (lstVideoSettings != null && lstVideoSettings.Count > 0)
                {
                    foreach (VideoSettingsTable values in lstVideoSettings)
                    {
                        // Like the capture migration, 0 is passed with each video row.
                        await SaveVideoSettingsAsync(values, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ProcessVideoTableAsync. Exception:" + ex.Message + ex.InnerException);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Looks up one configuration value by name in the document store and returns an empty
        /// string when no usable record exists. Unlike the SQLite overload further down, errors are
        /// not logged here but reach the caller.
        /// </summary>
        public async Task<string> GetTELVIRIXConfigurationNameAsync(string Name)
        {
            string configValue = string.Empty;

            try
            {
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var TELVIRIXConfig = db.GetCollection<TELVIRIXConfigurationTable>("TELVIRIXConfigurationTable");

                    // FindOne returns only the first record with this name, so a duplicated name
                    // yields one value and the others are ignored.
                    var _telvirixConfig = TELVIRIXConfig.FindOne(x => x.ConfigurationName == Name);
                    // A record with a non-positive Id counts as not found, and the method returns
                    // an empty string.
                    if (_telvirixConfig != null && _telvirixConfig.Id > 0)
                    {
                        configValue = _telvirixConfig.Value;
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<TELVIRIXConfigurationTable>("GetTELVIRIXConfigurationName. Record not found", ML.CommonLibrary.Logging.LogLevel.Information);
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack, unlike the wrapping
                // catches of the migration steps.
                throw;
            }

            return await Task.FromResult(configValue);
        }

        /// <summary>
        /// Reads the old TelvirixGameDetection table in full. Only TitleId, DetectionStatus and
        /// ExecutableLocation are filled, and every other field of each model keeps its default.
        /// </summary>
        public async Task<List<TELVIRIXGameDetectionModel>> MigrationGetDetectionModelsAsync()
        {
            var gameDetectionModel = new List<TELVIRIXGameDetectionModel>();

            // The file opened is _strDBFName followed by _strDBName. SaveTELVIRIXGameInfoAsync can
            // replace _strDBName, which changes the file read here on later calls.
            using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
            {
                // The connection must be open before the reader runs, and the finally block below
                // closes it again.
                await db.OpenAsync();

                SqliteCommand selectCommand = new SqliteCommand();
                selectCommand.Connection = db;
                selectCommand.CommandText = "SELECT TitleID, DetectionStatus, ExecutableLocation FROM TelvirixGameDetection";

                // Both names refer to the same command object, so this using block disposes the
                // command built just above.
                using (SqliteCommand SelectCommand = selectCommand)
                {
                    try
                    {
                        // GetInt32 and GetString throw on a NULL column. A single NULL ends the
                        // read and is rethrown below as a SqliteException.
                        using (var SelectReader = await SelectCommand.ExecuteReaderAsync())
                        {
                            while (SelectReader.Read())
                            {
                                TELVIRIXGameDetectionModel _telvirixConfig = new TELVIRIXGameDetectionModel();
                                _telvirixConfig.TitleId = SelectReader.GetInt32(0);
                                _telvirixConfig.DetectionStatus = SelectReader.GetInt32(1);
                                _telvirixConfig.ExecutableLocation = SelectReader.GetString(2);
                                gameDetectionModel.Add(_telvirixConfig);
                            }
                        }
                    }
                    catch (SqliteException SqlEx)
                    {
                        LoggingServices.Instance.WriteLine<SqliteConnection>("GetTELVIRIXGameDetectionInfoAsync. Exception:" + SqlEx.Message + SqlEx.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
                        // The rethrow keeps only the message and error code, so the caller
                        // receives a new exception without the original stack.
                        throw new SqliteException(SqlEx.Message, SqlEx.SqliteErrorCode);
                    }
                    finally
                    {
                        // The connection is closed here even when the read fails. Disposal by the
                        // using block follows.
                        db.Close();
                    }
                }
            }

            // Reached only when the whole table was read, because the catch always throws.
            return await Task.FromResult(gameDetectionModel);
        }

        public async Task<List<TELVIRIXGameDetectionModel>> GetTELVIRIXGameDetectionInfoAsync()
        {
            var gameDetectionModel = new List<TELVIRIXGameDetectionModel>();

            return await Task.FromResult(gameDetectionModel);
        }

        /// <summary>
        /// Reads every row of the old ProgramGameAssetInfo table with its path decrypted. Errors
        /// are logged and never thrown, so the caller gets whatever rows were read before a
        /// failure, possibly none.
        /// </summary>
        public async Task<List<ProgramGraphicsAssetsTable>> MigrationGameGraphicsAssetsInfoModelsAsync()
        {
            List<ProgramGraphicsAssetsTable> settings = new List<ProgramGraphicsAssetsTable>();

            try
            {
                using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
                {
                    await db.OpenAsync();

                    SqliteCommand selectCommand = new SqliteCommand();
                    selectCommand.Connection = db;
                    selectCommand.CommandText = "SELECT TitleID, AssetId, Version, AssetPath FROM ProgramGameAssetInfo";

                    using (SqliteCommand SelectCommand = selectCommand)
                    {
                        try
                        {
                            using (var SelectReader = await SelectCommand.ExecuteReaderAsync())
                            {
                                while (SelectReader.Read())
                                {
                                    // Columns are read by position, 0 to 3 in the SELECT order.
                                    // AssetPath is decrypted here, so the list holds plain paths,
                                    // and SaveProgramGameAssetInfoAsync encrypts them again when
                                    // they are stored.
                                    ProgramGraphicsAssetsTable _telvirixConfig = new ProgramGraphicsAssetsTable
                                    {
                                        Version = SelectReader.GetInt32(2),
                                        AssetPath = DataProtection.Decrypt(SelectReader.GetString(3)),
                                        AssetId = SelectReader.GetInt32(1),
                                        TitleId = SelectReader.GetInt32(0),
                                    };
                                    settings.Add(_telvirixConfig);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // This inner catch covers failures while reading, and rows added
                            // before the failure stay in the list.
                            LoggingServices.Instance.WriteLine<DataAccess>("MigrationGameGraphicsAssetsInfoModelsAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures opening the connection, and the list is then
                // empty.
                LoggingServices.Instance.WriteLine<DataAccess>("MigrationGameGraphicsAssetsInfoModelsAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            return await Task.FromResult(settings);
        }

        /// <summary>
        /// Returns every asset of one title with AssetPath decrypted. New objects are filled, so
        /// the documents read from the store are not changed. No match or an error gives an empty
        /// list.
        /// </summary>
        public async Task<List<ProgramGraphicsAssetsTable>> GetProgramGameAssetInfoAsync(int titleId)
        {
            var settings = new List<ProgramGraphicsAssetsTable>();

            try
            {
                settings = new List<ProgramGraphicsAssetsTable>();

                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var GraphAssetCol = db.GetCollection<ProgramGraphicsAssetsTable>("ProgramGraphicsAssetsTable");

                    // Read Program Assets Table
                    var _graphAssetCol = GraphAssetCol.Find(x => x.TitleId == titleId, 0, int.MaxValue);
                    // Find returns an empty sequence rather than null when nothing matches, so
                    // this else branch only logs if Find itself yields null.
                    if (_graphAssetCol != null)
                    {
                        foreach (ProgramGraphicsAssetsTable assets in _graphAssetCol)
                        {
                            // A new object per asset, so decrypting the path never alters a
                            // document that could later be written back.
                            settings.Add(new ProgramGraphicsAssetsTable
                            {
                                TitleId = assets.TitleId,
                                AssetId = assets.AssetId,
                                Version = assets.Version,
                                AssetPath = DataProtection.Decrypt(assets.AssetPath)
                            });
                        }
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<ProgramGraphicsAssetsTable>("GetProgramGameAssetInfoAsync. Record not found", ML.CommonLibrary.Logging.LogLevel.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // The list may already hold the assets added before the failure, and it is
                // returned as it is.
                LoggingServices.Instance.WriteLine<DataAccess>("GetProgramGameAssetInfoAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            return settings;
        }

        /// <summary>
        /// Fetches the version record stored under a configuration name. SaveTelvirixVersionAsync
        /// upserts with model.Configuration as the document id, and FindById uses that same key.
        /// There is no catch, so errors reach the caller.
        /// </summary>
        public async Task<TELVIRIXVersionModel> GetTELVIRIXVersionAsync(string configurationName)
        {
            TELVIRIXVersionModel inOutTELVIRIXVersion = new TELVIRIXVersionModel();

            using (var db = new LiteDatabase(await GetConnectionStringAsync()))
            {
                // When nothing is stored under this id, the new empty model made above is returned
                // instead of null.
                inOutTELVIRIXVersion = db.GetCollection<TELVIRIXVersionModel>("TELVIRIXVersionModel").FindById(configurationName) ?? inOutTELVIRIXVersion;
            }

            return inOutTELVIRIXVersion;
        }

        /// <summary>
        /// Runs on a connection the caller owns. It must already be open, and this method neither
        /// opens nor closes it.
        /// </summary>
        private async Task<string> GetTELVIRIXConfigurationName(SqliteConnection db, string Name)
        {
            string configValue = string.Empty;

            try
            {
                SqliteCommand selectCommand = new SqliteCommand();
                selectCommand.Connection = db;
                selectCommand.CommandText = "SELECT Value FROM TelvirixConfiguration WHERE ConfigurationName=@Param1;";

                using (SqliteCommand SelectCommand = selectCommand)
                {
                    // The name is bound as a parameter, so it is never spliced into the SQL text.
                    SelectCommand.Parameters.AddWithValue("@Param1", Name);

                    try
                    {
                        using (var SelectReader = await SelectCommand.ExecuteReaderAsync())
                        {
                            // If several rows share the name, the last row read wins.
                            while (SelectReader.Read())
                            {
                                configValue = SelectReader.GetString(0);
                            }
                        }
                    }
                    catch (SqliteException SqlEx)
                    {
                        // A query failure is logged and the value found so far is kept, which is
                        // usually the empty string.
                        LoggingServices.Instance.WriteLine<SqliteConnection>("GetTELVIRIXConfigurationName. Exception:" + SqlEx.Message + SqlEx.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures that are not SqliteException, such as reading a NULL Value with
                // GetString, land here and are logged only.
                LoggingServices.Instance.WriteLine<DataAccess>("GetTELVIRIXConfigurationName. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            // Callers cannot tell apart a missing name, a failed query and a stored empty value,
            // since all three give an empty string.
            return configValue;
        }

        /// <summary>
        /// Reads every name and value pair from the old TelvirixConfiguration table. Failures are
        /// logged and not thrown, so the returned list may be partial or empty.
        /// </summary>
        private async Task<List<TELVIRIXConfigurationTable>> GetAllTELVIRIXConfigurationAsync()
        {
            List<TELVIRIXConfigurationTable> lstTelvirixConfigs = new List<TELVIRIXConfigurationTable>();

            try
            {
                using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
                {
                    await db.OpenAsync();

                    try
                    {
                        SqliteCommand selectCommand = new SqliteCommand();
                        selectCommand.Connection = db;
                        selectCommand.CommandText = "SELECT ConfigurationName, Value FROM TelvirixConfiguration;";

                        // Both columns are read with GetString, so a NULL Value ends the read.
                        // Rows collected before it are kept.
                        using (SqliteCommand SelectCommand = selectCommand)
                        {
                            using (var SelectReader = await SelectCommand.ExecuteReaderAsync())
                            {
                                while (SelectReader.Read())
                                {
                                    TELVIRIXConfigurationTable _telvirixConfig = new TELVIRIXConfigurationTable();
                                    _telvirixConfig.ConfigurationName = SelectReader.GetString(0);
                                    _telvirixConfig.Value = SelectReader.GetString(1);
                                    lstTelvirixConfigs.Add(_telvirixConfig);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Rows added before the failure stay in the list and are returned.
                        LoggingServices.Instance.WriteLine<DataAccess>("GetAllTELVIRIXConfigurationAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
                    }
                    finally
                    {
                        // Closing here runs on both success and failure, before the using block
                        // disposes the connection.
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures opening the connection, and the list is then
                // empty.
                LoggingServices.Instance.WriteLine<DataAccess>("GetAllTELVIRIXConfigurationAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            return lstTelvirixConfigs;
        }

        private async Task<int> GetTELVIRIXGameInfoIdAsync(SqliteConnection db, string titleName, int titleId)
        {
            int setting = 0;

            return setting;
        }

        /// <summary>
        /// Returns one asset, chosen by title and asset id, with its path decrypted. A separate
        /// object is filled, so the stored document keeps its encrypted path.
        /// </summary>
        private async Task<ProgramGraphicsAssetsTable> GetProgramGameAssetInfoAsync(SqliteConnection db, int titleId, int assetId)
        {
            ProgramGraphicsAssetsTable setting = new ProgramGraphicsAssetsTable();

            try
            {
                setting = new ProgramGraphicsAssetsTable();

                using (var livedb = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var GraphAssetCol = livedb.GetCollection<ProgramGraphicsAssetsTable>("ProgramGraphicsAssetsTable");

                    // The lookup needs both TitleId and AssetId to match. The db parameter is not
                    // used, and the document store is opened instead.
                    var _graphAssetCol = GraphAssetCol.FindOne(x => x.TitleId == titleId && x.AssetId == assetId);
                    if (_graphAssetCol != null)
                    {
                        setting.TitleId = _graphAssetCol.TitleId;
                        setting.AssetId = _graphAssetCol.AssetId;
                        setting.Version = _graphAssetCol.Version;
                        // The copy gets the plain path, and the record read from the store is left
                        // encrypted.
                        setting.AssetPath = DataProtection.Decrypt(_graphAssetCol.AssetPath);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<ProgramGraphicsAssetsTable>("GetProgramGameAssetInfoAsync. Record not found", ML.CommonLibrary.Logging.LogLevel.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DataAccess>("GetProgramGameAssetInfoAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            // When no record is found or an error occurs, an empty ProgramGraphicsAssetsTable is
            // returned instead of null.
            return setting;
        }

        /// <summary>
        /// Finds the Id of a stored program that matches the given name or, failing that, its
        /// executable path. It writes nothing and returns 0 when no match is found.
        /// </summary>
        public async Task<int> GetProgramInfoAsync(ProgramTable programValues)
        {
            int ProgramId = 0;

            // A null input returns 0 before the store is opened.
            if (programValues == null)
            {
                return await Task.FromResult(ProgramId);
            }

            try
            {
                ProgramTable programValuesToProcess = new ProgramTable();

                // A copy, so the encryption below leaves the caller's paths as they were.
                programValuesToProcess.Name = programValues.Name;
                // Empty or null paths are stored as null rather than encrypted, so an empty string
                // never becomes a ciphertext.
                programValuesToProcess.IconSourcePath = String.IsNullOrEmpty(programValues.IconSourcePath) ? null : DataProtection.Encrypt(programValues.IconSourcePath);
                // Encrypting the executable path here means that the fallback lookup below must
                // decrypt it again before comparing.
                programValuesToProcess.ExecutablePath = String.IsNullOrEmpty(programValues.ExecutablePath) ? null : DataProtection.Encrypt(programValues.ExecutablePath);

                var currentUTCTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var Program = db.GetCollection<ProgramTable>("ProgramTable");

                    // The name is matched first. The decrypted executable path is only tried when
                    // no record has this name and a path is given, so a name match wins even if its
                    // path differs.
                    var result = Program.FindOne(x => x.Name == programValuesToProcess.Name);
                    if (result == null && programValuesToProcess.ExecutablePath != null)
                    {
                        // ExecutablePath was encrypted above, so both sides are decrypted before
                        // comparing. Equal plaintexts can be stored under different ciphertexts,
                        // so comparing the encrypted strings could miss a match.
                        result = Program.FindAll().FirstOrDefault(x => DataProtection.Decrypt(x.ExecutablePath) == DataProtection.Decrypt(programValuesToProcess.ExecutablePath));
                    }
                    // Both zero and negative Ids count as not found, so callers get 0 in every
                    // not-found case.
                    return ((result == null || result.Id <= 0) ? 0 : result.Id);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so an error also yields 0, the same as not
                // found.
                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveProgramInfoAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            return ProgramId;
        }

        /// <summary>
        /// Returns the Id of the program with this name, or else the one whose decrypted executable
        /// path equals the given path. The result is 0 when none matches or on error.
        /// </summary>
        public async Task<int> GetProgramIdAsync(string programName, string executablePath)
        {
            int programId = 0;

            try
            {
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var Program = db.GetCollection<ProgramTable>("ProgramTable");

                    // The name lookup comes first. The path is the fallback only when no record
                    // has this name and a path is given.
                    var result = Program.FindOne(x => x.Name == programName);
                    if (result == null && !string.IsNullOrEmpty(executablePath))
                    {
                        // Unlike GetProgramInfoAsync, executablePath is compared as given, so the
                        // caller must pass plaintext.
                        result = Program.FindAll().FirstOrDefault(x => DataProtection.Decrypt(x.ExecutablePath) == executablePath);
                    }

                    // A stored record with an Id of zero or less is treated as absent, the same as
                    // in the other lookups.
                    if (result != null && result.Id > 0)
                    {
                        programId = result.Id;
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<ProgramTable>("GetProgramIdAsync. Record not found", ML.CommonLibrary.Logging.LogLevel.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only, so the caller sees 0 just as for a missing program.
                LoggingServices.Instance.WriteLine<ProgramTable>("GetProgramIdAsync. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }

            return await Task.FromResult(programId);
        }

        /// <summary>
        /// Returns the Id of the program whose TELVIRIXGameID equals the given string, or 0 when
        /// none matches.
        /// </summary>
        public async Task<int> GetProgramIdFromTitleIdAsync(string titleId)
        {
            int programId = 0;

            try
            {
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var Program = db.GetCollection<ProgramTable>("ProgramTable");

                    // TELVIRIXGameID is compared as a string, so a numeric title id must be formatted
                    // the same way it was stored.
                    var result = Program.FindOne(x => x.TELVIRIXGameID == titleId);
                    if (result != null && result.Id > 0)
                    {
                        programId = result.Id;
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<ProgramTable>("GetProgramIdFromTitleIdAsync. Record not found", ML.CommonLibrary.Logging.LogLevel.Information);
                    }
                }
            }
            catch (SqliteException SqlEx)
            {
                // Only SqliteException is caught and rebuilt from its message and error code. Any
                // other exception, including those from LiteDB, reaches the caller unchanged.
                throw new SqliteException(SqlEx.Message, SqlEx.SqliteErrorCode);
            }

            // A 0 here means that no program carries this title id, since errors never reach this
            // line.
            return await Task.FromResult(programId);
        }
    }
}
