namespace Igloo.Core.Common
{
    /// <summary>
    /// Values are grouped by component: 1000s bootstrapper, 2000s core, 3000s detector, 4000s
    /// wrapper.
    /// </summary>
    public enum ReturnCode
    {
        UNKNOWN_ERROR = -1,

        /// <summary>
        /// OK (0) is shared by all components, while each block has its own ok code such as
        /// WRAPPER_OK.
        /// </summary>
        OK = 0, //common ok return code

        #region Bootstrapper 1000-1999

        //Igloo OK codes
        IGLOO_OK = 1000,

        //Input Errors
        GAME_NOT_FOUND = 1100,

        //DLL related Errors
        DETECTOR_DLL_NOT_FOUND = 1101,

        WRAPPER_DLL_NOT_FOUND = 1102,

        //Offline data related Errors
        OFFLINE_PACKAGE_NOT_FOUND = 1200,

        OFFLINE_PACKAGE_OPERATION_IO_ERROR = 1201,

        OFFLINE_PACKAGE_OPERATION_UNAUTHORIZED_ACCESS_ERROR = 1202,

        /// <summary>
        /// Same value as OFFLINE_PACKAGE_NOT_FOUND, so 1200 maps to one name when the code is
        /// turned back into text.
        /// </summary>
        CORE_DOWNLOAD_CONNECTION_ERROR = 1200,

        #endregion

        #region IglooCore 2000-2999

        //IglooCore ok Code
        IGLOO_CORE_OK = 2000,

        //Offline data warnings
        USING_OFFLINE_DATA = 2001,

        /// <summary>
        /// Not in value order with the 2030s and 2040 codes below; each code is set explicitly, so
        /// order is irrelevant.
        /// </summary>
        MISSING_CACHE_LOCATION_PATH = 2100,

        GAME_DETECTED_USING_OFFLINE_DATA = 2030,

        GAME_NOT_DETECTED_USING_OFFLINE_DATA = 2031,

        SETTINGS_APPLIED_USING_OFFLINE_DATA = 2032,

        DETECTION_USED_OFFLINE_DATA = 2040,

        //Offline Settings Profile extraction from Zip
        DETECTOR_EXTRACT_IO_ERROR = 2201,

        DETECTOR_EXTRACT_UNAUTHORIZED_ACCESS_ERROR = 2202,

        MASTERJSON_DESERIALIZATION_ERROR = 2204,

        TITLEJSON_DESERIALIZATION_ERROR = 2206,

        PROFILE_EXTRACT_IO_ERROR = 2209,

        PROFILE_EXTRACT_UNAUTHORIZED_ACCESS_ERROR = 2210,


        //DB Connection Errors
        DB_CONNECTION_NOT_CONFIGURED = 2300,

        DB_CONNECTION_ERROR = 2301,

        DB_OPERATION_EXCEPTION = 2302,

        DB_ENTRY_NOT_FOUND = 2303,

        DB_GAME_NOT_FOUND = 2304,

        DB_MISSING_AGSGAMEDETECTION_RECORD = 2305,

        DB_EMPTY_EXECUTABLE_LOCATION = 2306,

        DB_MISSING_AGSGAMEAVAILABLEPROFILE_RECORD = 2307,

        DB_MISSING_CACHELOCATION_RECORD = 2308,

        DB_NO_ACTIVE_PROFILE = 2309,

        DB_MISSING_GAME_TELVIRIX_STATUS_RECORD = 2310,

        DB_MISSING_MASTER_JSON = 2311,

        DB_UNABLE_TO_UPDATE_GAME_ENTRIES = 2312,

        //API Call Errors

        API_NO_CONTENT = 2400,

        API_CONNECTION_ERROR = 2410,

        API_UNEXPECTED_ERROR = 2499,

        #endregion

        #region IglooGameDetector 3000-3999

        //Game detector ok code
        DETECTOR_OK = 3000,

        //Errors
        GAME_NOT_DETECTED = 3030,

        //Incorrect Input errors
        INCORRECT_INPUT = 3101,

        UNKNOWN_DETECTION_ACTION = 3102,

        INVALID_DETECTOR_ARGS = 3103,

        VENDOR_APP_NOT_PRESENT = 3104,

        ZIP_FILE_ERROR = 3105,

        ZIP_FILE_NOT_FOUND = 3106,


