/*
 * Holds string keys for game profile and library actions: creating, selecting by type, saving,
 * duplicating, reverting and removing profiles, launching programs, and removing or restoring
 * games.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class GamesDataType
    {
        public const string Games_CreateProfile = "Games_CreateProfile";
        /// <summary>
        /// The three selection keys follow the IntelOptimized, DefaultSetting and Custom kinds in
        /// SettingsProfileType.
        /// </summary>
        public const string Games_Profile_IntelOptimized_Selected = "Games_Profile_IntelOptimized_Selected";
        public const string Games_Profile_Default_Selected = "Games_Profile_Default_Selected";
        public const string Games_Profile_Custom_Selected = "Games_Profile_Custom_Selected";
        public const string Games_ViewGamePlay_Settings = "Games_ViewGamePlay_Settings";
        public const string Games_Launch_Program = "Games_Launch_Program";
        public const string Games_RemoveFromLibrary = "Games_RemoveFromLibrary";
        public const string Games_Restore_ToOriginal_Settings = "Games_Restore_ToOriginal_Settings";
        public const string Games_Remove_Profile = "Games_Remove_Profile";
        public const string Games_Save_Profile = "Games_Save_Profile";
        /// <summary>
        /// Save and Save As have separate keys, so the two paths are counted apart.
        /// </summary>
        public const string Games_Save_As_Profile = "Games_Save_As_Profile";
        public const string Games_Revert_Changes_Profile = "Games_Revert_Changes_Profile";
        public const string Games_Duplicate_Profile = "Games_Duplicate_Profile";
        public const string Games_OpenOverwolf = "Games_OpenOverwolf";
    }
}
