/*
 * Static helpers for configuration subclasses: they check that the file names taken from a zip
 * match a required set, check that each listed file exists under UserSettingsDirectory, and log a
 * return code before turning it into an IntPtr. UserSettingsDirectory must be assigned before
 * GetUserFilePath or AllFilesForReplacementExists runs, because both build their paths from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Igloo.Core.Common;

namespace Igloo.Core.TELVIRIX
{
    public abstract class BaseConfig
    {
        protected static string UserSettingsDirectory;

        #region helpers

        protected static bool ZipFileContainsRequiredFiles
        (List<string> recommendedFileNames, IEnumerable<string> requiredFiles)
        {
            var isOk = true;
            // Materialised once, so requiredFiles is not enumerated again by Count and the Where
            // filter below.
            var required = requiredFiles as string[] ?? requiredFiles.ToArray();
            // A count mismatch fails without logging anything; for example, names [a,b,c] against
            // required [a,b] return false with no error message.
            if (recommendedFileNames.Count != required.Count())
                isOk = false;
            // Each required name absent from the list is logged; the loop does not stop at the
            // first one.
            foreach
            (var f in required.Where(f => !recommendedFileNames.Contains(f))
            ) {
                Logger.Error($"Zip does not contain required file: {f}");
                isOk = false;
            }
            if (isOk) Logger.Info("Zip file contains required files");
            return isOk;
        }

        protected static bool AllFilesForReplacementExists
            (List<string> recommendedFileNames)
        {
            var isOk = true;
            // Every file is checked and each missing one is logged, rather than returning on the
            // first gap.
            foreach (var f in recommendedFileNames)
                if (!new FileInfo(GetUserFilePath(f)).Exists)
                {
                    Logger.Error($"Can't find file: {GetUserFilePath(f)}");
                    isOk = false;
                }

            if (isOk) Logger.Info("All files for replacement exists");
            return isOk;
        }

        protected static string GetUserFilePath(string filename)
        {
            return Path.Combine(UserSettingsDirectory, filename);
        }

        protected static IntPtr Exit(ReturnCode rc)
        {
            Logger.Info($"Exited with code {(int)rc} ({rc})");
            return new IntPtr((int)rc);
        }

        protected static IntPtr Exit(int rc)
        {
            // Codes with a named ReturnCode member are logged with that name as well; any other
            // integer is logged as a bare number.
            if (Enum.IsDefined(typeof(ReturnCode), rc))
                Logger.Info($"Exited with code {rc} ({(ReturnCode)rc})");
            else
                Logger.Info($"Exited with code {rc}");
            return new IntPtr(rc);
        }

        #endregion
    }
}
