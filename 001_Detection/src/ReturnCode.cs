namespace Detection
{
    /// <summary>
    /// Process result codes, with the values that Igloo.Core.Common.ReturnCode gives the same names
    /// (its detector block 3000-3999): 3030 detection, 3101 to 3106 input and setup, 3107 to 3122
    /// database and configuration, 3150 provider path, 3300 and up start-up.
    /// </summary>
    enum ReturnCode
    {
        /// <summary>
        /// Any failure that does not fit a more specific code.
        /// </summary>
        UNKNOWN_ERROR = -1,

        OK = 0,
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
        /// Returned when no detector finds an executable.
        /// </summary>
        GAME_NOT_DETECTED = 3030,

        GAME_START_FAIL = 3300,
        GAME_START_OPTION_UNDEFINED = 3301,

        HANDSHAKE_FAILED = 3999,
    }
}
