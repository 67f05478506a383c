/*
 * Declares async helpers that return the app version and the package display name, and that
 * process a given HTML string.
 */
using System.Threading.Tasks;

namespace MIVOVEX.Core.Util
{
    public interface IAppHelperService
    {
        Task<string> GetAppVersion();
        Task<string> GetHtmlString(string htmlString);
        Task<string> GetPackageDisplayName();
    }
}
