/*
 * Declares a power service that owns settings and hands out containers, either for a given power
 * plan and charge type or global. Active plans are read separately for AC and DC. PopulateFeatures
 * takes a feature-settings response together with a connected-standby flag.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Power;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Power
{
    public interface IPowerService : ISettingsOwner
    {
        bool AreOptionsAvailable { get; }

        Task RefreshAsync();
        Task<bool> Initialized();
        Task<ISettingContainer> GetSettingsAsync(PowerPlanTypes plan, PowerCharge batteryType);
        Task<ISettingContainer> GetGlobalSettingsAsync();
        Task SetActivePowerPlan(PowerPlanTypes plan, PowerCharge chargeType);
        Task<PowerPlanTypes> GetActiveACPlan();
        Task<PowerPlanTypes> GetActiveDCPlan();
        Task InitializePowerItems();
        bool IsConnectedStandby();
        int GetDRRSOptionSelected();
        void PopulateFeatures(PowerFeatureSettings allSettingsResponse, bool isConnectedStandbyPresent);
    }
}
