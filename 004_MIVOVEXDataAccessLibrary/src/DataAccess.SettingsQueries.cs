/*
 * Reads stored capture, video, display, hotkey and preference settings from two stores and hands
 * them back as model objects. The non-migration readers open a LiteDB database through
 * GetConnectionStringAsync and scan a whole collection. The Migration readers open a SQLite file
 * named by _strDBFName plus _strDBName and map each row by column position. Name, StreamURL and
 * Type values pass through DataProtection.Decrypt on the way out, while other text fields are
 * returned as stored. Failures are logged through LoggingServices rather than thrown in most
 * paths, so callers get an empty list, a partly filled list, or a default object instead of an
 * exception.
 */
using LiteDB;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.DataAccess.Interface;
using ML.CommonLibrary.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.DataAccessLibrary
{
    /// <summary>
    /// Interface from ML.CommonLibrary.Model.DataAccess.Interface
    /// </summary>
    public partial class DataAccess : IDataAccess
    {
        #region Capture Setting

        /// <summary>
        /// Get an active capture setting Id and state for the given name
        /// </summary>
        /// <returns>Active capture setting</returns>
        public async Task<CaptureSettingsActive> GetCaptureSettingIdAsync(string name)
        {
            var setting = new CaptureSettingsActive();
            try
            {
                setting = new CaptureSettingsActive();

                // A new LiteDatabase is opened for each call and disposed when the using block
                // ends, so nothing is held open between lookups.
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    //Initialize Collection
                    var entry = db.GetCollection<CaptureSettingsTable>("CaptureSettingsTable");
                    // Names are compared only after decryption, so the lookup cannot filter in the
                    // query and instead walks every document in the collection.
                    var dbData = entry.FindAll();
                    if (dbData != null)
                    {
                        foreach (var items in dbData)
                        {
                            // Ordinal comparison is case-sensitive, so "Main" does not match
                            // "main". The loop does not stop at a match, so if two documents
                            // decrypt to the same name, the later one's Id and IsActive are the
                            // ones returned. If nothing matches, both fields keep the defaults of
                            // the new CaptureSettingsActive.
                            if (string.Compare(DataProtection.Decrypt(items.Name), name, StringComparison.Ordinal) == 0)
                            {
                                setting.ID = items.Id;
                                setting.isActive = items.IsActive;
                            }
                        }
                    }
                    else
                        LoggingServices.Instance.WriteLine<CaptureSettingsTable>("GetCaptureSettingIdAsync. Record not found", LogLevel.Warning, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by Decrypt, is logged and swallowed. The
                // method then returns whatever the setting held at that point, which may already
                // carry values from an earlier match.
                LoggingServices.Instance.WriteLine<CaptureSettingsTable>("GetCaptureSettingIdAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            // Task.FromResult only wraps the finished value; no further work runs here.
            return await Task.FromResult(setting);
        }


        /// <summary>
        /// Get ALL Capture settings ONLY in SQLite format.
        /// This is the same as MigrationGetAllVideoSettingsAsync
        /// </summary>
        /// <returns>List of Capture settings</returns>
        public async Task<List<CaptureSettingsTable>> MigrationGetAllCaptureSettingsAsync()
        {
            var captureSettings = new List<CaptureSettingsTable>();

            // The SQLite connection string is the plain concatenation of _strDBFName and
            // _strDBName.
            using (var db = new Microsoft.Data.Sqlite.SqliteConnection($"{_strDBFName}{_strDBName}"))
            {
                await db.OpenAsync();

                // Each column's position in this SELECT is the ordinal read below, so any change
                // to the list must be matched in the GetInt32/GetString indexes.
                using (SqliteCommand selectCommand = new SqliteCommand()
                {
                    Connection = db,
                    CommandText = "SELECT Id, Name, IsActive, Type, EnableMouse, Width, Height, Bitrate, FPS," +
                    "EnableStreaming, StreamURL, FolderPath, FileName, Format," +
                    "EnableScreenCapture, DesktopToCapture," +
                    "EnableAudioCapture, AudioBitrate," +
                    "AudioDeviceName, CaptureType FROM CaptureAndStreamingTable"
                })
                {
                    // Only SqliteException is caught here, and OpenAsync sits outside this try.
                    // Other exception types, and failures while opening, reach the caller, because
                    // this method has no outer catch. Rows added before a SqliteException stay in
                    // the returned list.
                    try
                    {
                        using (SqliteDataReader query = await selectCommand.ExecuteReaderAsync())
                        {
                            while (query.Read())
                            {
                                var row = new CaptureSettingsTable();

                                // None of these twenty reads checks IsDBNull, so the code expects
                                // every column of every row to hold a value.
                                row.Id = query.GetInt32(0);
                                // Only Name and StreamURL are decrypted; FolderPath, FileName and
                                // AudioDeviceName are copied exactly as stored.
                                row.Name = DataProtection.Decrypt(query.GetString(1));
                                row.IsActive = query.GetInt32(2);
                                row.Type = query.GetString(3);
                                row.EnableMouse = query.GetInt32(4);
                                row.Width = query.GetInt32(5);
                                row.Height = query.GetInt32(6);
                                row.Bitrate = query.GetInt32(7);
                                row.FPS = query.GetInt32(8);
                                row.EnableStreaming = query.GetInt32(9);
                                row.StreamURL = DataProtection.Decrypt(query.GetString(10));
                                row.FolderPath = query.GetString(11);
                                row.FileName = query.GetString(12);
                                row.Format = query.GetInt32(13);
                                row.EnableScreenCapture = query.GetInt32(14);
                                row.DesktopToCapture = query.GetInt32(15);
                                row.EnableAudioCapture = query.GetInt32(16);
                                row.AudioBitrate = query.GetInt32(17);
                                row.AudioDeviceName = query.GetString(18);
                                row.CaptureType = query.GetInt32(19);

                                captureSettings.Add(row);
                            }
                        }
                    }
                    catch (SqliteException ex)
                    {
                        LoggingServices.Instance.WriteLine<SqliteConnection>("GetVideoSettingsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                    }
                    finally
                    {
                        // The finally closes the connection whether reading finished or threw; the
                        // enclosing using disposes it afterwards as well.
                        db?.Close();
                    }
                }
            }

            return await Task.FromResult(captureSettings);
        }

        /// <summary>
        /// Get ALL Capture settings in Json format
        /// </summary>
        /// <returns>List of Capture Settings</returns>
        public async Task<List<CaptureSettingsTable>> GetAllCaptureSettingsAsync(string path = null)
        {
            var captureSettings = new List<CaptureSettingsTable>();
            var idList = new List<int>();

            if (path == null)
                path = _strDBName;


            captureSettings = new List<CaptureSettingsTable>();
            try
            {
                // The LiteDB database comes from the same connection string used by
                // GetCaptureSettingIdAsync, so both methods read the same CaptureSettingsTable
                // collection.
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var entry = db.GetCollection<CaptureSettingsTable>("CaptureSettingsTable");
                    var dbData = entry.FindAll();
                    if (dbData != null)
                    {
                        foreach (var items in dbData)
                        {
                            var row = new CaptureSettingsTable();
                            // After this assignment, row is the document object yielded by FindAll
                            // itself. The next two lines therefore overwrite its encrypted Name
                            // and StreamURL with plaintext before it is added, and every other
                            // field is returned as stored.
                            row = items;
                            row.Name = DataProtection.Decrypt(items.Name);
                            row.StreamURL = DataProtection.Decrypt(items.StreamURL);
                            captureSettings.Add(row);
                        }
                    }
                    else
                        LoggingServices.Instance.WriteLine<CaptureSettingsTable>("GetVideoSettingsCountAsync. Record not found", LogLevel.Warning, null);
                }
            }
            catch (Exception ex)
            {
                // Rows added before the exception remain in the list, so a failure midway returns
                // a partial result rather than an empty one.
                LoggingServices.Instance.WriteLine<CaptureSettingsTable>("GetVideoSettingsCountAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return await Task.FromResult(captureSettings);
        }

        /// <summary>
        /// Returns a new CaptureSettingsTable
        /// </summary>
        /// <param name="Id">index position Id</param>
        /// <param name="path">default path is the database name</param>
        /// <returns>CaptureSettingsTable object</returns>
        public async Task<CaptureSettingsTable> GetCaptureSettingsAsync(int Id, string path = null)
        {
            var entry = new CaptureSettingsTable();

            if (path == null)
                path = _strDBName;

            return await Task.FromResult(entry);
        }
        #endregion Capture Setting

        #region Video Setting
        /// <summary>
        /// Get an active video setting Id and state for the given name
        /// </summary>
        /// <returns>Active video setting</returns>
        public async Task<VideoSettingsActive> GetVideoSettingIdAsync(string name)
        {
            var setting = new VideoSettingsActive();
            try
            {
                setting = new VideoSettingsActive();

                // As with capture settings, each call opens and disposes its own LiteDatabase.
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    //Initialize Collection
                    var entry = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
                    // Names are compared only after decryption, so the whole VideoSettingsTable
                    // collection is scanned in memory.
                    var dbData = entry.FindAll();
                    if (dbData != null)
                    {
                        foreach (var items in dbData)
                        {
                            // Ordinal, case-sensitive comparison with no break: with duplicates,
                            // the last matching document's Id and isActive win, and with no match
                            // both stay at their defaults.
                            if (string.Compare(DataProtection.Decrypt(items.Name), name, StringComparison.Ordinal) == 0)
                            {
                                setting.ID = items.Id;
                                setting.isActive = items.isActive;
                            }
                        }
                    }
                    else
                        LoggingServices.Instance.WriteLine<VideoSettingsTable>("GetVideoSettingIdAsync. Record not found", LogLevel.Warning, null);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the setting is returned as it stood, possibly partly
                // filled.
                LoggingServices.Instance.WriteLine<VideoSettingsTable>("GetVideoSettingIdAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            return await Task.FromResult(setting);
        }

        /// <summary>
        /// Get ALL videos settings ONLY in SQLite format.
        /// </summary>
        /// <returns>List of Video Settings</returns>
        public async Task<List<VideoSettingsTable>> MigrationGetAllVideoSettingsAsync()
        {
            var videoSettings = new List<VideoSettingsTable>();
            try
            {
                // Unlike the capture migration, an outer try surrounds the open. A failure in
                // OpenAsync or any non-Sqlite exception is logged there instead of reaching the
                // caller.
                using (var db = new Microsoft.Data.Sqlite.SqliteConnection($"{_strDBFName}{_strDBName}"))
                {
                    await db.OpenAsync();

                    // Column order here fixes the ordinals used below; ordinal 27 is ModifiedDate,
                    // the last column.
                    using (SqliteCommand selectCommand = new SqliteCommand
                    {
                        Connection = db,
                        CommandText = "SELECT Id, Name, Type, IsActive, IsIntelOptimized, SCC, SCCBrightness, SCCContrast, SCCHue, SCCSaturation," +
                        "InputRange, TCC, TCCRed, TCCGreen, TCCBlue, TCCCyan, TCCMagenta, TCCYellow," +
                        "Sharpness, SharpnessValue," +
                        "STE, STEVal," +
                        "NR, NRVal, CE, CEVal, FMD," +
                        "ModifiedDate  FROM VideoSettings;"
                    })
                    {
                        try
                        {
                            using (SqliteDataReader query = await selectCommand.ExecuteReaderAsync())
                            {
                                while (query.Read())
                                {
                                    var row = new VideoSettingsTable();

                                    row.Id = query.GetInt32(0);
                                    // Name and Type are both decrypted here, matching the two
                                    // fields GetAllVideoSettingsAsync decrypts from LiteDB.
                                    row.Name = DataProtection.Decrypt(query.GetString(1));
                                    row.Type = DataProtection.Decrypt(query.GetString(2));
                                    // Id, Name, Type, isActive and IsIntelOptimized are read
                                    // without a NULL check, so those five columns must always hold
                                    // values.
                                    row.isActive = query.GetInt32(3);
                                    row.IsIntelOptimized = query.GetInt32(4);
                                    // From ordinal 5 onward, a NULL column becomes 0 instead of
                                    // making the typed getter fail. For example, a row whose
                                    // SCCHue is NULL yields StandardColorCorrectionHue = 0.
                                    row.StandardColorCorrectionEnabled = query.IsDBNull(5) ? 0 : query.GetInt32(5);
                                    // GetFloat reads the stored number as a float, so the four SCC
                                    // value columns keep fractional parts; the TCC, sharpness,
                                    // STE, NR and CE values are read as integers.
                                    row.StandardColorCorrectionBrighntess = query.IsDBNull(6) ? 0 : query.GetFloat(6);
                                    row.StandardColorCorrectionContrast = query.IsDBNull(7) ? 0 : query.GetFloat(7);
                                    row.StandardColorCorrectionHue = query.IsDBNull(8) ? 0 : query.GetFloat(8);
                                    row.StandardColorCorrectionSaturation = query.IsDBNull(9) ? 0 : query.GetFloat(9);
                                    row.InputRange = query.IsDBNull(10) ? 0 : query.GetInt32(10); ;
                                    row.TotalColorCorrectionEnabled = query.IsDBNull(11) ? 0 : query.GetInt32(11);
                                    row.TotalColorCorrectionRed = query.IsDBNull(12) ? 0 : query.GetInt32(12);
                                    row.TotalColorCorrectionGreen = query.IsDBNull(13) ? 0 : query.GetInt32(13);
                                    row.TotalColorCorrectionBlue = query.IsDBNull(14) ? 0 : query.GetInt32(14);
                                    row.TotalColorCorrectionCyan = query.IsDBNull(15) ? 0 : query.GetInt32(15);
                                    row.TotalColorCorrectionMagenta = query.IsDBNull(16) ? 0 : query.GetInt32(16);
                                    row.TotalColorCorrectionYellow = query.IsDBNull(17) ? 0 : query.GetInt32(17);
                                    row.SharpnessEnabled = query.IsDBNull(18) ? 0 : query.GetInt32(18);
                                    row.SharpnessValue = query.IsDBNull(19) ? 0 : query.GetInt32(19);
                                    row.SkinToneEnhancementEnabled = query.IsDBNull(20) ? 0 : query.GetInt32(20);
                                    row.SkinToneEnhancementValue = query.IsDBNull(21) ? 0 : query.GetInt32(21);
                                    row.NoiseReductionEnabled = query.IsDBNull(22) ? 0 : query.GetInt32(22);
                                    row.NoiseReductionValue = query.IsDBNull(23) ? 0 : query.GetInt32(23);
                                    row.ContrastEnhancementEnabled = query.IsDBNull(24) ? 0 : query.GetInt32(24);
                                    row.ContrastEnhancementValue = query.IsDBNull(25) ? 0 : query.GetInt32(25);
                                    row.FilmModeDetectionEnabled = query.IsDBNull(26) ? 0 : query.GetInt32(26);
                                    // ModifiedDate stays as text and becomes null, not an empty
                                    // string, when the column is NULL.
                                    row.ModifiedDate = query.IsDBNull(27) ? null : query.GetString(27); ;

                                    videoSettings.Add(row);
                                }
                            }
                        }
                        catch (SqliteException ex)
                        {
                            // A SqliteException while reading is logged here, and the rows read so
                            // far are still returned.
                            LoggingServices.Instance.WriteLine<SqliteConnection>("MigrationGetAllVideoSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        }
                        finally
                        {
                            db?.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch handles everything the inner catch does not, so this method
                // always returns a list and never throws.
                LoggingServices.Instance.WriteLine<string>("GetVideoSettingsAsync. MigrationGetAllVideoSettings:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }

            return await Task.FromResult(videoSettings);
        }

        /// <summary>
        /// Get ALL videos settings in Json type
        /// </summary>
        /// <returns>List of Video Settings</returns>
        public async Task<List<VideoSettingsTable>> GetAllVideoSettingsAsync(string path = null)
        {
            var videoSettings = new List<VideoSettingsTable>();
            var idList = new List<int>();

            if (path == null)
                path = _strDBName;


            videoSettings = new List<VideoSettingsTable>();
            try
            {
                // Opens the same LiteDB database as GetVideoSettingIdAsync and reads the
                // VideoSettingsTable collection.
                using (var db = new LiteDatabase(await GetConnectionStringAsync()))
                {
                    var entry = db.GetCollection<VideoSettingsTable>("VideoSettingsTable");
                    var dbData = entry.FindAll();
                    if (dbData != null)
                    {
                        foreach (var items in dbData)
                        {
                            var row = new VideoSettingsTable();
                            // row now refers to the document from FindAll, so decrypting Name and
                            // Type below replaces the stored encrypted values on that object
                            // before it is added.
                            row = items;
                            row.Name = DataProtection.Decrypt(items.Name);
                            row.Type = DataProtection.Decrypt(items.Type);
                            videoSettings.Add(row);
                        }
                    }
                    else
                        LoggingServices.Instance.WriteLine<VideoSettingsTable>("GetAllVideoSettings. Record not found", LogLevel.Warning, null);
                }
            }
            catch (Exception ex)
            {
                // On failure, the list holds only the rows added before the exception.
                LoggingServices.Instance.WriteLine<VideoSettingsTable>("GetAllVideoSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return await Task.FromResult(videoSettings);
        }

        /// <summary>
        /// Returns a new VideoSettingsTable
        /// </summary>
        /// <param name="Id">index position Id</param>
        /// <param name="path">default path is the database name</param>
        /// <returns>VideoSettingsTable object</returns>
        public async Task<VideoSettingsTable> GetVideoSettingsAsync(int Id, string path = null)
        {
            var entry = new VideoSettingsTable();

            if (path == null)
                path = _strDBName;

            return await Task.FromResult(entry);
        }
        #endregion

        #region Display

        /// <summary>
        /// Get the display settings from the older SQLite database for migration
        /// </summary>
        /// <returns>List of display color settings</returns>
        public async Task<List<DisplayColorTable>> MigrationGetDisplaySettingAsync()
        {
            var settings = new List<DisplayColorTable>();
            try
            {
                // Reads the DisplayColorSetting table from the same SQLite file as the other
                // migration readers.
                using (SqliteConnection db = new SqliteConnection($"{_strDBFName}{_strDBName}"))
                {
                    await db.OpenAsync();

                    using (SqliteCommand SelectProgramCommand = new SqliteCommand
                    {
                        Connection = db,
                        CommandText = "SELECT Id, Name, SubType, MonitorName, Display, IsBrightnessAllActive, IsContrastAllActive, " +
                    "ColorBrightness, ColorContrast, ColorHue, ColorSaturation, Column1 FROM DisplayColorSetting;"
                    })
                    {
                        try
                        {
                            // A SqliteException from executing or reading is logged by the inner
                            // catch; anything else falls through to the outer catch, so the method
                            // does not throw.
                            using (SqliteDataReader query = await SelectProgramCommand.ExecuteReaderAsync())
                            {
                                while (query.Read())
                                {
                                    var row = new DisplayColorTable();

                                    // The first five columns are read without NULL checks and,
                                    // unlike the capture and video readers, none of these text
                                    // values is decrypted.
                                    row.Id = query.GetInt32(0);
                                    row.Name = query.GetString(1);
                                    row.SubType = query.GetString(2);
                                    row.MonitorName = query.GetString(3);
                                    row.Display = query.GetString(4);
                                    // Ordinals 5 to 11 are assigned only when not NULL. A NULL
                                    // leaves that property at whatever value a new
                                    // DisplayColorTable already holds, rather than forcing 0.
                                    if (!query.IsDBNull(5))
                                    {
                                        row.IsBrightnessAllActive = query.GetInt32(5);
                                    }
                                    if (!query.IsDBNull(6))
                                    {
                                        row.IsContrastAllActive = query.GetInt32(6);
                                    }
                                    if (!query.IsDBNull(7))
                                    {
                                        row.ColorBrightness = query.GetInt32(7);
                                    }
                                    if (!query.IsDBNull(8))
                                    {
                                        row.ColorContrast = query.GetInt32(8);
                                    }
                                    if (!query.IsDBNull(9))
                                    {
                                        row.ColorHue = query.GetInt32(9);
                                    }
                                    if (!query.IsDBNull(10))
                                    {
                                        row.ColorSaturation = query.GetInt32(10);
                                    }
                                    if (!query.IsDBNull(11))
                                    {
                                        // Column1 is read as a float into ColorAccuracy_Value; the
                                        // other colour values are read as integers.
                                        row.ColorAccuracy_Value = query.GetFloat(11);
                                    }
                                    settings.Add(row);
                                }
                            }
                        }
                        catch (SqliteException ex)
                        {
                            LoggingServices.Instance.WriteLine<SqliteConnection>("MigrationGetDisplaySettingAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        }
                        finally
                        {
                            // Closes the connection whether reading finished or failed, before the
                            // using block disposes it.
                            db?.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<string>("MigrationGetDisplaySettingAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            // The list is returned directly; the async method wraps it in the Task, so
            // Task.FromResult is not needed here.
            return settings;
        }
        #endregion Display

        #region HotKey & Preferences

        /// <summary>
        /// Get the hotkey settings from the older SQLite database for migration
        /// </summary>
        /// <returns>List of hotkey settings</returns>
        public async Task<List<HotKeyTable>> MigrationGetHotKeySettingsAsync()
        {
            var settings = new List<HotKeyTable>();
            try
            {
                // Reads the HotKeySettings table from the same SQLite file used by the other
                // migration readers.
                using (SqliteConnection db = new SqliteConnection($"{_strDBFName}{_strDBName}"))
                {
                    await db.OpenAsync();

                    // The command and reader share one using scope, so the reader is disposed
                    // first, then the command, then the connection. A single catch below covers
                    // opening, executing and reading.
                    using (SqliteCommand selectCommand = new SqliteCommand
                    {
                        Connection = db,
                        CommandText = "SELECT Id, Name, KeyboardModifier, IntValue, StrValue FROM HotKeySettings;"
                    })
                    using (SqliteDataReader query = await selectCommand.ExecuteReaderAsync())
                    {
                        // Each row becomes one HotKeyTable, in the order the reader returns them.
                        while (query.Read())
                        {
                            // Id and Name must be non-NULL. KeyboardModifier and IntValue fall
                            // back to 0 and StrValue to null, so a row holding only a name still
                            // migrates.
                            settings.Add(new HotKeyTable
                            {
                                Id = query.GetInt32(0),
                                Name = query.GetString(1),
                                KeyboardModifier = query.IsDBNull(2) ? 0 : query.GetInt32(2),
                                IntValue = query.IsDBNull(3) ? 0 : query.GetInt32(3),
                                StrValue = query.IsDBNull(4) ? null : query.GetString(4)
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the rows collected so far are returned, so a partial
                // list is possible.
                LoggingServices.Instance.WriteLine<string>("MigrationGetHotKeySettingsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return settings;
        }

        /// <summary>
        /// Get the preferences from the older SQLite database for migration
        /// </summary>
        /// <returns>List of preferences</returns>
        public async Task<List<PreferencesTable>> MigrationGetPreferencesSettingAsync()
        {
            var settings = new List<PreferencesTable>();
            try
            {
                // Reads the PreferencesSettings table from the same SQLite file as the other
                // migration readers.
                using (SqliteConnection db = new SqliteConnection($"{_strDBFName}{_strDBName}"))
                {
                    await db.OpenAsync();

                    using (SqliteCommand selectCommand = new SqliteCommand
                    {
                        Connection = db,
                        CommandText = "SELECT Id, Name, Value FROM PreferencesSettings;"
                    })
                    using (SqliteDataReader query = await selectCommand.ExecuteReaderAsync())
                    {
                        // Each row becomes one PreferencesTable, in the order the reader returns
                        // them.
                        while (query.Read())
                        {
                            // Id and Name are required. A NULL Value becomes null, so a preference
                            // with no stored value is still carried over.
                            settings.Add(new PreferencesTable
                            {
                                Id = query.GetInt32(0),
                                Name = query.GetString(1),
                                Value = query.IsDBNull(2) ? null : query.GetString(2)
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the method returns whatever rows were read
                // before the failure.
                LoggingServices.Instance.WriteLine<string>("MigrationGetPreferencesSettingAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return settings;
        }
        #endregion HotKey & Preferences
    }
}
