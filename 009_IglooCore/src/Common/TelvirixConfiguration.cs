using System;
using System.IO;

namespace Igloo.Core.Common
{
    /// <summary>
    /// Settings holder; the credential manager is bound to the storage path at construction and is
    /// get-only, so later changes to StorageDirPath do not move it.
    /// </summary>
    public class TelvirixConfiguration
    {
        /// <summary>
        /// Members are ordered Normal, ForceDownload, ForceOffline; their underlying values 0, 1, 2
        /// follow that order, so reordering changes stored or compared numbers.
        /// </summary>
        public enum DownloadOption
        {
            // Normal downloading behavior (download, no extra logs)
            Normal,
            // Force download of all files
            ForceDownload,
            // Force offline execution
            ForceOffline
        }

        // Default directory path
        private readonly string _defaultDirectory =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "Igloo"
            );

        // Directory path to store detector, wrappers and profile files; to store cache; and other temp files
        public string StorageDirPath { get; set; }

        /// <summary>
        /// All paths below are computed on each read from StorageDirPath, so reassigning it
        /// relocates them; Path.Combine throws if StorageDirPath is null.
        /// </summary>
        public string DetectorDirPath => Path.Combine(StorageDirPath, "Detector");
        public string DetectorPath => Path.Combine(DetectorDirPath, "Detector.dll");
        public string WrappersDirPath => Path.Combine(StorageDirPath, "Wrappers");
        public string ProfilesDirPath => Path.Combine(StorageDirPath, "Profiles");
        public string TempDirPath => Path.Combine(StorageDirPath, "Temp");
        public string CacheDirPath => Path.Combine(StorageDirPath, "Cache");
        public string LibsDirPath => Path.Combine(StorageDirPath, "Libs");
        /// <summary>
        /// The core library path is nested under Libs, e.g. &lt;storage&gt;\Libs\Igloo.Core.dll.
        /// </summary>
        public string CorePath => Path.Combine(LibsDirPath, "Igloo.Core.dll");

        // Simulation mode
        public string SimulatedPlatformId { get; set; }

        // Logging level
        public Logger.LoggerLevelOptions LoggerLevel { get; set; }

        // Security Service
        public Protection.CredentialManager CredentialManager { get; }

        // API Base Address
        public Uri APIBaseAddress { get; set; }

        // Download mode
        public DownloadOption DownloadMode { get; set; }

        /// <summary>
        /// IGLS370
        /// </summary>
        public TelvirixConfiguration()
        {
            // Set default directory
            StorageDirPath = _defaultDirectory;

            // Set other configurations
            LoggerLevel = Logger.LoggerLevelOptions.Disabled;
            // APIBaseAddress is not set here, so it stays null.
            DownloadMode = DownloadOption.Normal;
            SimulatedPlatformId = null;

            // Set other details
            CredentialManager = new Protection.CredentialManager(StorageDirPath);
        }

        /// <summary>
        /// IGLS179
        /// </summary>
        public TelvirixConfiguration(
            Logger.LoggerLevelOptions loggerLevel = Logger.LoggerLevelOptions.Disabled,
            Uri apiBaseAddress = null,
            DownloadOption downloadOption = DownloadOption.Normal,
            string simulatedPlatformId = null)
        {
            // Set default directory
            StorageDirPath = _defaultDirectory;

            // Set other configurations
            LoggerLevel = loggerLevel;
            DownloadMode = downloadOption;
            // Null means no platform simulation.
            SimulatedPlatformId = simulatedPlatformId;
            APIBaseAddress = apiBaseAddress;

            // Set other details
            CredentialManager = new Protection.CredentialManager(StorageDirPath);
        }

        /// <summary>
        /// IGLS179
        /// </summary>
        public TelvirixConfiguration(string storageDirPath,
            Logger.LoggerLevelOptions loggerLevel = Logger.LoggerLevelOptions.Disabled,
            Uri apiBaseAddress = null,
            DownloadOption downloadOption = DownloadOption.Normal,
            string simulatedPlatformId = null)
        {
            // Set storage directory
            StorageDirPath = storageDirPath;

            // Set other configurations
            LoggerLevel = loggerLevel;
            // Unlike the other constructors, this one takes the caller's storage path as is,
            // including null, which makes every derived path property throw on read.
            DownloadMode = downloadOption;
            SimulatedPlatformId = simulatedPlatformId;
            APIBaseAddress = apiBaseAddress;

            // Set other details
            CredentialManager = new Protection.CredentialManager(storageDirPath);
        }
    }
}
