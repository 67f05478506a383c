/*
 * Reads and writes rows of the UpdateSetting table, finding them by their NewVersion text.
 * SaveUpdateModel looks up the row Id for model.NewVersion through GetUpdateDataIdAsync on its
 * already open connection. It then inserts a row when none is found and updates that Id otherwise.
 * The other public methods each open their own connection, run one statement and close it: one
 * changes ShowNotification for a version, and two read either a full model or just its
 * ShowNotification. Apart from the null model check and opening the connection in
 * GetUpdateModelAsync, errors are logged and not passed to the caller.
 */
using MIVOVEX.DataAccessLibrary.Model;
using Microsoft.Data.Sqlite;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace MIVOVEX.DataAccessLibrary
{
    public static class UpdateData
    {
        /// <summary>
        /// The default connection string is _strDBFName + _strDBName, that is
        /// "Filename=MIVOVEXApp.db"; SaveUpdateModel and GetUpdateShowNotificationAsync can use a
        /// caller-given file instead.
        /// </summary>
        static string _strDBName = "MIVOVEXApp.db";
        static string _strDBFName = "Filename=";

        /// <summary>
        /// Inserts or updates one UpdateSetting row for model.NewVersion in the database file named
        /// by dbPathName rather than the default name. A null model throws ArgumentNullException
        /// before any connection is made. Every later failure, including the rethrown
        /// SqliteException, is caught and logged, so the returned task completes normally.
        /// </summary>
        public static async Task SaveUpdateModel(string dbPathName, UpdateModel model)
        {
            // Validate parameters. 
            if (model == null)
            {
                LoggingServices.Instance.WriteLine<Task>("SaveProgramInfoAsync. Null", LogLevel.Error);
                throw new ArgumentNullException("model");
            }

            int iId = 0;

            using (SqliteConnection db = new SqliteConnection(_strDBFName + dbPathName))
            {
                try
                {
                    await db.OpenAsync();
                    // The lookup runs on the opened connection before a branch is chosen. Example:
                    // if no row has NewVersion "2.1", nId is 0 and a row is inserted; if a row
                    // with Id 7 already has it, the UPDATE below targets Id 7.
                    int nId = await UpdateData.GetUpdateDataIdAsync(db, model.NewVersion);
                    iId = nId;
                    if (iId <= 0)
                    {
                        using (SqliteCommand insertCommand = new SqliteCommand
                        {
                            Connection = db,
                            CommandText = "INSERT INTO UpdateSetting (Name, Type, ReleaseDate, CurrentVersion, NewVersion, ShortDescription, FullDescription, DownloadURL, IsCurrent, ShowNotification,CreatedDate, ModifiedDate) VALUES (@Param1, @Param2, @Param3, @Param4, @Param5, @Param6, @Param7, @Param8, @Param9, @Param10, @Param11, @Param12);"
                        })
                        {
                            // Null strings are sent as DBNull so the columns get SQL NULL;
                            // IsCurrent and ShowNotification are passed as they are, with no null
                            // fallback.
                            insertCommand.Parameters.AddWithValue("@Param1", model.Name ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param2", model.Type ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param3", model.ReleaseDate ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param4", model.CurrentVersion ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param5", model.NewVersion ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param6", model.ShortDescription ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param7", model.FullDescription ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param8", model.DownloadURL ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param9", model.IsCurrent);
                            insertCommand.Parameters.AddWithValue("@Param10", model.ShowNotification);

                            // One timestamp fills both CreatedDate and ModifiedDate, so a new row
                            // starts with equal values; the invariant culture keeps the text
                            // format the same whatever the user's locale.
                            string curTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                            insertCommand.Parameters.AddWithValue("@Param11", curTime);
                            insertCommand.Parameters.AddWithValue("@Param12", curTime);

                            // Execute the command
                            try
                            {
                                // The reader only runs the INSERT; closing it at once releases the
                                // statement before the connection is closed.
                                SqliteDataReader query = await insertCommand.ExecuteReaderAsync();
                                query?.Close();
                            }
                            catch (SqliteException e)
                            {
                                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveUpdateModel. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
                                // The new SqliteException carries only the message and error code;
                                // the outer catch below logs it again and does not rethrow.
                                throw new SqliteException(e.Message, e.SqliteErrorCode);
                            }
                        }
                    }
                    else
                    {
                        // The UPDATE rewrites every column of the matched row except CreatedDate,
                        // which keeps its insert time; only ModifiedDate gets the new timestamp.
                        using (SqliteCommand insertCommand = new SqliteCommand
                        {
                            Connection = db,
                            CommandText = "UPDATE UpdateSetting SET Name=@Param1, Type=@Param2, ReleaseDate=@Param3, CurrentVersion=@Param4, NewVersion=@Param5,ShortDescription=@Param6, FullDescription=@Param7, DownloadURL=@Param8, IsCurrent=@Param9, ShowNotification=@Param10,ModifiedDate=@Param12 WHERE Id=@Param11;"
                        })
                        {
                            insertCommand.Parameters.AddWithValue("@Param1", model.Name ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param2", model.Type ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param3", model.ReleaseDate ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param4", model.CurrentVersion ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param5", model.NewVersion ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param6", model.ShortDescription ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param7", model.FullDescription ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param8", model.DownloadURL ?? ((object)DBNull.Value));
                            insertCommand.Parameters.AddWithValue("@Param9", model.IsCurrent);
                            insertCommand.Parameters.AddWithValue("@Param10", model.ShowNotification);
                            // Parameters bind by name, so @Param11 holding the Id and @Param12
                            // holding the time work even though they appear out of order in the
                            // SQL text.
                            insertCommand.Parameters.AddWithValue("@Param11", iId);
                            string curTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                            insertCommand.Parameters.AddWithValue("@Param12", curTime);

                            // Execute the command
                            try
                            {
                                SqliteDataReader query = await insertCommand.ExecuteReaderAsync();
                                query?.Close();
                            }
                            catch (SqliteException e)
                            {
                                LoggingServices.Instance.WriteLine<SqliteConnection>("SaveUpdateModel. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
                                throw new SqliteException(e.Message, e.SqliteErrorCode);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Because the exception is swallowed here, a failed save shows only in the
                    // log.
                    LoggingServices.Instance.WriteLine<DataAccess>("SaveUpdateModel. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
                }
                finally
                {
                    // Closing in finally runs before the using block disposes the connection.
                    db?.Close();
                }
            }
        }

        /// <summary>
        /// Sets ShowNotification and ModifiedDate on every UpdateSetting row whose NewVersion
        /// equals version, in the default database file. If no row matches, nothing changes and no
        /// error is raised; any failure is logged and swallowed.
        /// </summary>
        public static async Task SaveUpdateNotificationAsync(int showNotification, string version)
        {
            using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
            {
                try
                {
                    await db.OpenAsync();
                    using (var updateCommand = new SqliteCommand() { Connection = db, CommandText = "UPDATE UpdateSetting SET ShowNotification=@Param1,ModifiedDate=@Param2 WHERE NewVersion=@Param3;" })
                    {
                        updateCommand.Parameters.AddWithValue("@Param1", showNotification);
                        // @Param3 is added before @Param2, which is fine because parameters bind
                        // by name.
                        updateCommand.Parameters.AddWithValue("@Param3", version);
                        string curTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                        updateCommand.Parameters.AddWithValue("@Param2", curTime);

                        // Execute the command
                        try
                        {
                            SqliteDataReader query = await updateCommand.ExecuteReaderAsync();
                            query?.Close();
                        }
                        catch (SqliteException e)
                        {
                            LoggingServices.Instance.WriteLine<SqliteConnection>("SaveUpdateNotificationAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
                            throw new SqliteException(e.Message, e.SqliteErrorCode);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LoggingServices.Instance.WriteLine<DataAccess>("SaveUpdateNotificationAsync. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
                }
                finally
                {
                    db?.Close();
                }
            }
        }

        /// <summary>
        /// Returns the UpdateSetting row for version from the default database as an UpdateModel.
        /// When no row matches, the newly constructed model comes back unchanged; when several
        /// match, the fields of the last row read win. A failure to open the connection reaches the
        /// caller, while errors during the query are logged and the model is returned as far as it
        /// was filled.
        /// </summary>
        public static async Task<UpdateModel> GetUpdateModelAsync(string version)
        {
            UpdateModel setting = new UpdateModel();
            using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
            {
                await db.OpenAsync();
                using (var SelectCommand = new SqliteCommand() { Connection = db, CommandText = "SELECT Id, Name, Type, ReleaseDate, CurrentVersion, NewVersion,ShortDescription, FullDescription, DownloadURL, IsCurrent, ShowNotification FROM UpdateSetting WHERE NewVersion=@Param1;" })
                {
                    try
                    {
                        SelectCommand.Parameters.AddWithValue("@Param1", version);
                        using (SqliteDataReader query = await SelectCommand.ExecuteReaderAsync())
                        {
                            if (query == null)
                            {
                                LoggingServices.Instance.WriteLine<DataAccess>("GetUpdateModelAsync. query null", LogLevel.Information);
                                return await Task.FromResult(setting);
                            }

                            while (query.Read())
                            {
                                // Id, Name, Type, IsCurrent and ShowNotification are read without
                                // a NULL check, so those columns are expected to hold values; the
                                // other columns map NULL to null.
                                setting.Id = query.GetInt32(0);
                                setting.Name = query.GetString(1);
                                setting.Type = query.GetString(2);
                                setting.ReleaseDate = query.IsDBNull(3) ? null : query.GetString(3);
                                setting.CurrentVersion = query.IsDBNull(4) ? "0.0.0.0" : query.GetString(4);
                                setting.NewVersion = query.IsDBNull(5) ? null : query.GetString(5);
                                setting.ShortDescription = query.IsDBNull(6) ? null : query.GetString(6);
                                setting.FullDescription = query.IsDBNull(7) ? null : query.GetString(7);
                                setting.DownloadURL = query.IsDBNull(8) ? null : query.GetString(8);
                                setting.IsCurrent = query.GetInt32(9);
                                setting.ShowNotification = query.GetInt32(10);
                            }
                        }
                    }
                    catch (SqliteException e)
                    {
                        LoggingServices.Instance.WriteLine<DataAccess>("GetUpdateModelAsync. Exception:" + e.Message + e.InnerException?.ToString() + e.SqliteErrorCode.ToString(), LogLevel.Error);
                    }
                    catch (System.Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<DataAccess>("GetUpdateModelAsync. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
                    }
                    finally
                    {
                        db?.Close();
                    }
                }
            }
            return await Task.FromResult(setting);

        }

        /// <summary>
        /// Returns the ShowNotification value for version, or -1 when no row matches or an error
        /// occurs. dbPath chooses the database file, and null or empty falls back to the default
        /// name. Example: a row with ShowNotification 1 gives 1, and a missing row gives -1.
        /// </summary>
        public static async Task<int> GetUpdateShowNotificationAsync(string version, string dbPath = null)
        {
            int iShowNotification = -1;
            if (string.IsNullOrEmpty(dbPath))
            {
                dbPath = _strDBName;
            }
            using (SqliteConnection db = new SqliteConnection(_strDBFName + dbPath))
            {
                try
                {
                    await db.OpenAsync();
                    using (var SelectCommand = new SqliteCommand() { Connection = db, CommandText = "SELECT ShowNotification FROM UpdateSetting WHERE NewVersion=@Param1;" })
                    {
                        SelectCommand.Parameters.AddWithValue("@Param1", version);
                        using (SqliteDataReader query = await SelectCommand.ExecuteReaderAsync())
                        {
                            if (query == null)
                            {
                                LoggingServices.Instance.WriteLine<DataAccess>("GetUpdateShowNotificationAsync. query null", LogLevel.Information);
                                return await Task.FromResult(iShowNotification);
                            }

                            // If more than one row matches, the last one read decides the result.
                            while (query.Read())
                            {
                                iShowNotification = query.GetInt32(0);
                            }
                        }
                    }
                }
                catch (SqliteException e)
                {
                    LoggingServices.Instance.WriteLine<DataAccess>("GetUpdateShowNotificationAsync. Exception:" + e.Message + e.InnerException?.ToString() + e.SqliteErrorCode.ToString(), LogLevel.Error);
                }
                catch (System.Exception ex)
                {
                    LoggingServices.Instance.WriteLine<DataAccess>("GetUpdateShowNotificationAsync. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error);
                }
                finally
                {
                    db?.Close();
                }

            }
            return await Task.FromResult(iShowNotification);
        }

        /// <summary>
        /// Returns the Id of the UpdateSetting row whose NewVersion equals version, or 0 when none
        /// matches, and the last Id read if several do. It uses the caller's connection, which must
        /// already be open, and neither opens nor closes it. Exceptions go to the caller; in
        /// SaveUpdateModel they are caught and logged.
        /// </summary>
        static async Task<int> GetUpdateDataIdAsync(SqliteConnection db, string version)
        {
            int id = 0;
            using (var SelectCommand = new SqliteCommand() { Connection = db, CommandText = "SELECT Id FROM UpdateSetting WHERE NewVersion=@Param1;" })
            {
                SelectCommand.Parameters.AddWithValue("@Param1", version);
                using (SqliteDataReader query = await SelectCommand.ExecuteReaderAsync())
                {
                    while (query.Read())
                    {
                        id = query.GetInt32(0);
                    }
                }
            }

            return id;
        }
    }

}
