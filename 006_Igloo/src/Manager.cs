/*
 * Prepares a per-user storage folder under local application data with Libs and Cache subfolders,
 * then builds the Runner from paths derived from it. The constructor sets the storage root before
 * anything else, because every derived path reads StorageDirPath. The Runner is created only after
 * InitializeIgloo has run the CoreUpdater step.
 */
using System;
using System.IO;

namespace Igloo
{
    public abstract class Manager : IDisposable
    {
        internal Runner Runner { get; }

        internal string StorageDirPath { get; set; }

        internal string LibsDirPath => Path.Combine(StorageDirPath, "Libs");

        internal string CacheDirPath => Path.Combine(StorageDirPath, "Cache");

        internal string IglooCorePath => Path.Combine(LibsDirPath, "Igloo.Core.dll");

        internal string RunnerPath => Path.Combine(LibsDirPath, "IglooRunner.bin");

        internal static string DefaultDirPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Intel", "Igloo");

        internal Manager()
        {
            StorageDirPath = DefaultDirPath;
            // This must follow the assignment above, since Path.Combine throws on a null root.
            InitializeIgloo();
            Runner = new Runner(RunnerPath, CacheDirPath);
        }

        internal void InitializeIgloo()
        {
            // This creates DefaultDirPath rather than StorageDirPath, so the two folders match
            // only while the root keeps its default.
            CreateDirIfNotExists(DefaultDirPath);
               CreateDirIfNotExists(LibsDirPath);
               CreateDirIfNotExists(CacheDirPath);
            var coreUpdater = new CoreUpdater(LibsDirPath, RunnerPath, CacheDirPath);
            coreUpdater.DownloadOrUpdate();
        }

        internal static void CreateDirIfNotExists(string destinationPath)
        {
            var dirInfo = new DirectoryInfo(destinationPath);
            if (!dirInfo.Exists)
                Directory.CreateDirectory(dirInfo.FullName);
        }

        public void Dispose()
        {
        }
    }
}
