/*
 * Defines the integer status codes that components exchange to report a result, with each
 * component holding its own thousand-range: 400s for API calls, 1000s for the UI, 2000s for shared
 * core codes, 3000s for detection and 4000s for the wrapper. Each range opens with its own success
 * value at the round thousand, and both handshake failures sit at the very top of their range
 * (3999, 4999). Values are explicit, so declaration order does not matter to callers.
 */
namespace TELVIRIX.CommonLib
{
    /// <summary>
    /// The underlying type is int, so any int can be cast to ReturnCode even if no member matches
    /// it; check such values with Enum.IsDefined.
    /// </summary>
    public enum ReturnCode
    {
        /// <summary>
        /// This is the only negative member. Enum.GetValues sorts members by unsigned value, so -1
        /// (0xFFFFFFFF) is listed last, not first.
        /// </summary>
        UNKNOWN_ERROR = -1,

        /// <summary>
        /// Zero is default(ReturnCode), so an unassigned field or variable of this type reads as
        /// OK.
        /// </summary>
        OK = 0,

        //  -- API related codes --
        API_NO_CONTENT = 400,

        API_CONNECTION_ERROR = 410,

        /// <summary>
        /// This is the top of the 400 band, above the two specific API codes.
        /// </summary>
        API_UNEXPECTED_ERROR = 499,
        //  -- End API related codes --

        // --- UI return codes ---
        TELVIRIX_OK = 1000,

        CORE_FILES_UP_TO_DATE = 1001,

        USING_OFFLINE_CORE_FILES = 1002,

        /// <summary>
        /// The 11xx band starts here, after the 100x codes that share TELVIRIX_OK's band.
        /// </summary>
        RUNNER_NOT_FOUND = 1100,

        INCORRECT_RUNNER_PATH = 1101,

        DETECTOR_DLL_NOT_FOUND = 1130,

        WRAPPER_DLL_NOT_FOUND = 1140,

        //  -- Offline Mode related codes --
        OFFLINE_PACKAGE_NOT_FOUND = 1200,

        OFFLINE_PACKAGE_OPERATION_IO_ERROR = 1201,

        OFFLINE_PACKAGE_OPERATION_UNAUTHORIZED_ACCESS_ERROR = 1202,

        CORE_DOWNLOAD_CONNECTION_ERROR = 1200,
        //  -- End of Offline Mode related codes --

        CREATE_CACHE_FILE_ERROR = 1300,

        CACHE_PARSE_ERROR = 1301,
        // --- End UI return codes ---

        // --- Shared Return Codes ---
        TELVIRIX_CORE_OK = 2000,

        USING_OFFLINE_DATA = 2001,

        MISSING_CACHE_LOCATION_PATH = 2100,

        /// <summary>
        /// This is declared after 2100 but is numerically lower. Sorting or listing by value puts
        /// it before MISSING_CACHE_LOCATION_PATH.
        /// </summary>
        GAME_NOT_FOUND = 2010,

        GAME_DETECTED_USING_OFFLINE_DATA = 2030,

        GAME_NOT_DETECTED_USING_OFFLINE_DATA = 2031,

        SETTINGS_APPLIED_USING_OFFLINE_DATA = 2032,

        DETECTION_USED_OFFLINE_DATA = 2040,

        DETECTOR_EXTRACT_IO_ERROR = 2201,

        DETECTOR_EXTRACT_UNAUTHORIZED_ACCESS_ERROR = 2202,

        MASTERJSON_DESERIALIZATION_ERROR = 2204,

        TITLEJSON_DESERIALIZATION_ERROR = 2206,

        PROFILE_EXTRACT_IO_ERROR = 2209,

        PROFILE_EXTRACT_UNAUTHORIZED_ACCESS_ERROR = 2210,


        // - DB related codes -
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
        // - DB related codes -

        DETECTOR_OK = 3000,

        GAME_NOT_DETECTED = 3030,

        /// <summary>
        /// The 31xx detector codes run from 3101 to 3122, and GAME_PROVIDER_WRONG_PATH follows at
        /// 3150.
        /// </summary>
        INCORRECT_INPUT = 3101,

        UNKNOWN_DETECTION_ACTION = 3102,

        INVALID_DETECTOR_ARGS = 3103,

        VENDOR_APP_NOT_PRESENT = 3104,

        ZIP_FILE_ERROR = 3105,

        ZIP_FILE_NOT_FOUND = 3106,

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

        /// <summary>
        /// Game start outcomes use a separate 33xx band.
        /// </summary>
        GAME_START_FAIL = 3300,

        GAME_START_OPTION_UNDEFINED = 3301,

        // UI handshake failed
        HANDSHAKE_FAILED = 3999,

        // --- End Shared Return Codes ---

        // --- Wrapper related ---
        WRAPPER_OK = 4000,

        /// <summary>
        /// No member has the value 4001. Casting 4001 gives an unnamed value whose ToString() is
        /// "4001".
        /// </summary>
        SETTINGS_IDENTICAL = 4002,

        NO_SETTINGS_TO_RESTORE = 4003,

        // Input parameters
        REQUIRED_INPUT_PARAM_NOT_FOUND = 4101,

        LOCKFILE_READ_ERROR = 4104,

        RESTORE_FILE_MOVE_ERROR = 4105,

        SAVING_SETTING_FILE_FAILED = 4106,

        SETTINGS_NOT_APPLICABLE = 4107,

        SETTINGS_NOT_OPTIMIZED = 4108,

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

        PROFILE_DIRECTORY_NOT_FOUND = 4123,

        REGEX_REPLACEMENT_ERROR = 4130,

        REGEX_MISMATCHED = 4131,

        MISSING_RESTORE_FILE = 4140,

        USER_SETTINGS_DIRECTORY_ERROR = 4150,

        UNABLE_TO_FIND_STEAM_LOCATION = 4151,

        /// <summary>
        /// This sits at the top of the 41xx input and configuration band. The 42xx DB codes follow.
        /// </summary>
        INCORRECT_CONFIGURATION_PARAMETERS = 4199,

        DB_CONNECTION_PARAMETERS_NOT_SPECIFIED = 4202,

        DB_UNABLE_TO_UPDATE_GAME_VERSION = 4203,
        
        APP_EXE_NOT_FOUND = 4301,

        REQUIRED_PROFILE_IS_ALREADY_APPLIED = 4307,

        DB_UNABLE_TO_UPDATE_TELVIRIX_STATUS = 4308,

        // UI/Wrapper Handshake failed
        WRAPPER_HANDSHAKE_FAILED = 4999, 
        
        // -- End Wrapper related --
    }
}
