/*
 * Copies settings between the app's model objects and named LiteDB collections, and runs a
 * one-time migration of data into the LiteDB store. Most save methods open the database from
 * GetConnectionStringAsync, look up an existing row by a key (Id, Name, Display with SubType, or
 * NewVersion), then insert a new row or copy selected fields onto the stored one and update it.
 * Video profile names and types are encrypted with DataProtection before storage, so any lookup by
 * name must decrypt stored values. The migration is driven by ProcessLiteDBMigrationAsync:
 * IsMigrationNeededAsync decides from two database files and a LiteDBMigration preference, the
 * steps run in a fixed order, and MigrationDoneAsync sets that preference to true.
 */
#region Using directives
using System;
using System.Threading.Tasks;
using ML.CommonLibrary.Util;
using System.Diagnostics;
using Microsoft.Data.Sqlite;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Windows.Storage;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.DataAccess;
#endregion

namespace MIVOVEX.DataAccessLibrary
{
    public partial class DataAccess : ML.CommonLibrary.Model.DataAccess.Interface.IDataAccess
    {
        #region IDataAccess

        #region VideoSettings database table

        /// <summary>
        /// Inserts or updates a video profile and returns its Id. The caller's object is the one
        /// stored: model refers to videoTable, so Name and Type are encrypted on the passed-in
        /// instance too, and a second save of the same object would encrypt them again. On insert,
        /// Id is reset to 0 so LiteDB assigns a new one, which is written back to the object.
        /// </summary>
        public async Task<int> SaveVideoSettingsAsync(VideoSettingsTable videoTable, int incomingId = 0)
        {
            if (videoTable == null) { throw new ArgumentNullException(nameof(videoTable)); }
            int tempId = -1;

            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
                VideoSettingsTable model = new VideoSettingsTable();
                model = videoTable;
                // Both fields are encrypted before the lookup, so they are stored encrypted in the
                // insert branch and the update branch alike.
                model.Name = DataProtection.Encrypt(videoTable.Name);
                model.Type = DataProtection.Encrypt(videoTable.Type);

                var data = col.FindOne(x => x.Id == incomingId);
                // A positive incomingId with no matching row is inserted as a new row.
                if (incomingId <= 0 || data == null || data.Id <= 0)
                {
                    model.Id = 0;
                    BsonValue result = col.Insert(model);
                    tempId = (int)result;
                    model.Id = (int)result;
                }
                else  // update profile
                {
                    // The update is matched by the Id already on model, not by incomingId; the
                    // returned value is the Id of the row found for incomingId.
                    var updateResult = col.Update(model);
                    bool Ensured = col.EnsureIndex(x => x.Name, false);
                    tempId = data.Id;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message joins the original
                // message with the inner exception text, so callers see failures but not the
                // original exception type.
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(tempId);
        }

        /// <summary>
        /// Adds a video profile only when no stored profile has the same name, and returns the new
        /// Id, or -1 when a row with that name already exists. Existing rows are never changed
        /// here.
        /// </summary>
        public async Task<int> SaveIntelVideoSettingAsync(VideoSettingsTable videoTable)
        {
            if (videoTable == null) { throw new ArgumentNullException(nameof(videoTable)); }
            int localId = -1;

            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
                VideoSettingsTable model = new VideoSettingsTable();
                model = videoTable;

                // Stored names are encrypted, so each is decrypted and compared with the name as
                // given.
                var result = col.FindAll().FirstOrDefault(x => DataProtection.Decrypt(x.Name) == videoTable.Name);
                // Only the insert branch encrypts Name and Type, so the caller's object is left
                // unencrypted when a match is found.
                if (result == null || result.Id <= 0)
                {
                    model.Id = 0;
                    model.Name = DataProtection.Encrypt(videoTable.Name);
                    model.Type = DataProtection.Encrypt(videoTable.Type);
                    BsonValue result1 = col.Insert(model);
                    localId = (int)result1;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(localId);
        }

        /// <summary>
        /// Makes one profile the only active one: isActive is 0 on every row and 1 on the row whose
        /// Id matches. Returns false, with nothing changed, when no row has that Id.
        /// </summary>
        public async Task<bool> SaveActiveSettingAsync(int Id)
        {
            bool bResult = false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
                var result = col.FindOne(x => x.Id == Id);
                if (result != null && result.Id > 0)
                {
                    // The loop also writes 0 to the target row; the later update of result, which
                    // was read before the loop and still holds the target's other fields, sets it
                    // back to 1. Reversing these two steps would leave no profile active.
                    var table = col.FindAll().ToList();
                    foreach (VideoSettingsTable item in table)
                    {
                        item.isActive = 0;
                        var updateResult = col.Update(item);
                        bool Ensured = col.EnsureIndex(x => x.Name, false);
                    }
                    result.isActive = 1;
                    var updateLRResult = col.Update(result);
                    bool EnsuredLR = col.EnsureIndex(x => x.Name, false);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(bResult);
        }

        /// <summary>
        /// Stores NewName encrypted, the same as the save methods, so a name lookup that decrypts
        /// stored names still finds the profile. Returns false when no row has that Id.
        /// </summary>
        public async Task<bool> RenameProfileSettingNameAsync(int Id, string NewName)
        {
            bool bResult = false;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
                var result = col.FindOne(x => x.Id == Id);
                if (result != null && result.Id > 0)
                {
                    result.Name = DataProtection.Encrypt(NewName);
                    var updateResult = col.Update(result);
                    bool Ensured = col.EnsureIndex(x => x.Name, false);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(bResult);
        }
        #endregion

        #region Display & Display Accuracy database table

        /// <summary>
        /// Saves brightness, contrast, hue and saturation for one Display and SubType pair and
        /// returns the row Id. A new pair inserts the whole object; an existing pair gets only the
        /// fields listed below.
        /// </summary>
        public async Task<int> SaveDisplayColorSettingsAsync(DisplayColorTable displayTable)
        {
            if (displayTable == null) { throw new ArgumentNullException(nameof(displayTable)); }
            int tempId = 0;

            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<DisplayColorTable>("DisplayColorTable");

                // Display and SubType together are the key, so the pair has at most one row as
                // long as rows are written only through these saves.
                var data = col.FindOne(x => x.Display == displayTable.Display && x.SubType == displayTable.SubType);

                if (data == null || data.Id <= 0)
                {
                    BsonValue result = col.Insert(displayTable);
                    tempId = (int)result;
                }
                else  // update display
                {
                    // ColorAccuracy_Value is not copied here, so a value saved by
                    // SaveDisplayColorAccuracySettingsAsync survives a later color save on the
                    // same row.
                    data.Name = displayTable.Name;
                    data.MonitorName = displayTable.MonitorName;
                    data.SubType = displayTable.SubType;
                    data.Display = displayTable.Display;
                    data.IsBrightnessAllActive = displayTable.IsBrightnessAllActive;
                    data.IsContrastAllActive = displayTable.IsContrastAllActive;
                    data.ColorBrightness = displayTable.ColorBrightness;
                    data.ColorContrast = displayTable.ColorContrast;
                    data.ColorHue = displayTable.ColorHue;
                    data.ColorSaturation = displayTable.ColorSaturation;
                    var updateResult = col.Update(data);
                    var Ensured = col.EnsureIndex(x => x.Name, false);
                    tempId = data.Id;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(tempId);
        }

        /// <summary>
        /// Shares the row with SaveDisplayColorSettingsAsync through the same Display and SubType
        /// key. On update it copies only names, the key fields and ColorAccuracy_Value, leaving
        /// brightness, contrast, hue and saturation as they were.
        /// </summary>
        public async Task<int> SaveDisplayColorAccuracySettingsAsync(DisplayColorTable displayTable)
        {
            if (displayTable == null) { throw new ArgumentNullException(nameof(displayTable)); }
            int tempId = 0;

            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var col = db.GetCollection<DisplayColorTable>("DisplayColorTable");

                var data = col.FindOne(x => x.Display == displayTable.Display && x.SubType == displayTable.SubType);

                if (data == null || data.Id <= 0)
                {
                    // An insert stores every field of displayTable, including color values,
                    // whatever this method's update branch would copy.
                    BsonValue result = col.Insert(displayTable);
                    tempId = (int)result;
                }
                else  // update display accuracy
                {
                    data.Name = displayTable.Name;
                    data.MonitorName = displayTable.MonitorName;
                    data.SubType = displayTable.SubType;
                    data.Display = displayTable.Display;
                    data.ColorAccuracy_Value = displayTable.ColorAccuracy_Value;
                    var updateResult = col.Update(data);
                    var Ensured = col.EnsureIndex(x => x.Name, false);
                    tempId = data.Id;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(tempId);
        }

        /// <summary>
        /// The row of Display and SubType that the saves above keep, or null when there is none.
        /// </summary>
        public async Task<DisplayColorTable> GetDisplayColorSettingsAsync(string display, string subType)
        {
            using var db = new LiteDatabase(await GetConnectionStringAsync());
            return db.GetCollection<DisplayColorTable>("DisplayColorTable").FindOne(x => x.Display == display && x.SubType == subType);
        }
        #endregion

        #region HotKey database table
        /// <summary>
        /// The row named name, or a new row with Id 0 when there is none or the read fails.
        /// dbPathName is not read.
        /// </summary>
        public async Task<HotKeyTable> GetHotKeySettingAsync(string dbPathName, string name)
        {
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                return db.GetCollection<HotKeyTable>("HotKeyTable").FindOne(x => x.Name == name) ?? new HotKeyTable();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeyTable>(@"GetHotKeySetting. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                return new HotKeyTable();
            }
        }

        /// <summary>
        /// Inserts or updates a hot key keyed by Name. A null model is logged and thrown, but
        /// database failures are only logged, so the caller cannot tell a failed save from a
        /// successful one. dbPathName is not read.
        /// </summary>
        public async Task SaveHotKeyAsync(string dbPathName, HotKeyTable model)
        {
            if (model == null) 
            {
                LoggingServices.Instance.WriteLine<Task>(@"SaveHotKey. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(model)); 
            }
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var HotKeyCol = db.GetCollection<HotKeyTable>("HotKeyTable");
                var result = HotKeyCol.FindOne(x => x.Name == model.Name);
                
                if (result == null || result.Id <= 0)
                {
                    var insertResult = HotKeyCol.Insert(model);
                }
                else
                {
                    // Only Name, KeyboardModifier, IntValue and StrValue are copied onto the
                    // stored row; other fields keep their stored values.
                    result.Name = model.Name;
                    result.KeyboardModifier = model.KeyboardModifier;
                    result.IntValue = model.IntValue;
                    result.StrValue = model.StrValue;
                    var updateResult = HotKeyCol.Update(result);
                    bool Ensured = HotKeyCol.EnsureIndex(x => x.Name, false);
                }
                return;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<HotKeyTable>(@"HotKeyDataSave. SaveHotKeyAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                return;
            }     
        }

        #endregion

        #region Preferences Database Table
        /// <summary>
        /// The row named name, or a new row with Id 0 when there is none or the read fails. dbPath
        /// is not read.
        /// </summary>
        public async Task<PreferencesTable> GetPreferencesSettingAsync(string name, string dbPath = null)
        {
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                return db.GetCollection<PreferencesTable>("PreferencesTable").FindOne(x => x.Name == name) ?? new PreferencesTable();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PreferencesTable>(@"GetPreferencesSetting. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
                return new PreferencesTable();
            }
        }

        /// <summary>
        /// Inserts or updates a preference keyed by Name, copying only Value on update. Failures
        /// are logged with the stack trace and not rethrown, so the migration flags written through
        /// this method can silently stay unchanged.
        /// </summary>
        public async Task SavePreferencesAsync(PreferencesTable model, string dbPath = default)
        {
            if (model == null) 
            {
                LoggingServices.Instance.WriteLine<Task>(@"SavePreferences. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(model)); 
            }
            if (string.IsNullOrEmpty(dbPath)) { dbPath = _strDBName; }
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var Col = db.GetCollection<PreferencesTable>("PreferencesTable");
                var result = Col.FindOne(x => x.Name == model.Name);
                if (result == null || result.Id <= 0) 
                {
                    var InsertResult = Col.Insert(model);
                }
                else 
                {
                    result.Name = model.Name;
                    result.Value = model.Value;
                    var UpdateResult = Col.Update(result);
                    bool Ensured = Col.EnsureIndex(x => x.Name, false);  
                }
                return;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PreferencesTable>(@"SavePreferences Failed: " + ex.Message + ex.InnerException + @" " + ex.StackTrace, LogLevel.Error);
                return;
            } 
        }

        #endregion

        #region Application Update
        /// <summary>
        /// Inserts or updates an update record keyed by Name, copying version, description,
        /// download and notification fields onto an existing row. Database errors are logged and
        /// swallowed; only a null model throws.
        /// </summary>
        public async Task SaveUpdateModelAsync(string dbPathName, UpdateModel model)
        {
            if (model == null) 
            {
                LoggingServices.Instance.WriteLine<Task>(@"SaveProgramInfoAsync. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(model)); 
            }
            int tempId = 0;
            try
            {
                using var db = new LiteDatabase(await GetConnectionStringAsync());
                var updateCol = db.GetCollection<UpdateModel>("UpdateModel");
                var result = updateCol.FindOne(x => x.Name == model.Name);
                if (result == null || result.Id <= 0)
                {
                    BsonValue Insertresult = updateCol.Insert(model);
                }
                else
                {
                    result.Name = model.Name;
                    result.Type = model.Type;
                    result.ReleaseDate = model.ReleaseDate;
                    result.CurrentVersion = model.CurrentVersion;
                    result.NewVersion = model.NewVersion;
                    result.ShortDescription = model.ShortDescription;
                    result.FullDescription = model.FullDescription;
                    result.DownloadURL = model.DownloadURL;
                    result.IsCurrent = model.IsCurrent;
                    result.ShowNotification = model.ShowNotification;
                    bool UpdatedReult = updateCol.Update(result);
                    bool Ensured = updateCol.EnsureIndex(x => x.Name, false);
                }
                return;
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<DataAccess>(@"SaveUpdateModel. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// Sets ShowNotification on the update record whose NewVersion equals version; when none
        /// matches nothing is written. There is no try block here, so database errors reach the
        /// caller.
        /// </summary>
        public async Task SaveUpdateNotificationAsync(int showNotification, string version)
        {
            using var db = new LiteDatabase(await GetConnectionStringAsync());
            var updateCol = db.GetCollection<UpdateModel>("UpdateModel");
            var result = updateCol.FindOne(x => x.NewVersion == version);
            if (result != null && result.Id > 0)
            {
                result.ShowNotification = showNotification;
                bool UpdatedReult = updateCol.Update(result);
                bool Ensured = updateCol.EnsureIndex(x => x.Name, false);
            }
        }

        #endregion

        #region Storage LiteDB Migration
        /// <summary>
        /// Runs the migration steps in order when IsMigrationNeededAsync says so. The game model
        /// step's result feeds the program table step, so those two must keep this order. A step
        /// that throws skips all later steps and MigrationDoneAsync, so the LiteDBMigration flag
        /// stays unset and the migration is tried again on a later start. The exception is logged
        /// here, not rethrown.
        /// </summary>
        public async Task ProcessLiteDBMigrationAsync()
        {
            try
            {
                bool bResult = await IsMigrationNeededAsync();
                if (bResult)
                {
                    await ProcessTELVIRIXConfigurationMigrationAsync();
                    var lstTelvirixGameDetection = await ProcessTELVIRIXGameModelMigrationAsync();
                    await ProcessProgramTableMigrationAsync(lstTelvirixGameDetection);
                    await ProcessProfileTableMigrationAsync();
                    await ProcessProgramGameAssetInfoMigrationAsync();
                    await ProcessCaptureStreamingTableMigrationAsync();
                    await ProcessHotKeyTableMigrationAsync();
                    await ProcessPreferencesMigrationAsync();
                    await ProcessDisplayColorAsync();
                    await ProcessVideoTableAsync();
                    await MigrationDoneAsync();
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<string>(@"ProcessMigration. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Decides from the two database files and a preference whether to migrate. No old
        /// MIVOVEXApp.db gives false; an old file with no IGCCApp.db gives true. With both files
        /// present, a LiteDBMigration row parsing to true gives false; any other stored value is
        /// rewritten as false and gives true, and no row at all (Id 0) also gives true. Any
        /// exception is logged and gives false, so a failed check skips the migration.
        /// </summary>
        private async Task<bool> IsMigrationNeededAsync()
        {
            try
            {
                //app path
                string newDBPathFile = System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Path, @"IGCCApp.db");
                string oldDBPathFile = System.IO.Path.Combine(ApplicationData.Current.LocalFolder.Path, @"MIVOVEXApp.db");

                if (!System.IO.File.Exists(oldDBPathFile)) { return await Task.FromResult(false); }
                if (System.IO.File.Exists(oldDBPathFile) && !System.IO.File.Exists(newDBPathFile)) { return await Task.FromResult(true); }
                var litedbMigrationPref = await GetPreferencesSettingAsync(@"LiteDBMigration");
                if (litedbMigrationPref is not null && litedbMigrationPref.Id > 0)
                {
                    var bLiteDBMigrationPref = false;
                    // bool.TryParse accepts "True" in any letter case, which is what bool.ToString
                    // with the invariant culture writes; an unparsable value leaves false and
                    // counts as not migrated.
                    _ = bool.TryParse(litedbMigrationPref.Value, out bLiteDBMigrationPref);

                    if (bLiteDBMigrationPref) { return await Task.FromResult(false); }
                    else
                    {
                        PreferencesTable preferencesTable = new() { Name = @"LiteDBMigration", Value = false.ToString(System.Globalization.CultureInfo.InvariantCulture) };
                        await SavePreferencesAsync(preferencesTable);
                        return await Task.FromResult(true);
                    }
                }
                return await Task.FromResult(true);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<string>(@"IsMigrationNeededAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }            
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Marks the migration complete so IsMigrationNeededAsync returns false on later runs, and
        /// resets TELVIRIX3MigrationDone to false.
        /// </summary>
        private async Task MigrationDoneAsync()
        {
            // Errors are only logged, so if the first save fails the flag is not set and the next
            // start migrates again.
            try
            {
                //update TELVIRIX DB preferences
                PreferencesTable preferencesTable = new() { Name = @"LiteDBMigration", Value = true.ToString(System.Globalization.CultureInfo.InvariantCulture) };
                await SavePreferencesAsync(preferencesTable);

                //set TELVIRIX v3 migration done reset
                PreferencesTable preferencesTable1 = new() { Name = @"TELVIRIX3MigrationDone", Value = false.ToString(System.Globalization.CultureInfo.InvariantCulture) };
                await SavePreferencesAsync(preferencesTable1);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<string>(@"MigrationDoneAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies each TELVIRIX configuration row into the new store; a null or empty list copies
        /// nothing, and any failure is rethrown so the caller stops the migration.
        /// </summary>
        private async Task ProcessTELVIRIXConfigurationMigrationAsync()
        {
            try
            {
                var lstTELVIRIXConfigurations = await GetAllTELVIRIXConfigurationAsync();
                if (lstTELVIRIXConfigurations is not null && lstTELVIRIXConfigurations.Count > 0)
                {
                    foreach (TELVIRIXConfigurationTable item in lstTELVIRIXConfigurations)
                    {
                        await SetTELVIRIXConfigurationAsync(item);

                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(@"ProcessTELVIRIXConfigurationMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Stores a game table row for each detection model, copying TitleId, ExecutableLocation
        /// and ActionArguments, and returns the same list for the program table step. Returns null
        /// when there are no models; ProcessProgramTableMigrationAsync handles null by saving rows
        /// without a path lookup.
        /// </summary>
        private async Task<List<TELVIRIXGameDetectionModel>> ProcessTELVIRIXGameModelMigrationAsync()
        {
            try
            {
                var lstTelvirixGameDetection = await MigrationGetDetectionModelsAsync();
                if (lstTelvirixGameDetection is not null && lstTelvirixGameDetection.Count > 0)
                {
                    foreach (TELVIRIXGameDetectionModel item in lstTelvirixGameDetection)
                    {
                        TELVIRIXGameTable telvirixGameTable = new TELVIRIXGameTable()
                        {
                            TitleId = item.TitleId,
                            ExecutableLocation = item.ExecutableLocation,
                            ActionArguments = item.ActionArguments
                        };
                        await SetTELVIRIXGameModelAsync(telvirixGameTable);
                    }

                    return await Task.FromResult(lstTelvirixGameDetection);
                }
            }
            catch (Exception ex)
            {
                // Rethrowing stops ProcessLiteDBMigrationAsync before MigrationDoneAsync, so the
                // whole migration runs again on the next start.
                throw new Exception(@"ProcessTELVIRIXGameModelMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }
            return null;
        }

        /// <summary>
        /// Copies program rows, filling ExecutablePath from the detection model whose TitleId
        /// equals the row's TELVIRIXGameID parsed as an int.
        /// </summary>
        private async Task ProcessProgramTableMigrationAsync(List<TELVIRIXGameDetectionModel> detectionModels)
        {
            try
            {
                var lstProgramTables = await MigrationGetProgramTablesAsync();
                if (lstProgramTables is not null && lstProgramTables.Count > 0)
                {
                    foreach (ProgramTable item in lstProgramTables)
                    {
                        int titleId = default;
                        // Rows whose TELVIRIXGameID is not an integer, or with no detection list, are
                        // saved without a path lookup.
                        if(detectionModels is not null && detectionModels.Count > 0 && int.TryParse(item.TELVIRIXGameID, out titleId))
                        { 
                            // Example: TELVIRIXGameID "42" parses to 42, and the first detection
                            // model with TitleId 42 supplies the path; with no such model
                            // ExecutablePath keeps its old value.
                            var result = detectionModels.Find(x => x.TitleId == titleId);
                            if (result is not null)
                            {
                                // ExecutableLocation is stored encrypted in the detection model,
                                // so it is decrypted before being set as the program's path.
                                item.ExecutablePath = DataProtection.Decrypt(result.ExecutableLocation);
                            }
                        }
                        // Each row is saved whether or not a path was found.
                        await SaveProgramInfoAsync(item);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(@"ProcessProgramTableMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies each program profile row into the new store through SaveProfileTableAsync; an
        /// empty or null list copies nothing. Any failure is rethrown with this method's name so
        /// the caller stops the migration.
        /// </summary>
        private async Task ProcessProfileTableMigrationAsync()
        {
            try
            {
                var lstProfileTables = await MigrationGetAllProfileTableAsync();
                if (lstProfileTables is not null && lstProfileTables.Count > 0)
                {
                    foreach (ProgramProfileTable item in lstProfileTables)
                    {
                        await SaveProfileTableAsync(item);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(@"ProcessProfileTableMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies each game graphics asset row into the new store through
        /// SaveProgramGameAssetInfoAsync. An empty or null list copies nothing, and any failure is
        /// rethrown with this method's name so the migration stops before it is marked done.
        /// </summary>
        private async Task ProcessProgramGameAssetInfoMigrationAsync()
        {
            try
            {
                var lstProgramGameAssetInfo = await MigrationGameGraphicsAssetsInfoModelsAsync();
                if (lstProgramGameAssetInfo is not null && lstProgramGameAssetInfo.Count > 0)
                {
                    foreach (ProgramGraphicsAssetsTable item in lstProgramGameAssetInfo)
                    {
                        await SaveProgramGameAssetInfoAsync(item);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(@"ProcessProgramGameAssetInfoMigrationAsync. Exception:" + ex.Message + ex.InnerException);
            }
            await Task.CompletedTask;
        }



        #endregion







        #endregion IDataAccess
    }
}
