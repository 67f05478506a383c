/*
 * Deletes the ProgramGameAssetInfo rows for one title from the local SQLite database, opening a
 * new connection on each call from the file name built out of the two static fields. Invalid ids
 * are turned away before any database work. Failures are logged and then reach the caller as a
 * plain Exception whose message starts with the method name.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using MIVOVEX.DataAccessLibrary.Delete;
using ML.CommonLibrary.Logging;
using System.Data.Common;

namespace MIVOVEX.DataAccessLibrary.Delete
{
    public static class TELVIRIXDataDelete
    {
        /// <summary>
        /// The connection string is _strDBFName + _strDBName, that is "Filename=MIVOVEXApp.db".
        /// </summary>
        static string _strDBName = "MIVOVEXApp.db";
        static string _strDBFName = "Filename=";

        public static async Task<bool> DeleteProgramGameAssetInfoAsync(int titleId)
        {
            // An id of zero or below returns false without opening the database; a positive id
            // returns true even when no row matched.
            if (titleId <= 0)
            {
                return false;
            }
            try
            {
                using (SqliteConnection db = new SqliteConnection(_strDBFName + _strDBName))
                {
                    await db.OpenAsync();
                    using (var deleteProfileCommand = new SqliteCommand() { Connection = db, CommandText = "DELETE FROM ProgramGameAssetInfo WHERE TitleID=@Param1;" })
                    {
                        deleteProfileCommand.Parameters.AddWithValue("@Param1", titleId);

                        try
                        {
                            SqliteDataReader query = await deleteProfileCommand.ExecuteReaderAsync();
                            query?.Close();
                        }
                        catch (SqliteException e)
                        {
                            LoggingServices.Instance.WriteLine<SqliteConnection>("DeleteProgramGameAssetInfoAsync. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Error);
                            // The new SqliteException keeps only the message and error code, and
                            // the outer catch then wraps it again as a plain Exception.
                            throw new SqliteException(e.Message, e.SqliteErrorCode);
                        }
                        finally
                        {
                            db?.Close();
                        }
                        return await Task.FromResult(true);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("DeleteProgramGameAssetInfoAsync. " + e.Message + e.InnerException?.ToString());
            }
        }
    }
}
