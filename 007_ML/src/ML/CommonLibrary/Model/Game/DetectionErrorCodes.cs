/*
 * Lists result codes for game detection and launching, grouped by range: 0 success, -1 unknown, 1
 * to 21 input, database and table problems, 50 provider path, 100 not detected, 200 and up start
 * failures.
 */
namespace ML.CommonLibrary.Model.Game
{
    public enum DetectionErrorCodes
    {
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
        CACHE_LOCATION_CONFIRGURATION_MISSING_IN_DB = 10,
        CACHE_LOCATION_PERMISSION_DENIED = 11,

        /// <summary>
        /// Profile and game table codes continue the run from 12 to 21 without gaps.
        /// </summary>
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

        GAME_PROVIDER_WRONG_PATH = 50,

        GAME_NOT_DETECTED = 100,

        GAME_START_FAIL = 200,
        GAME_START_OPTION_UNDEFINED = 201,

        /// <summary>
        /// Same value as WrapperReturnCode.HANDSHAKE_FAILED, so both enums report a handshake
        /// failure with one number.
        /// </summary>
        HANDSHAKE_FAILED = 0x4b1d,
    }
}
