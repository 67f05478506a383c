/*
 * Declares update queries for available items and for history, a download step, and PopulateData,
 * which takes a raw string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Update
{
    public interface IUpdateService
    {
        Task<IEnumerable<IUpdateItem>> GetAvailableUpdatesAsync();
        Task<IEnumerable<IUpdateItem>> GetUpdateHistoryAsync();
        Task<bool> UpdatesAvailable();
        Task DownloadUpdate();
        Task<bool> GetNoDSAInstalledAsync();
        Task PopulateData(string data);
        Task<string> GetDownloadLink();
    }
}
