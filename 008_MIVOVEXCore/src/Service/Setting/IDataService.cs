/*
 * Declares a settings owner that lists container identifiers and then loads one container by
 * identifier.
 */
using MIVOVEX.Core.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Setting
{
    public interface IDataService : ISettingsOwner
    {
        Task<IEnumerable<int>> GetAvailableSettingsAsync();
        Task<ISettingContainer> GetSettingsAsync(int settingContainerIdentifier);
    }
}
