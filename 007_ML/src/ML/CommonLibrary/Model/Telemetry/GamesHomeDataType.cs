/*
 * Holds string keys for the games home page: page view, add and edit menu actions, rescan and
 * optimize all, view and sort choices, game options and license consent. Every value comes from
 * nameof, so each equals its identifier and renaming a constant changes its string.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class GamesHomeDataType
    {
        public const string Games_Page = nameof(Games_Page);

        // Top Menu 
        public const string Games_Add = nameof(Games_Add);
        /// <summary>
        /// Auto-detect keys extend Games_Add, and select all and select none exist for both
        /// auto-detect and edit.
        /// </summary>
        public const string Games_Add_AutoDetect = nameof(Games_Add_AutoDetect);
        public const string Games_Add_AutoDetect_SelectAll = nameof(Games_Add_AutoDetect_SelectAll);
        public const string Games_Add_AutoDetect_SelectNone = nameof(Games_Add_AutoDetect_SelectNone);
        public const string Games_Add_Manual = nameof(Games_Add_Manual);
        public const string Games_Add_Library = nameof(Games_Add_Library);
        public const string Games_Edit_Library_Remove = nameof(Games_Edit_Library_Remove);
        public const string Games_Edit_SelectAll = nameof(Games_Edit_SelectAll);
        public const string Games_Edit_SelectNone = nameof(Games_Edit_SelectNone);
        public const string Games_RescanForOptimization = nameof(Games_RescanForOptimization);
        public const string Games_ScanForGames_Cancel = nameof(Games_ScanForGames_Cancel);
        public const string Games_Optimize_All = nameof(Games_Optimize_All);
        /// <summary>
        /// View and sort keys come in pairs: list or grid, and name or recent.
        /// </summary>
        public const string Games_ListView = nameof(Games_ListView);
        public const string Games_GridView = nameof(Games_GridView);
        public const string Games_SortName = nameof(Games_SortName);
        public const string Games_SortRecent = nameof(Games_SortRecent);

        // Game Options
        public const string Games_Open_Settings = nameof(Games_Open_Settings);
        public const string Games_Open_GamePlay_Link = nameof(Games_Open_GamePlay_Link);

        // Launch Menu Options
        public const string Games_Open_GlobalSettings = nameof(Games_Open_GlobalSettings);

        /// <summary>
        /// The license keys use the Home_ prefix although they are declared here.
        /// </summary>
        public const string Home_License_Allow = nameof(Home_License_Allow);
        public const string Home_License_Deny = nameof(Home_License_Deny);
    }
}
