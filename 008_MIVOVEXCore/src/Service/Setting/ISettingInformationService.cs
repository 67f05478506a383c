/*
 * Declares lookups of descriptive information and help text for a given setting, plus an
 * InitializeComponent step.
 */
using MIVOVEX.Core.Model;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Setting
{
    public interface ISettingInformationService
    {
        Task<SettingInformation> GetInformationAsync(ISetting setting);
        Task<SettingHelp> GetHelpAsync(ISetting setting);
        void InitializeComponent();
    }
}
