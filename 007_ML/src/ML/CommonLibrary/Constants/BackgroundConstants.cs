/*
 * Holds the trigger name, settings keys, download intervals and relative folder names used by
 * background downloads of promotions and game data.
 */
namespace ML.CommonLibrary.Constants
{
    public static class BackgroundConstants
    {
        #region Background Trigger
        public const string BackgroundDownloadTriggerName = "DownloadTasks";
        /// <summary>
        /// Written as a namespace-qualified type name rather than a plain label.
        /// </summary>
        public const string BackgroundDownloadTaskEntryPoint = "MIVOVEX.BackgroundTasks.DownloadTasks";
        #endregion

        #region Promotion Metadata
        public const string PromotionSettingDateKey = "PromotionSettingDate";
        public const string PromotionSettingFirstTimeDownloadedKey = "PromotionSettingFirstTime";
        /// <summary>
        /// 30 * 24 = 720 hours, so promotions are due every 30 days.
        /// </summary>
        public const int PromotionDownloadInterval = 30 * 24; // in hours
        public const string StagingFolderPath = "Staging";
        public const string PromotionLocalFolderPath = "Promotions";
        #endregion

        #region Game Metadata
        public const string GamesLocalFolderPath = "Games";
        public const string Games2LocalFolderPath = "Games2";
        public const string Games2AssetsLocalFolderPath = "Assets";

        /// <summary>
        /// A backslash-separated relative path that nests cache under the Games2 folder name.
        /// </summary>
        public const string Games2LocalCacheFolderPath = @"Games2\cache";
        public const string GamesSettingDateKey = "GamesSettingDate";
        public const string GamesSettingFirstTimeDownloadedKey = "GamesSettingFirstTime";
        /// <summary>
        /// 3 * 24 = 72 hours, so game data is due every three days.
        /// </summary>
        public const int GamesDownloadInterval = 3 * 24; // in hours
        public const string DefaultMasterGamesJsonPath = @"AssetsText\MasterGames.json";
        public const string DefaultMasterGames2JsonPath = @"AssetsText\MasterGames2.json";
        #endregion
    }
}
