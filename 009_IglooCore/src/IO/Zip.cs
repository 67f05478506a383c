/*
 * Unpacks a whole archive, optionally deleting it afterwards, or pulls only the Settings.zip
 * entries out of a profile archive.
 */
using System.IO;
using System.IO.Compression;

namespace Igloo.Core.IO
{
    internal static class Zip
    {
        internal static void Extract(string archivePath, string destinationDirectoryPath, bool deleteZipFile = true)
        {
            using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(archivePath))
            {
                archive.ExtractToDirectory(destinationDirectoryPath);
            }

            // Reached only if extraction did not throw, so a failed extraction keeps the archive.
            if(deleteZipFile)
                File.Delete(archivePath);
        }

        internal static void ExtractProfile(string archivePath, string destinationDirectoryPath)
        {
            using (ZipArchive archive = ZipFile.OpenRead(archivePath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Entries match by substring of their full path, and every match is written to
                    // the same flat file, so a second match throws because that file already
                    // exists.
                    if(entry.FullName.Contains("Settings.zip"))
                        entry.ExtractToFile(Path.Combine(destinationDirectoryPath, "Settings.zip"));
                }
            }
        }
    }
}
