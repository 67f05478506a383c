/*
 * Holds string keys for hot key page actions, each taken from nameof so it equals its identifier:
 * one for each of the seven HotKeyActionID actions, plus toggle on, toggle off and restore to
 * defaults.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class HotKeyDataType
    {
        /// <summary>
        /// The open key is named for IGCC, matching the Open_IGCC alias in HotKeyActionID.
        /// </summary>
        public const string System_Page_HotKey_OpenIGCC = nameof(System_Page_HotKey_OpenIGCC);
        public const string System_Page_HotKey_RotateDisplayToLandscape = nameof(System_Page_HotKey_RotateDisplayToLandscape);
        public const string System_Page_HotKey_RotateDisplayToLandscapeFlipped = nameof(System_Page_HotKey_RotateDisplayToLandscapeFlipped);
        public const string System_Page_HotKey_RotateDisplayToPortrait = nameof(System_Page_HotKey_RotateDisplayToPortrait);
        public const string System_Page_HotKey_RotateDisplayToPortraitFlipped = nameof(System_Page_HotKey_RotateDisplayToPortraitFlipped);
        public const string System_Page_HotKey_StartRecording = nameof(System_Page_HotKey_StartRecording);
        public const string System_Page_HotKey_StopRecording = nameof(System_Page_HotKey_StopRecording);
        /// <summary>
        /// Toggle on and off are separate keys rather than one key with a value.
        /// </summary>
        public const string System_Page_HotKey_Toggle_On = nameof(System_Page_HotKey_Toggle_On);
        public const string System_Page_HotKey_Toggle_Off = nameof(System_Page_HotKey_Toggle_Off);
        public const string System_Page_HotKey_Restore_To_Defaults = nameof(System_Page_HotKey_Restore_To_Defaults);
    }
}
