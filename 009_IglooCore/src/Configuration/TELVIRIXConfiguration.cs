/*
 * Holds the settings a caller builds before using the core library: a storage root, a logging
 * level, debug and simulation flags, and a credential manager tied to that root. Every folder path
 * is computed from StorageDirPath on each read, so changing the root later moves them all. The
 * credential manager keeps the root it was given in the constructor.
 */
using Igloo.Core.Protection;
using System;
using System.IO;

namespace Igloo.Core.Configuration
{
    public class TELVIRIXConfiguration
    {
        // Constructor options
        public enum LoggerLevelOptions
        {
            Disabled,
            Enabled,
            Verbose
        }

        public string StorageDirPath { get; set; }
        /// <summary>
        /// Example: with StorageDirPath "C:\Data", DetectorPath reads
        /// "C:\Data\Detector\Detector.dll".
        /// </summary>
        public string DetectorDirPath => Path.Combine(StorageDirPath, "Detector");
        public string DetectorPath => Path.Combine(DetectorDirPath, "Detector.dll");
        public string BundlesDirPath => Path.Combine(StorageDirPath, "Bundles");
        public string WrappersDirPath => Path.Combine(StorageDirPath, "Wrappers");
        public string ProfilesDirPath => Path.Combine(StorageDirPath, "Profiles");
        public string TempDirPath => Path.Combine(StorageDirPath, "Temp");
        public bool DebugMode { get; set; }
        public bool SimulationMode { get; set; }
        public LoggerLevelOptions LoggerLevel { get; set; }
        public CredentialManager CredentialManager { get; }

        /// <summary>
        /// Field initializers run before any constructor body, so this value is already set when
        /// the first two constructors copy it into StorageDirPath.
        /// </summary>
        private readonly string _defaultDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "Igloo");

        /// <summary>
        /// A bare new TELVIRIXConfiguration() binds here rather than to the overload with only
        /// optional parameters, so it logs at Verbose. Passing any argument selects the next
        /// constructor instead, whose level defaults to Disabled.
        /// </summary>
        public TELVIRIXConfiguration()
        {
            StorageDirPath = _defaultDirectory;
            LoggerLevel = LoggerLevelOptions.Verbose;
            DebugMode = false;
            SimulationMode = false;
            CredentialManager = new CredentialManager(StorageDirPath);
        }
        public TELVIRIXConfiguration(
                LoggerLevelOptions loggerLevel = LoggerLevelOptions.Disabled,
                bool debugMode = false,
                bool simulationMode = false)
        {
            StorageDirPath = _defaultDirectory;
            LoggerLevel = loggerLevel;
            DebugMode = debugMode;
            SimulationMode = simulationMode;
            CredentialManager = new CredentialManager(StorageDirPath);
        }
        public TELVIRIXConfiguration(
                string storageDirPath,
                LoggerLevelOptions loggerLevel = LoggerLevelOptions.Disabled,
                bool debugMode = false,
                bool simulationMode = false)
        {
            StorageDirPath = storageDirPath;
            LoggerLevel = loggerLevel;
            DebugMode = debugMode;
            SimulationMode = simulationMode;
            CredentialManager = new CredentialManager(storageDirPath);
        }

    }
}
