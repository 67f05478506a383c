namespace Detection
{
    /// <summary>
    /// Process result codes grouped by range: 0 to 6 input and setup, 7 to 22 database and
    /// configuration, 50 provider path, 100 detection, 200 and up start-up.
    /// </summary>
    enum ReturnCode
    {
        /// <summary>
        /// Any failure that does not fit a more specific code.
        /// </summary>
        UNKNOWN_ERROR = -1,

        OK = 0,
        INCORRECT_INPUT = 1,
        UNKNOWN_DETECTION_ACTION = 2,
        INVALID_DETECTOR_ARGS = 3,
        VENDOR_APP_NOT_PRESENT = 4,
        ZIP_FILE_ERROR = 5,
        ZIP_FILE_NOT_FOUND = 6,

        DB_INCORRECT_CONFIGURATION_PARAMETERS = 7,
        DB_CONFIGURATION_PARAMETERS_MISSING = 8,
        DB_CONFIGURATION_PARAMETERS_PARSE_ERROR = 9,
        CACHE_LOCATION_CONFIGURATION_MISSING_IN_DB = 10,
        CACHE_LOCATION_PERMISSION_DENIED = 11,
        INVALID_PROFILE_ID = 12,
        GAME_INFO_MISSING = 13,
        DB_TABLES_COMPATIBILITY_ISSUE = 14,
        GAME_INFO_TABLE_WRONG_STRUCTURE = 15,
        GAME_AVAILABLE_PROFILES_WRONG_STRUCTURE = 16,
        GAME_DETECTION_TABLE_WRONG_STRUCTURE = 17,
        GAME_DETECTION_RECORD_IS_MISSING = 18,
        GAME_DETECTION_ACTIONS_ARE_MISSING = 19,
        GAME_DETECTION_WRONG_EXE_LOCATION = 20,
        GAME_DETECTION_WRONG_STARTUP_ARGUMENTS = 21,
        GAME_DETECTION_DATABASE_SAVE_ERROR = 22,

        GAME_PROVIDER_WRONG_PATH = 50,
        /// <summary>
        /// Returned when no detector finds an executable.
        /// </summary>
        GAME_NOT_DETECTED = 100,

        GAME_START_FAIL = 200,
        GAME_START_OPTION_UNDEFINED = 201,

        HANDSHAKE_FAILED = 19229,
    }
}
