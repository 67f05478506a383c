/*
 * Extracts a zip archive into a directory, overwriting existing files, and by default deletes the
 * archive afterwards. It returns IntPtr.Zero on success and -1 on any exception, in which case the
 * archive is kept.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Igloo
{
    internal class Zip
    {
        internal static nint Extract(string archivePath, string destinationDirectoryPath, bool deleteZipFile = true)
        {
            try
            {
                using (var archive = ZipFile.OpenRead(archivePath))
                {
                    var destinationRoot = Path.GetFullPath(destinationDirectoryPath);
                    // The trailing separator makes the prefix test below match only paths inside
                    // the root, not a sibling such as libs2 beside libs.
                    if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        destinationRoot += Path.DirectorySeparatorChar;

                    foreach (var entry in archive.Entries)
                    {
                        var destinationPath = Path.GetFullPath(Path.Combine(destinationDirectoryPath, entry.FullName));
                        // Entries whose full path resolves outside the root, for example through
                        // ../, are skipped.
                        if (!destinationPath.StartsWith(destinationRoot, StringComparison.Ordinal))
                            continue;

                        var parentDirPath = Path.GetDirectoryName(destinationPath);
                        if (!Directory.Exists(parentDirPath))
                            Directory.CreateDirectory(parentDirPath);

                        // Directory entries have an empty Name, so only their folder is created.
                        if (entry.Name != "")
                            entry.ExtractToFile(destinationPath, true);
                    }
                }

                if (deleteZipFile) File.Delete(archivePath);
                return IntPtr.Zero;
            }
            catch (Exception)
            {
                return new IntPtr(-1);
            }
        }
    }
}
