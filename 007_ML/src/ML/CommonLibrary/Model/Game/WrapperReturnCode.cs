/*
 * Lists result codes for applying and restoring game settings, grouped by range: 1 to 40 file, zip
 * and regex steps, 99 to 104 configuration and database, 201 to 208 executable, profile and status
 * records.
 */
namespace ML.CommonLibrary.Model.Game
{
    public enum WrapperReturnCode
    {
        /// <summary>
        /// -1 is the catch-all failure; 0 is also default(WrapperReturnCode).
        /// </summary>
        UNKNOWN_ERROR = -1,
        OK = 0,
        REQUIRED_INPUT_PARAM_NOT_FOUND = 1,
        SETTINGS_ALREADY_APPLIED = 2,
        NO_SETTINGS_TO_RESTORE = 3,
        LOCKFILE_READ_ERROR = 4,
        RESTORE_FILE_MOVE_ERROR = 5,
        SAVING_SETTING_FILE_FAILED = 6,
        SETTINGS_NOT_APPLICABLE = 7,
        SETTINGS_NOT_OPTIMIZED = 8,
        NO_SETTINGS_TO_CLEAN = 9,
        CLEANUP_ERROR = 10,
        /// <summary>
        /// Numbering skips 11 to 13 and 16, so values are not contiguous and cannot be walked by
        /// incrementing.
        /// </summary>
        RESTORE_CREATION_ERROR = 14,
        MISSING_USER_CONFIG_FILES = 15,
        TEMPORARY_BACKUP_CONFIGURATION_ERROR = 17,
        TEMP_DIRECTORY_SETUP_ERROR = 18,
        RESTORE_DIRECTORY_SETUP_ERROR = 19,
        MISSING_ZIP_FILE = 20,
        ZIP_CONFIG_FILES_ERROR = 21,
        ZIP_EXTRACTION_ERROR = 22,
        PROFILE_DIRECTORY_NOT_EXISTS = 23,
        REGEX_REPLACEMENT_ERROR = 30,
        REGEX_MISMATCHED = 31,
        MISSING_RESTORE_FILE = 40,

        INCORRECT_CONFIGURATION_PARAMETERS = 99,
        DB_CONNECTION_NOT_CONFIGURED = 101,
        DB_CONNECTION_PARAMETERS_NOT_SPECIFIED = 102,
        DB_UNABLE_TO_UPDATE_GAME_VERSION = 103,
        DB_MISSING_AGSGAMEDETECTION_RECORD = 104,

        MISSING_APP_EXE_FILE = 201,
        DB_MISSING_AGSGAMEAVAILABLEPROFILE_RECORD = 202,
        DB_MISSING_CACHELOCATION_RECORD = 203,
        DB_NO_ACTIVE_PROFILE = 204,
        DB_EMPTY_EXECUTABLE_LOCATION = 205,
        DB_MISSING_GAME_TELVIRIX_STATUS_RECORD = 206,
        REQUIRED_PROFILE_IS_ALREADY_APPLIED = 207,
        DB_UNABLE_TO_UPDATE_TELVIRIX_STATUS = 208,

        /// <summary>
        /// Shares its value with DetectionErrorCodes.HANDSHAKE_FAILED.
        /// </summary>
        HANDSHAKE_FAILED = 0x4b1d,
    }
}
