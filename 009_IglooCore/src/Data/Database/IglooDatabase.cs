/*
 * Opens the password-protected LiteDB file named by the credential manager and exposes its three
 * collections over that single connection. Construction never throws. It records success or
 * failure in ConnectionStatus, so callers must check that status before they use the collections.
 * Dispose closes the connection and marks the status as disposed.
 */
using System;
using System.IO;
using Igloo.Core.Common;
using Igloo.Core.Data.Database.Collections;
using Igloo.Core.Protection;
using LiteDB;

namespace Igloo.Core.Data.Database
{
    internal class IglooDatabase : IDisposable
    {
        internal IntPtr ConnectionStatus { get; private set; }
        internal GamesCollection Games { get; }
        internal TelvirixFilesCollection TELVIRIXFiles { get; }
        internal JsonStorageCollection JsonStorages { get; }

        private LiteDatabase Connection { get; }

        /// <summary>
        /// When opening fails, ConnectionStatus becomes DB_CONN_FAIL and any collection not yet
        /// created stays null. The database folder is created before LiteDB opens the file.
        /// </summary>
        internal IglooDatabase(CredentialManager credentialManager)
        {
            try
            {
                var dbFileInfo = new FileInfo(credentialManager.DbLocation);
                dbFileInfo.Directory?.Create();
                Connection = new LiteDatabase($"Filename={credentialManager.DbLocation};Password={credentialManager.DbPassword}");

                Games = new GamesCollection(Connection);
                JsonStorages = new JsonStorageCollection(Connection);
                TELVIRIXFiles = new TelvirixFilesCollection(Connection);
                if (!dbFileInfo.Exists)
                    InitializeDatabase(dbFileInfo);
            }
            catch (Exception e)
            {
                Logger.Error("Unable to open DB connection");
                Logger.Error(e.GetBaseException().Message);
                ConnectionStatus = (IntPtr) ReturnCode.DB_CONN_FAIL;
                return;
            }

            ConnectionStatus = (IntPtr) ReturnCode.OK;
        }

        /// <summary>
        /// Only ensures the file's directory exists. No records are seeded.
        /// </summary>
        private void InitializeDatabase(FileInfo file)
        {
            file.Directory?.Create();
        }

        /// <summary>
        /// Connection can be null if the constructor failed before opening it, hence the
        /// null-conditional call.
        /// </summary>
        public void Dispose()
        {
            Connection?.Dispose();
            ConnectionStatus = (IntPtr) ReturnCode.DB_CONN_DISPOSE;
        }
    }
}
