/*
 * Persists game, program, profile and capture-settings records to a LiteDB database for the
 * DataAccess class. Every method opens its own LiteDatabase from GetConnectionStringAsync, works
 * on one or two named collections, and disposes it before returning, so no database handle is
 * shared between calls. Most saves look up a stored document by a natural key such as title id,
 * name, asset pair, profile name or incoming id; they insert when nothing with a positive Id
 * matches, and otherwise copy fields onto the stored document or replace it. Program, asset and
 * capture paths and capture names are encrypted with DataProtection before storage. Active-profile
 * and active-capture flags are set by first clearing them on every candidate.
 */
using MIVOVEX.DataAccessLibrary.Util;
using LiteDB;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Util;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MIVOVEX.DataAccessLibrary
{
    public partial class DataAccess : IDataAccess
    {
        /// <summary>
        /// Upserts a game entry by TitleId. A new title stores the whole model. An existing title
        /// only has ExecutableLocation and ActionArguments overwritten, so any other stored fields
        /// keep their first-saved values.
        /// </summary>
        public async Task SetTELVIRIXGameModelAsync(TELVIRIXGameTable model)
        {
            // A null model is logged and then rethrown as ArgumentNullException before any
            // database is opened.
            if (model == null)
            {
                LoggingServices.Instance.WriteLine<Task>("SetTELVIRIXGameModelAsync. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(model));
            }

            try
            {
                // The using block disposes the database on every exit path, including the rethrow
                // below.
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var query = database.GetCollection<TELVIRIXGameTable>("TELVIRIXGameTable");

                    var nRecord = query.FindOne(x => x.TitleId == model.TitleId);

                    // A record whose Id is zero or negative is treated as missing, so the model is
                    // inserted as a new document.
                    if (nRecord == null || nRecord.Id <= 0)
                    {
                        var nResult = query.Insert(model);
                    }
                    else
                    {
                        nRecord.ExecutableLocation = model.ExecutableLocation;
                        nRecord.ActionArguments = model.ActionArguments;

                        var nResult = query.Update(nRecord);

                        // EnsureIndex only creates the TitleId index if it does not exist yet.
                        // Because it runs only on the update path, a collection that has only ever
                        // seen inserts has no such index.
                        query.EnsureIndex(x => x.TitleId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure in a plain Exception whose message is the original message
                // with the inner exception's text appended. The original exception type and stack
                // trace are not carried over.
                throw new Exception(ex.Message + ex.InnerException);
            }
        }

        /// <summary>
        /// Stores game info keyed by TitleId and returns that TitleId. The caller's model is both
        /// the key source and the stored document.
        /// </summary>
        public async Task<int> SaveTELVIRIXGameInfoAsync(TELVIRIXGameInfoModel model, string strDBPath = null)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            int retVal = 0;
            try
            {
                // A non-empty strDBPath is written to the _strDBName field, and it stays set on
                // this instance after the call returns.
                if (!string.IsNullOrEmpty(strDBPath))
                {
                    _strDBName = strDBPath;
                }

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    // Upsert with an explicit id inserts when no document has that id and replaces
                    // it otherwise. A TitleId of 5, for example, always maps to the same single
                    // document.
                    database.GetCollection<TELVIRIXGameInfoModel>("TELVIRIXGameInfoModel").Upsert(model.TitleId, model);
                    retVal = model.TitleId;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(retVal);
        }

        /// <summary>
        /// Saves one graphics asset, matching on the TitleId and AssetId pair. Returns true once
        /// the insert or update has run, and rethrows any failure.
        /// </summary>
        public async Task<bool> SaveProgramGameAssetInfoAsync(ProgramGraphicsAssetsTable model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            bool success = false;

            try
            {
                ProgramGraphicsAssetsTable infoModel = new ProgramGraphicsAssetsTable();
                // This assignment makes infoModel the caller's own object, so the freshly
                // constructed instance is discarded. The encryption on the next line therefore
                // also rewrites model.AssetPath for the caller.
                infoModel = model;
                infoModel.AssetPath = DataProtection.Encrypt(model.AssetPath);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<ProgramGraphicsAssetsTable>("ProgramGraphicsAssetsTable");

                    // The lookup still reads model.TitleId and model.AssetId. These are the same
                    // values as infoModel, because both names refer to one object.
                    var nRecord = collection.FindOne(x => x.TitleId == model.TitleId && x.AssetId == model.AssetId);

                    if (nRecord == null || nRecord.Id <= 0)
                    {
                        var nResult = collection.Insert(infoModel);
                    }
                    else
                    {
                        // Copies the four asset fields, with the path already encrypted, onto the
                        // stored record so that its Id is preserved for Update.
                        nRecord.AssetId = infoModel.AssetId;
                        nRecord.TitleId = infoModel.TitleId;
                        nRecord.Version = infoModel.Version;
                        nRecord.AssetPath = infoModel.AssetPath;

                        var nResult = collection.Update(nRecord);

                        collection.EnsureIndex(x => x.Id);
                    }
                    success = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(success);
        }

        /// <summary>
        /// Upserts the version record keyed by its Configuration string, so each configuration name
        /// has at most one stored version.
        /// </summary>
        public async Task<bool> SaveTelvirixVersionAsync(TELVIRIXVersionModel model)
        {
            if (model == null)
            {
                // Null input is logged at Error level and then thrown as ArgumentNullException.
                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveTelvirixVersion. Null", LogLevel.Error);
                throw new ArgumentNullException(nameof(model));
            }
            bool success = false;
            try
            {
                // Keyed by the configuration name, like the legacy TelvirixVersion table.
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    database.GetCollection<TELVIRIXVersionModel>("TELVIRIXVersionModel").Upsert(model.Configuration, model);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }
            return await Task.FromResult(success);
        }

        /// <summary>
        /// Creates or updates a program and returns its Id, or 0 when the input is null, has a
        /// negative Id, or an exception is caught. Exceptions are logged here and not rethrown. The
        /// caller's object is modified in place: both paths are encrypted and Id and date fields
        /// are set.
        /// </summary>
        public async Task<int> SaveProgramInfoAsync(ProgramTable programValues)
        {
            int ProgramId = 0;

            if (programValues == null || programValues.Id < 0)
            {
                return await Task.FromResult(ProgramId);
            }

            try
            {
                var ProgramValuesToProcess = new ProgramTable();
                // ProgramValuesToProcess now refers to programValues itself, so the encrypted
                // paths below are written back into the caller's object.
                ProgramValuesToProcess = programValues;

                // Empty or null paths are stored as null rather than encrypted. For example, an
                // empty IconSourcePath becomes null while a set one becomes its
                // DataProtection.Encrypt output.
                ProgramValuesToProcess.IconSourcePath = (string.IsNullOrEmpty(programValues.IconSourcePath)) ? null : DataProtection.Encrypt(programValues.IconSourcePath);
                ProgramValuesToProcess.ExecutablePath = (string.IsNullOrEmpty(programValues.ExecutablePath)) ? null : DataProtection.Encrypt(programValues.ExecutablePath);

                // One timestamp string is taken for the whole save, so CreatedDate and
                // ModifiedDate are identical on an insert.
                string dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<ProgramTable>("ProgramTable");

                    // The first match is by program name. If no name matches, the executable path
                    // is tried next.
                    var nRecord = collection.FindOne(x => x.Name == ProgramValuesToProcess.Name);

                    if (nRecord == null)
                    {
                        // Decrypting the value just encrypted above recovers the plain executable
                        // path, which is needed to compare it with other stored paths.
                        var exePath = DataProtection.Decrypt(ProgramValuesToProcess.ExecutablePath);

                        if (!string.IsNullOrEmpty(exePath))
                        {
                            // LiteDB cannot translate a predicate that decrypts, so every stored path
                            // is decrypted and compared here.
                            nRecord = collection.FindAll().FirstOrDefault(x => DataProtection.Decrypt(x.ExecutablePath) == exePath);
                        }
                    }

                    // Reached with either the name match, the path match, or nothing. Only a
                    // record with a positive Id counts as existing.
                    if (nRecord == null || nRecord.Id <= 0)
                    {
                        ProgramValuesToProcess.CreatedDate = dateTimeStamp;
                        ProgramValuesToProcess.ModifiedDate = dateTimeStamp;

                        var nResult = collection.Insert(ProgramValuesToProcess);

                        // Insert returns the new document id as a BsonValue, which converts to int
                        // here. That new Id is returned to the caller.
                        ProgramId = nResult;
                    }
                    else
                    {
                        // The incoming object takes over the stored Id, and Update then replaces
                        // the whole stored document with it. CreatedDate is therefore whatever the
                        // caller's object carries.
                        ProgramValuesToProcess.Id = nRecord.Id;
                        ProgramValuesToProcess.ModifiedDate = dateTimeStamp;

                        var nResult = collection.Update(ProgramValuesToProcess);

                        collection.EnsureIndex(x => x.Name);

                        ProgramId = nRecord.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers see the ProgramId value reached
                // before the exception, usually 0.
                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveProgramInfoAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }

            return ProgramId;
        }

        /// <summary>
        /// Renames the program whose stored Name equals programValues.Name. A null argument is
        /// thrown inside the try, so it ends up logged and returned as false.
        /// </summary>
        public async Task<bool> UpdateGameNameAsync(ProgramTable programValues, string name)
        {
            try
            {
                // success starts as true, so the method returns true even when no program with
                // that name exists. It returns false only on a caught exception.
                bool success = true;
                if (programValues == null)
                {
                    throw new ArgumentNullException();
                }
                string dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<ProgramTable>("ProgramTable");

                    // The match is on the old name carried by programValues. The new name comes
                    // from the separate name argument.
                    var nRecord = collection.FindOne(x => x.Name == programValues.Name);

                    if (nRecord != null && nRecord.Id > 0)
                    {
                        nRecord.Name = name;
                        nRecord.ModifiedDate = dateTimeStamp;

                        var nResult = collection.Update(nRecord);

                        collection.EnsureIndex(x => x.Name);
                        success = true;
                    }
                }

                return await Task.FromResult(success);
            }
            catch (Exception ex)
            {
                // Errors are logged at Info level and reported as false instead of being rethrown.
                LoggingServices.Instance.WriteLine<string>("UpdateGameName - " + ex.Message + ex.InnerException, LogLevel.Info);

                return await Task.FromResult(false);
            }
        }

        /// <summary>
        /// Sets a program's icon path, looked up by name, and returns true only when a matching
        /// record with a positive Id was updated.
        /// </summary>
        public async Task<bool> UpdateGameArtAsync(ProgramTable programValues, string targetpath)
        {
            try
            {
                bool success = false;
                if (programValues == null)
                {
                    throw new ArgumentNullException();
                }
                string dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<ProgramTable>("ProgramTable");

                    var nRecord = collection.FindOne(x => x.Name == programValues.Name);

                    if (nRecord != null && nRecord.Id > 0)
                    {
                        // The target path is encrypted unconditionally, unlike in
                        // SaveProgramInfoAsync, which stores null for empty paths.
                        nRecord.IconSourcePath = DataProtection.Encrypt(targetpath);
                        nRecord.ModifiedDate = dateTimeStamp;

                        var nResult = collection.Update(nRecord);

                        collection.EnsureIndex(x => x.Name);

                        success = true;
                    }
                }
                return await Task.FromResult(success);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<string>("UpdateGameName - " + ex.Message + ex.InnerException, LogLevel.Info);
                return await Task.FromResult(false);
            }
        }

        /*
         Profile Methods
         */

        public async Task SaveProfileTableAsync(ProgramProfileTable profileTable)
        {
            // Stores the profile as given with Upsert, which inserts or replaces by the document's
            // own Id. The timestamp computed below is not applied to the document.
            if (profileTable == null)
            {
                throw new ArgumentNullException(nameof(profileTable));
            }

            try
            {
                string dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<ProgramProfileTable>("ProgramProfileTable");

                    var nResult = collection.Upsert(profileTable);


                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers cannot tell whether the profile
                // was saved.
                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveProfileTableAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Makes sure the program exists, creating it through SaveProgramInfoAsync if needed, then
        /// inserts or updates the profile for that program. Returns both Ids, and on a caught
        /// exception returns whatever Ids were filled in so far.
        /// </summary>
        public async Task<ProgramProfileIds> SaveSettingsAsync(ProgramTable programsData, ProgramProfileTable profileTable)
        {
            if (profileTable == null)
            {
                throw new ArgumentNullException(nameof(profileTable));
            }
            ProgramProfileIds programProfileIds = new ProgramProfileIds();
            try
            {
                string dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collectionPrograms = database.GetCollection<ProgramTable>("ProgramTable");
                    var recordProgram = collectionPrograms.FindOne(x => x.Name == programsData.Name);
                    // A missing program, or one with an Id that is not positive, gives -1, which
                    // sends the save through SaveProgramInfoAsync.
                    int programId = (recordProgram != null && recordProgram.Id > 0) ? recordProgram.Id : -1;
                    if (programId <= 0)
                    {
                        // SaveProgramInfoAsync opens its own database connection while this one is
                        // still open. It returns 0 on failure, and that 0 would then be used as
                        // the profile's ProgramId.
                        programId = await SaveProgramInfoAsync(programsData);
                    }
                    programProfileIds.ProgramId = programId;

                    var collection = database.GetCollection<ProgramProfileTable>("ProgramProfileTable");

                    // A profile is identified by the pair of program Id and profile name, so the
                    // same profile name may exist under different programs.
                    var record = collection.FindOne(x => x.ProgramId == programId && x.ProfileName == profileTable.ProfileName);

                    if (record == null || record.Id <= 0)
                    {
                        profileTable.CreatedDate = dateTimeStamp;
                        profileTable.ProgramId = programId;
                        profileTable.ModifiedDate = dateTimeStamp;
                        var nResult = collection.Insert(profileTable);
                        // The Insert result is read as a 32-bit integer to report the new profile
                        // Id.
                        programProfileIds.ProfileId = nResult.AsInt32;
                    }
                    else
                    {
                        // Reusing the stored Id lets Update replace the existing document with the
                        // caller's profile object, which is also modified here.
                        profileTable.Id = record.Id;
                        profileTable.ModifiedDate = dateTimeStamp;
                        profileTable.ProgramId = programId;

                        var nResult = collection.Update(profileTable);

                        programProfileIds.ProfileId = record.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveProgramInfoAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error);
            }

            return await Task.FromResult(programProfileIds);
        }

        /// <summary>
        /// Marks one profile as the program's active profile and records the optimization flag on
        /// the program. Returns false only when either Id is 0. It returns true when a record is
        /// not found and nothing changes.
        /// </summary>
        public async Task<bool> SaveActiveProfileAsync(int programId, int profileId, bool isIntelOptimized)
        {
            if (programId == 0 || profileId == 0)
                return false;

            try
            {
                string dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collectionProfiles = database.GetCollection<ProgramProfileTable>("ProgramProfileTable");
                    // The profile is looked up by Id alone. The clearing loop below covers only
                    // profiles whose ProgramId equals programId.
                    var recordProfile = collectionProfiles.FindOne(x => x.Id == profileId);
                    if (recordProfile != null && recordProfile.Id > 0)
                    {
                        var collectionPrograms = database.GetCollection<ProgramTable>("ProgramTable");
                        var recordProgram = collectionPrograms.FindOne(x => x.Id == programId);
                        if (recordProgram != null && recordProgram.Id > 0)
                        {
                            // Every profile of the program is cleared first, and the chosen
                            // profile is set afterwards. If the order were reversed, the clearing
                            // pass would overwrite the new active flag whenever the chosen profile
                            // belongs to this program.
                            var recordsToRemoveActiveStatus = collectionProfiles.Find(x => x.ProgramId == programId).ToList();
                            foreach (var record in recordsToRemoveActiveStatus)
                            {
                                record.ModifiedDate = dateTimeStamp;
                                record.IsActive = 0;

                                var nResult = collectionProfiles.Update(record);

                                collectionProfiles.EnsureIndex(x => x.Id);
                            }

                            recordProfile.ModifiedDate = dateTimeStamp;
                            // recordProfile is a separate instance loaded before the loop, so it
                            // still needs this explicit IsActive = 1 update.
                            recordProfile.IsActive = 1;

                            var nResult2 = collectionProfiles.Update(recordProfile);

                            collectionProfiles.EnsureIndex(x => x.Id);

                            // The program's ActiveProfileId and IsIntelOptimized are stored as
                            // ints (1 or 0) alongside the profile flags.
                            recordProgram.ActiveProfileId = profileId;
                            recordProgram.IsIntelOptimized = isIntelOptimized ? 1 : 0;
                            recordProgram.ModifiedDate = dateTimeStamp;

                            var nResult3 = collectionPrograms.Update(recordProgram);

                            collectionPrograms.EnsureIndex(x => x.Id);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Unlike most methods here, this rethrow keeps the original inner exception as the
                // new exception's InnerException.
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Refreshes only the program's ModifiedDate. Returns true whether or not a program with
        /// that Id was found.
        /// </summary>
        public async Task<bool> UpdateProgramTableDateAsync(int programId)
        {
            try
            {
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                    var collectionPrograms = database.GetCollection<ProgramTable>("ProgramTable");
                    var recordProgram = collectionPrograms.FindOne(x => x.Id == programId);
                    if (recordProgram != null && recordProgram.Id > 0)
                    {
                        recordProgram.ModifiedDate = dateTimeStamp;

                        var nResult = collectionPrograms.Update(recordProgram);

                        collectionPrograms.EnsureIndex(x => x.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }

            return true;
        }

        /// <summary>
        /// Renames a profile found by Id and returns true whether or not it existed. Failures are
        /// rethrown with the inner exception's text appended to the message.
        /// </summary>
        public async Task<bool> SaveProfileNameAsync(int profileId, string newName)
        {
            try
            {
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var dateTimeStamp = DateTimeUtil.Datetime(DateTime.Now);

                    var collectionProfiles = database.GetCollection<ProgramProfileTable>("ProgramProfileTable");
                    var recordProfile = collectionProfiles.FindOne(x => x.Id == profileId);
                    if (recordProfile != null && recordProfile.Id > 0)
                    {
                        recordProfile.ProfileName = newName;
                        recordProfile.ModifiedDate = dateTimeStamp;

                        var nResult = collectionProfiles.Update(recordProfile);
                        
                        collectionProfiles.EnsureIndex(x => x.ProfileName);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }

            return true;
        }

        // Capture Settings
        public async Task<int> SaveCaptureSettingsAsync(CaptureSettingsTable captureTable, int incomingId = 0)
        {
            if (captureTable == null)
            {
                throw new ArgumentNullException(nameof(captureTable));
            }

            int nprofileId = -1;

            try
            {
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<CaptureSettingsTable>("CaptureSettingsTable");

                    var nCaptureProfile = new CaptureSettingsTable();
                    // nCaptureProfile is the caller's captureTable itself, so the encryption below
                    // changes the caller's Name and StreamURL.
                    nCaptureProfile = captureTable;
                    nCaptureProfile.Name = DataProtection.Encrypt(captureTable.Name);
                    // An empty StreamURL is stored as String.Empty rather than encrypted. Name is
                    // encrypted even when it is empty.
                    nCaptureProfile.StreamURL = (String.IsNullOrEmpty(captureTable.StreamURL)) ? String.Empty : DataProtection.Encrypt(captureTable.StreamURL);

                    // An existing profile is found by the Id it is saved under.
                    var nRecord = collection.FindOne(x => x.Id == incomingId);

                    // An incomingId of 0 or less always inserts, even if a record with Id 0
                    // happened to match. For example, incomingId 0 inserts and returns the new Id,
                    // while incomingId 7 with a stored record 7 goes to the update path.
                    if (incomingId <= 0 || nRecord == null || nRecord.Id <= 0)
                    {
                        var nResult = collection.Insert(nCaptureProfile);
                        nprofileId = nResult;
                    }
                    else
                    {
                        // The update is keyed by the Id already on captureTable.
                        var nResult = collection.Update(nCaptureProfile);

                        collection.EnsureIndex(x => x.Name);

                        // The returned Id is the one found by incomingId. The Update above used
                        // the Id already on captureTable.
                        nprofileId = nRecord.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }

            return await Task.FromResult(nprofileId);
        }

        /// <summary>
        /// Makes one capture setting the only active one across the whole collection. Returns false
        /// when no setting has that Id.
        /// </summary>
        public async Task<bool> SaveActiveCaptureSettingAsync(int Id)
        {
            bool bResult = false;
            try
            {
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<CaptureSettingsTable>("CaptureSettingsTable");

                    var nRecordForSetting = collection.FindOne(x => x.Id == Id);

                    if (nRecordForSetting != null)
                    {
                        // Every capture setting is reset, not only those related to the target,
                        // before the target is set active.
                        var nRecordForResettingActive = collection.FindAll().ToList();

                        foreach (var nRecord in nRecordForResettingActive)
                        {
                            nRecord.IsActive = 0;
                            var nResult = collection.Update(nRecord);
                            collection.EnsureIndex(x => x.Id);
                        }

                        // nRecordForSetting was loaded before the reset loop, so this separate
                        // update is needed to leave the target with IsActive = 1.
                        nRecordForSetting.IsActive = 1;
                        var nResult2 = collection.Update(nRecordForSetting);
                        collection.EnsureIndex(x => x.Id);

                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }

            return await Task.FromResult(bResult);
        }

        /// <summary>
        /// Renames a capture setting found by Id and stores the new name encrypted, matching how
        /// SaveCaptureSettingsAsync stores names. Returns true only when a record with a positive
        /// Id was updated.
        /// </summary>
        public async Task<bool> RenameCaptureProfileSettingNameAsync(int Id, string NewName)
        {
            bool bResult = false;
            try
            {
                using (LiteDatabase database = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var collection = database.GetCollection<CaptureSettingsTable>("CaptureSettingsTable");

                    var nRecordForSetting = collection.FindOne(x => x.Id == Id);

                    if (nRecordForSetting != null && nRecordForSetting.Id > 0)
                    {
                        nRecordForSetting.Name = DataProtection.Encrypt(NewName);

                        var nResult = collection.Update(nRecordForSetting);

                        collection.EnsureIndex(x => x.Name);

                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.InnerException);
            }

            return await Task.FromResult(bResult);
        }
    }
}
