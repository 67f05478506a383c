/*
 * Wraps the system launcher and package manager. Each launch call turns any exception into a
 * logged error and a false result, so callers see only success or failure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Logging;
using Windows.Management.Deployment;
using Windows.Storage;
using Windows.System;

namespace MIVOVEX.Core.Util
{
    /// <summary>Opens addresses and files with the system's launcher and asks the package manager for packages.</summary>
    public class LauncherHelper : ILauncherHelper
    {
        public async Task<bool> LaunchAsync(string cmdLine)
        {
            try
            {
                // A null or malformed address makes the Uri constructor throw, which the catch
                // turns into false.
                return await Launcher.LaunchUriAsync(new Uri(cmdLine));
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<LauncherHelper>("LaunchAsync. Exception:" + e.Message, LogLevel.Error);
                return false;
            }
        }

        public async Task<bool> LaunchFileAsync(string sFile)
        {
            try
            {
                // A missing or unreachable path throws from GetFileFromPathAsync and returns
                // false.
                return await Launcher.LaunchFileAsync(await StorageFile.GetFileFromPathAsync(sFile));
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<LauncherHelper>("LaunchFileAsync. Exception:" + e.Message, LogLevel.Error);
                return false;
            }
        }

        public Task<bool> LaunchFileAsync()
        {
            return Task.FromResult(false);
        }

        public Task<bool> LaunchFileOptionsAsync(string cmdLine)
        {
            // Forwards to LaunchAsync with no extra launch options.
            return LaunchAsync(cmdLine);
        }

        public Task<bool> GetPackageInfo(string packageName)
        {
            // Runs synchronously and is true when the query finds at least one package for that
            // family name; a query error throws from this call rather than through the task.
            return Task.FromResult(new PackageManager().FindPackagesForUser(string.Empty, packageName).Any());
        }
    }
}
