/*
 * Lets settings code delegate applying settings, fetching their options and estimating GPU usage
 * to the component that owns them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Model
{
    public interface ISettingsOwner
    {
        Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null);

        Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting);

        Task<int> CalculateSettingGPUUsageAsync(ISetting setting);

        void InitializeComponent();
    }
}
