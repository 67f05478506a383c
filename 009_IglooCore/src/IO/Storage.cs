/*
 * File-system helpers for moving a file into a directory that may not exist yet, creating
 * directories on demand, and emptying a directory while logging failures instead of throwing.
 */
using Igloo.Core.Common;
using System;
using System.IO;

namespace Igloo.Core.IO
{
    internal class Storage
    {
        internal static void MoveFile(string sourcePath, string destinationPath, bool overwriteIfExists = true)
        {
            CreateDirIfNotExists(Path.GetDirectoryName(destinationPath));

            // When overwriteIfExists is false, an existing destination is left in place, and
            // File.Move then throws because the target exists.
            if (File.Exists(destinationPath) & overwriteIfExists)
                File.Delete(destinationPath);

            File.Move(sourcePath, destinationPath);
        }
        internal static void CreateDirIfNotExists(string destinationPath)
        {
            var directory = new DirectoryInfo(destinationPath);

            if (directory.Exists == false)
                Directory.CreateDirectory(directory.FullName);
        }
        internal static void ClearDirectory(string path, bool removeDir = false)
        {
            try
            {
                var directory = new DirectoryInfo(path);

                foreach (FileInfo file in directory.GetFiles()) file.Delete();
                // Subdirectories are removed recursively, so the later non-recursive
                // Directory.Delete finds an empty folder. The first failure jumps to the catch and
                // leaves the remaining items in place.
                foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);

                if (removeDir)
                    Directory.Delete(path);
            }
            catch (Exception)
            {
                Logger.Error($"Error at ClearDirectory - {path}");
            }
        }
    }
}
