/*
 * Gathers game credentials, feature switches, a handshake key set, registry paths, file names and
 * web service addresses. Several strings carry {0} and {1} slots meant for string.Format. The
 * TELVIRIX2 addresses are joined from TELVIRIXServer when compiling, so changing that one constant
 * moves all of them. The addresses written out in full do not follow it.
 */
using System;

namespace ML.CommonLibrary.Constants
{
    public static class GameConstants
    {
        /// <summary>
        /// A static readonly array fixes only the reference: any code can overwrite an element in
        /// place, and every reader then sees the new value.
        /// </summary>
        public static readonly string[] TELVIRIX_Credentials =
        {
        "TELVIRIX_CREDENTIAL_1_PLACEHOLDER",
        "TELVIRIX_CREDENTIAL_2_PLACEHOLDER"
        };

        public static readonly string[] TELVIRIX3_Credentials =
        {
            "TELVIRIX3_CREDENTIAL_1_PLACEHOLDER",
            "TELVIRIX3_CREDENTIAL_2_PLACEHOLDER"

        };


        /// <summary>
        /// Being const, these values are copied into each assembly that reads them when it is
        /// compiled, so changing one needs those assemblies rebuilt too.
        /// </summary>
        public const bool EnableIGLOO = true;

        public const bool TestGames = true;

        public const string DATA_PROTECTION_KEY = "DATA_PROTECTION_KEY_PLACEHOLDER";

        public const string DLL_HANDSHAKE_TOKEN_KEY = "GCPAGSHANDSHAKETOKENKEY";
        public const string DLL_HANDSHAKE_TOKEN_KEY_1 = "AGSVALUE"; // Installed by TELVIRIX DLL
        public const string DLL_HANDSHAKE_TOKEN_KEY_2 = "GCPVALUE"; // Installed by GCC app

        /// <summary>
        /// On 64-bit Windows, 32-bit programs register under the Wow6432Node key, so reading both
        /// paths covers both kinds of install.
        /// </summary>
        public const string GameUninstallRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string GameUninstallRegPathWoW6432 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /* TELVIRIX Game Settings (Intel Recommended Settings) */
        public const string TELVIRIXApply = "ApplyRecommendedSettings";
        public const string TELVIRIXRestore = "RestoreRecommendedSettings";

        // game.json migration to TELVIRIX3 - following are mandatory
        public const string TELVIRIX_MasterGameFileURL = @"https://games-api.example/api/games/getgameinfoes";
        public const string TELVIRIX_MasterGamesJSON = "MasterGames.json";
        public const string TELVIRIX_MasterGames2JSON = "MasterGames2.json";
        public const string TELVIRIX_MasterGames2JSON_Version = "TELVIRIXMasterDataVersion.json";
        public const string TELVIRIX_DetectorZip = "Detector.zip";

        public const string TELVIRIX_DetectorDLL = "Detector.dll";
        public const string TELVIRIX_OfflinePackage = "TelvirixOfflinePackage.zip";

        public const string TELVIRIX_DetectorDLL_Version = "TELVIRIXDetectorVersion.json";

        // only for debugging
        public const string TELVIRIX_DebugMasterGamesJSON = "DebugMasterGames.json";

        /// <summary>
        /// {0} names the item, so formatting with 42 gives 42_Asset.json.
        /// </summary>
        public const string ASG_GraphicsAssetsVersions = "{0}_Asset.json";

        // TELVIRIX Game Assets
        public const string TELVIRIX_AssetIcon = @"program-icon.png";
        /// <summary>
        /// Formatting with 150 gives program-tile-150.png.
        /// </summary>
        public const string TELVIRIX_AssetTile = @"program-tile-{0}.png"; // 0 is resolution
        public const string TELVIRIX_Game_Version = @"{0}_Version.json"; // 0 is version

        /* TELVIRIX Preview (TELVIRIX Gameplay) Website */
        public const string TELVIRIX_PlatformSupportedGamesFileURL = @"https://games-api.example/api/games/getagsgames2";
        public const string TELVIRIX_GameSettingsFileURL = @"https://games-api.example/api/games/getagsgamesettings2";
        public const string TELVIRIX_PlatformSupportedGamesJSON = "PlatformSupportedGames.json";

        // Game Thumbnail
        public const string TELVIRIX_GameThumbnailURL = @"https://games-api.example/api/games/downloadthumbnail";

        public const string TELVIRIX_GameSettingsWebSite = @"https://games.example";

        // Telemetry
        public const string TELVIRIX_telemetry = @"?TELVIRIX";
        /// <summary>
        /// Both begin with ?, so they form a query string only when appended to an address that has
        /// none yet.
        /// </summary>
        public const string TELVIRIX_Gameplay_telemetry = @"?TELVIRIXView=1";

        // Simulation Json for testing Game Library
        public const string SimulationGamesJson = "SimulationGames.json";

        #region TELVIRIX_API_URLs

        /// <summary>
        /// Production uses https, while the test server uses plain http.
        /// </summary>
        public const string ProdTELVIRIX3Server = @"https://games-api.example";
        public const string TestTELVIRIX3Server = @"http://test.games-api.example";

        /// <summary>
        /// Switching this to TestTELVIRIX3Server redirects every TELVIRIX2 address below, as they are built
        /// at compile time from it.
        /// </summary>
        public const string TELVIRIXServer = ProdTELVIRIX3Server;

        // gameinfo json format including settings data
        public const string TELVIRIX2_GameSettingsFileURL =         TELVIRIXServer + @"/api/games/getagsgamesettings2/{0}/{1}";
        public const string TELVIRIX2_MasterJson =                  TELVIRIXServer + @"/api/games/getdetectiongames";
        public const string TELVIRIX2_DetectorPackage =             TELVIRIXServer + @"/api/games/downloadgamesdetectorzip";
        public const string TELVIRIX2_Platform =                    TELVIRIXServer + @"/api/games/getagsgamesextended/{0}";
        public const string TELVIRIX2_GetGameGraphicsAssetsVersions = TELVIRIXServer + @"/api/games/GetGameGraphicsAssetsVersions/{0}";
        public const string TELVIRIX2_DownloadGameGraphicsAsset =     TELVIRIXServer + @"/api/games/DownloadGameGraphicsAsset/{0}/{1}";

        // Configuration values
        public const string TELVIRIX2_GameDetection_Version =       TELVIRIXServer + @"/api/games/getTELVIRIXConfigurationValue/GamesDetectorVersion";
        public const string TELVIRIX2_MasterJson_Version =          TELVIRIXServer + @"/api/games/getTELVIRIXConfigurationValue/TELVIRIXDataVersion";
        /// <summary>
        /// {0} is joined straight onto getagsrecommendedsettingsversion with no slash between them,
        /// while {1} follows a slash.
        /// </summary>
        public const string TELVIRIX2_RecommendedSettings_Version = TELVIRIXServer + @"/api/games/getTELVIRIXConfigurationValue/getagsrecommendedsettingsversion{0}/{1}";

        // Recommended Settings V2 Version
        public const string TELVIRIX2_Recommended_Settings_Version =TELVIRIXServer + @"/api/recommendedsettings/getversion/{0}/{1}";

        #endregion
    }
}
