/*
 * Collects database file names, table names, one definition version per table, and the string keys
 * of preference and configuration entries. TableList gathers sixteen table names into one list.
 * Each of those sixteen has a matching Ver constant, and every Ver value is 1. DBTableVersions is
 * the one table name that is neither in TableList nor given a Ver constant. Everything here is a
 * compile-time string or number except TableList, which is built once when the class is first
 * touched.
 */
using System.Collections.Generic;

namespace ML.CommonLibrary.Constants
{
    // This class contains constants pertaining the DB.  
    public static class DBConstants
    {
        /* Begin DB Constants */
        public const string SQLLiteDBName = "MIVOVEXApp.db";
        /// <summary>
        /// A second database file name, distinct from SQLLiteDBName; the two are separate files.
        /// </summary>
        public const string LiteDBName = "IGCCApp.db";
        /// <summary>
        /// Ends in an equals sign so a file name can follow it; appending SQLLiteDBName gives
        /// Filename=MIVOVEXApp.db.
        /// </summary>
        public const string SQLLiteDBFileName = "Filename=";
        public const string DBPwd = "DB_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Name of the version bookkeeping table, kept out of TableList and without a Ver constant
        /// of its own.
        /// </summary>
        public const string DBTableVersions = "TableVersions";
        public const string DBProgram = "Program";
        public const string DBProgramProfile = "ProgramProfile";
        /// <summary>
        /// The constant name and the stored value differ, CaptureSettings against
        /// CaptureAndStreamingTable, so search by value when tracing where this table is used.
        /// </summary>
        public const string DBCaptureSettings = "CaptureAndStreamingTable";
        public const string DBVideoSettings = "VideoSettings";
        public const string DBDisplayColorSettings = "DisplayColorSetting";
        public const string DBHotKeySettings = "HotKeySettings";
        public const string DBPreferencesSettings = "PreferencesSettings";
        public const string DBTelvirixConfiguration = "TelvirixConfiguration";
        public const string DBTelvirixGameAvailableProfile = "TelvirixGameAvailableProfile";
        public const string DBTelvirixGameDetection = "TelvirixGameDetection";
        public const string DBTelvirixGameInfo = "TelvirixGameInfo";
        public const string DBTelvirixGameRestoreFile = "TelvirixGameRestoreFile";
        public const string DBTelvirixGameStatus = "TelvirixGameStatus";
        public const string DBTelvirixVersion = "TelvirixVersion";
        public const string DBProgramGameAssetInfo = "ProgramGameAssetInfo";
        public const string DBUpdateSetting = "UpdateSetting";

        //Represent table definition versions to be used when adding tables or changing table definitions
        public const int DBProgramVer = 1;
        public const int DBProgramProfileVer = 1;
        public const int DBCaptureSettingsVer = 1;
        public const int DBVideoSettingsVer = 1;
        public const int DBDisplayColorSettingsVer = 1;
        public const int DBHotKeySettingsVer = 1;
        public const int DBPreferencesSettingsVer = 1;
        public const int DBTelvirixConfigurationVer = 1;
        public const int DBTelvirixGameAvailableProfileVer = 1;
        public const int DBTelvirixGameDetectionVer = 1;
        public const int DBTelvirixGameInfoVer = 1;
        public const int DBTelvirixGameRestoreFileVer = 1;
        public const int DBTelvirixGameStatusVer = 1;
        public const int DBTelvirixVersionVer = 1;
        public const int DBProgramGameAssetInfoVer = 1;
        public const int DBUpdateSettingVer = 1;

        // Preferences
        public const string PreferencesTheme = "AppTheme";
        /// <summary>
        /// These are preference key values. PreferencesEasterEggRecieved is the only one whose
        /// value repeats its constant name in full; the rest drop the Preferences prefix or use
        /// other words, such as AppTheme for PreferencesTheme.
        /// </summary>
        public const string PreferencesPromotions = "EnablePromotions";
        public const string PreferencesNotifications = "EnableNotifications";
        public const string PreferencesHotKeyEnable = "EnableHotKeys";
        public const string PreferencesEnableScreenRecording = "EnableScreenRecording";
        public const string PreferencesVideoPopup = "EnableVideoPopup";
        public const string PreferencesGamesView = "GamesViewToggle";
        public const string PreferencesEasterEggRecieved = "PreferencesEasterEggRecieved";
        public const string PreferencesEnableTrayIcon = "EnableTrayIcon";
        public const string PreferencesUninstallCUIPopup = "UninstallCUIPopup";
        public const string PreferencesShowGaming = "ShowGaming";
        public const string PreferencesLockDisplay = "LockDisplay";
        public const string PreferencesListSortMode = "ListSortMode";
        /// <summary>
        /// The two migration keys differ in form: this value is LiteDBMigration, while the
        /// TELVIRIX3 one below ends in Done.
        /// </summary>
        public const string PreferencesLiteDBMigration = "LiteDBMigration";
        /// <summary>
        /// Preference key marking the one-time move to the TELVIRIX3 data format as done.
        /// </summary>
        public const string PreferencesTELVIRIX3Migration = "TELVIRIX3MigrationDone";
        public const string PreferencesEnableTelemetry = "EnableTelemetry";


        // TELVIRIX Configuration
        public const string TELVIRIXCacheLocation = "TelvirixCacheLocation";
        public const string PlatformInfo = "Platform";
        public const string TELVIRIXDetectionGamesListVersion = "DetectionGamesListVersion";
        public const string TELVIRIXGameDetectorVersion = "GameDetectorVersion";

        /// <summary>
        /// A DC and an AC key that differ only by their suffix.
        /// </summary>
        public const string ActivePowerPlanDC = "ActivePowerPlanDC";
        public const string ActivePowerPlanAC = "ActivePowerPlanAC";
        public const string Lace = "Lace";
        public const string DisablePSRInAC = "DisablePSRInAC";
        /// <summary>
        /// The BSTAction names carry values beginning with IGE, and BSTActionValue holds Result, so
        /// these keys must be searched for by value rather than by name.
        /// </summary>
        public const string BSTActionNotification = "IGENotification";
        public const string BSTActionData = "IGEData";
        public const string BSTActionValue = "Result";
        /// <summary>
        /// OK and Override are the two message values under the BSTActionMessage prefix.
        /// </summary>
        public const string BSTActionMessage_OK = "OK";
        public const string BSTActionMessage_Override = "Override";
        public const string EnableACE = "EnableACE";
        public const string EnableSTE = "EnableSTE";
        /// <summary>
        /// This key has the Preferences prefix but sits outside the Preferences group above.
        /// </summary>
        public const string PreferencesCollageEnabled = "CollageEnabled";

        /* This is the list of tables that are accessible in this app.  It will also 
         * need to be updated if any tables are added in the future. */
        public static readonly List<string>
        TableList = new List<string>()
        {DBProgram, DBProgramProfile, DBCaptureSettings, DBVideoSettings,
            DBDisplayColorSettings, DBHotKeySettings, DBPreferencesSettings,DBTelvirixConfiguration,
            DBTelvirixGameAvailableProfile, DBTelvirixGameDetection, DBTelvirixGameInfo, DBTelvirixGameRestoreFile,
            DBTelvirixGameStatus, DBTelvirixVersion, DBProgramGameAssetInfo, DBUpdateSetting};
    }
}
