/*
 * Declares the asynchronous work for fetching and storing remote content: promotion data, game
 * detection lists, supported-game lists, per-game settings, assets and thumbnails. It also
 * declares the file and folder helpers that this work uses. Every member returns a Task, so
 * callers await each one. Most file helpers take a directory and a file name as separate
 * arguments. The download methods that take bOverride default it to false.
 */
using ML.CommonLibrary.Model;
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.BackgroundTasks
{
    public interface IDownloadActivityTasks
    {
        Task Process();
        Task<string> GetPromotionsLocalDownloadsFolder();
        /// <summary>
        /// Takes the file name before the folder, the reverse of the order used by GetFileSize and
        /// MoveFile.
        /// </summary>
        Task<bool> FileExistsInFolder(string strFile, string folderName);
        Task<PromotionsModel> DownloadMasterPromotionJson();
        Task<List<DetectionGameItem>> GetDetectionListGameModels(bool bOverride = false);
        Task<bool> DownloadDetector(bool bOverride = false);
        Task<List<GamePlatformSupported>> DownloadPlatformSupportedGamesJson(bool bOverride = false);
        Task<bool> DownloadGameSettings(string gameID, bool bOverride = false);
        Task<List<GameGraphicsAssetsInfo>> DownloadGameAssets(string gameID, bool bOverride = false);
        Task<string> DownloadGameThumbnails(string gameID, bool bOverride = false);
        /// <summary>
        /// The new() constraint admits only result types with a public parameterless constructor.
        /// </summary>
        Task<T> ParseJson<T>(string strJsonFile, string localFolderPath, bool bDefaultFile = false, bool bGeneric = false) where T : new();
        Task<string> DownloadFile(string strUrl, string download_dir, string fileName = null, string[] credentials = null);
        Task<string> AppDataLocationAsync();
        Task<string> CreateAppLocalSubDirectory(String dir);
        Task<List<SimulationGames>> GetSimulationGamesList();
        Task<bool> MoveFile(string sourceDir, string sourceFile, string destDir, string destFile, bool bCopy = false);
        Task<ulong> GetFileSize(string strDir, string strFile);
        Task<string> GetAppInstallPathAsync();
        Task<TELVIRIX_OfflineReturnType> GetOfflineReturnTypeAsync();
    }
}