        //DB errors
        DB_INCORRECT_CONFIGURATION_PARAMETERS = 3107,

        DB_CONFIGURATION_PARAMETERS_MISSING = 3108,

        DB_CONFIGURATION_PARAMETERS_PARSE_ERROR = 3109,

        CACHE_LOCATION_CONFIGURATION_MISSING_IN_DB = 3110,

        CACHE_LOCATION_PERMISSION_DENIED = 3111,

        INVALID_PROFILE_ID = 3112,

        GAME_INFO_MISSING = 3113,

        DB_TABLES_COMPATIBILITY_ISSUE = 3114,

        GAME_INFO_TABLE_WRONG_STRUCTURE = 3115,

        GAME_AVAILABLE_PROFILES_WRONG_STRUCTURE = 3116,

        GAME_DETECTION_TABLE_WRONG_STRUCTURE = 3117,

        GAME_DETECTION_RECORD_IS_MISSING = 3118,

        GAME_DETECTION_ACTIONS_ARE_MISSING = 3119,

        GAME_DETECTION_WRONG_EXE_LOCATION = 3120,

        GAME_DETECTION_WRONG_STARTUP_ARGUMENTS = 3121,

        GAME_DETECTION_DATABASE_SAVE_ERROR = 3122,


        GAME_PROVIDER_WRONG_PATH = 3150,

        //Game starter errors
        GAME_START_FAIL = 3300,

        GAME_START_OPTION_UNDEFINED = 3301,

        HANDSHAKE_FAILED = 3999,

        #endregion

        #region IglooWrapper

        //Wrapper ok code
        WRAPPER_OK = 4000,
        /// <summary>
        /// StatusValidator returns this on Apply when the lock file already exists.
        /// </summary>
        SETTINGS_IDENTICAL = 4002,
        /// <summary>
        /// StatusValidator returns this on Restore when there is no lock file.
        /// </summary>
        NO_SETTINGS_TO_RESTORE = 4003,

        //Incorrect Input errors
        REQUIRED_INPUT_PARAM_NOT_FOUND = 4101,

        LOCKFILE_READ_ERROR = 4104,
        RESTORE_FILE_MOVE_ERROR = 4105,
        SAVING_SETTING_FILE_FAILED = 4106,

        //incompatible version
        SETTINGS_NOT_APPLICABLE = 4107,

        //settings not optimized
        SETTINGS_NOT_OPTIMIZED = 4108,

        /// <summary>
        /// StatusValidator returns this on Cleanup when there is no lock file.
        /// </summary>
        NO_SETTINGS_TO_CLEAN = 4109,
        CLEANUP_ERROR = 4110,
        RESTORE_CREATION_ERROR = 4114,
        MISSING_USER_CONFIG_FILES = 4115,
        TEMPORARY_BACKUP_CONFIGURATION_ERROR = 4117,
        TEMP_DIRECTORY_SETUP_ERROR = 4118,
        RESTORE_DIRECTORY_SETUP_ERROR = 4119,
        MISSING_ZIP_FILE = 4120,
        SETTINGS_ZIP_CONFIG_FILES_ERROR = 4121,
        SETTINGS_ZIP_EXTRACTION_ERROR = 4122,

        //Profile not found
        PROFILE_DIRECTORY_NOT_FOUND = 4123,

        REGEX_REPLACEMENT_ERROR = 4130,
        REGEX_MISMATCHED = 4131,

        //Restore points
        MISSING_RESTORE_FILE = 4140,

        //Other
        USER_SETTINGS_DIRECTORY_ERROR = 4150,

        //Steam
        UNABLE_TO_FIND_STEAM_LOCATION = 4151,

        INCORRECT_CONFIGURATION_PARAMETERS = 4199,

        //DB
        DB_CONNECTION_PARAMETERS_NOT_SPECIFIED = 4202,

        DB_UNABLE_TO_UPDATE_GAME_VERSION = 4203,

        //IglooStarter
        APP_EXE_NOT_FOUND = 4301,

        REQUIRED_PROFILE_IS_ALREADY_APPLIED = 4307,

        DB_UNABLE_TO_UPDATE_TELVIRIX_STATUS = 4308,

        /// <summary>
        /// Each value is a fixed number that callers read, so changing one changes what they
        /// receive.
        /// </summary>
        WRAPPER_HANDSHAKE_FAILED = 4999

        #endregion
    }
}
