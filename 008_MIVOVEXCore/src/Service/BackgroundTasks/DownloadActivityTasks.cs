/*
 * Implements IDownloadActivityTasks with a single working member, which returns the path of the
 * current application's local folder as an already completed task. Every other member throws
 * NotSupportedException. These are non-async expression-bodied methods, so the exception is raised
 * at the call itself instead of being stored in a returned task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ML.CommonLibrary.Model;
using ML.CommonLibrary.Model.Game;
using Windows.Storage;

namespace MIVOVEX.Core.Service.BackgroundTasks
{
    /// <summary>
    /// The app's data location (its local folder, which the tray shares). The downloads and file
    /// helpers are called by no screen: not written here.
    /// </summary>
    public class DownloadActivityTasks : IDownloadActivityTasks
    {
        /// <summary>
        /// ApplicationData.Current is read on every call, and the path is not cached.
        /// </summary>
        public Task<string> AppDataLocationAsync() => Task.FromResult(ApplicationData.Current.LocalFolder.Path);

        /// <summary>
        /// A caller that stores the returned task to await later gets the exception at the call,
        /// before any task exists.
        /// </summary>
        public Task Process() => throw new NotSupportedException();
        public Task<string> GetPromotionsLocalDownloadsFolder() => throw new NotSupportedException();
        public Task<bool> FileExistsInFolder(string strFile, string folderName) => throw new NotSupportedException();
        public Task<PromotionsModel> DownloadMasterPromotionJson() => throw new NotSupportedException();
        public Task<List<DetectionGameItem>> GetDetectionListGameModels(bool bOverride = false) => throw new NotSupportedException();
        public Task<bool> DownloadDetector(bool bOverride = false) => throw new NotSupportedException();
        public Task<List<GamePlatformSupported>> DownloadPlatformSupportedGamesJson(bool bOverride = false) => throw new NotSupportedException();
        public Task<bool> DownloadGameSettings(string gameID, bool bOverride = false) => throw new NotSupportedException();
        public Task<List<GameGraphicsAssetsInfo>> DownloadGameAssets(string gameID, bool bOverride = false) => throw new NotSupportedException();
        public Task<string> DownloadGameThumbnails(string gameID, bool bOverride = false) => throw new NotSupportedException();
        /// <summary>
        /// The new() constraint is restated here because an implicit implementation of a generic
        /// interface method must repeat the interface's constraints.
        /// </summary>
        public Task<T> ParseJson<T>(string strJsonFile, string localFolderPath, bool bDefaultFile = false, bool bGeneric = false) where T : new() => throw new NotSupportedException();
        /// <summary>
        /// These default argument values apply only when the method is called through this class; a
        /// call through the interface uses the interface's own defaults.
        /// </summary>
        public Task<string> DownloadFile(string strUrl, string download_dir, string fileName = null, string[] credentials = null) => throw new NotSupportedException();
        public Task<string> CreateAppLocalSubDirectory(String dir) => throw new NotSupportedException();
        public Task<List<SimulationGames>> GetSimulationGamesList() => throw new NotSupportedException();
        public Task<bool> MoveFile(string sourceDir, string sourceFile, string destDir, string destFile, bool bCopy = false) => throw new NotSupportedException();
        public Task<ulong> GetFileSize(string strDir, string strFile) => throw new NotSupportedException();
        public Task<string> GetAppInstallPathAsync() => throw new NotSupportedException();
        public Task<TELVIRIX_OfflineReturnType> GetOfflineReturnTypeAsync() => throw new NotSupportedException();
    }
}
