/*
 * Declares async launch helpers for command lines and files, each returning a bool, plus a package
 * lookup by name.
 */
using System.Threading.Tasks;

namespace MIVOVEX.Core.Util
{
    public interface ILauncherHelper
    {
        Task<bool> LaunchAsync(string cmdLine);
        Task<bool> LaunchFileAsync(string sFile);
        Task<bool> LaunchFileAsync();
        Task<bool> LaunchFileOptionsAsync(string cmdLine);
        Task<bool> GetPackageInfo(string packageName);
    }
}
