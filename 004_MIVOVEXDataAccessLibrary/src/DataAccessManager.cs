/*
 * Creates a single shared manager on first access to Instance. Its constructor builds the UI
 * database and blocks until the integrity check finishes, then blocks on a one-time key migration.
 * The migration runs only when LocalSettings holds an "AppFirstTimeKey" value that parses as a
 * boolean and "DBKeyMigration" is not already true. Callers reach the database through
 * Instance.UIDatabase.
 */
using ML.CommonLibrary.Model.DataAccess.Interface;
using MIVOVEX.DataAccessLibrary.Model;
using System;
using System.Threading.Tasks;
using Windows.Storage;

namespace MIVOVEX.DataAccessLibrary
{
    public class DataAccessManager
    {
        private static DataAccessManager _instance;
        private readonly IDataAccess _uiDatabase;

        private DataAccessManager()
        {
            _uiDatabase = new DataAccess();
            // Waiting synchronously here makes the integrity check finish before the migration
            // step touches the database.
            _uiDatabase.CheckForDatabaseIntegrity().GetAwaiter().GetResult();

            CheckForDatabaseMigration().GetAwaiter().GetResult();
        }

        public static DataAccessManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataAccessManager();
                }

                return _instance;
            }
        }

        public IDataAccess UIDatabase
        {
            get { return _uiDatabase; }
        }

        private async Task CheckForDatabaseMigration()
        {
            var settings = ApplicationData.Current.LocalSettings;
            if (!settings.Values.TryGetValue("AppFirstTimeKey", out object objIsFirstTime) ||
                objIsFirstTime == null || !bool.TryParse(objIsFirstTime.ToString(), out var isAppFirstTimeRun))
            {
                // No app first run key or value is null.
                return;
            }

            if (settings.Values.TryGetValue("DBKeyMigration", out object objKeyMigration) &&
                objKeyMigration != null && bool.TryParse(objKeyMigration.ToString(), out var dbKeyMigration)
                && dbKeyMigration)
            {
                // Key migration already happened.
                return;
            }

            // We have to migate key.
            await ((DataAccess)_uiDatabase).DoKeyMigrationAsync();

            // The flag is written only after the migration completes, so if it throws, the flag
            // stays unset and the next construction tries again.
            settings.Values["DBKeyMigration"] = "true";
        }
    }
}
