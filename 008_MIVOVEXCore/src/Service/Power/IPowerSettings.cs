/*
 * Declares a per-plan power setting container; ActivePowerPlan is its only property with a setter,
 * and every other value is read-only.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Power;

namespace MIVOVEX.Core.Service.Power
{
    public interface IPowerSettings : ISettingContainer
    {
        bool PanelSelfRefresh { get; }
        bool DisplayPowerSaving { get; }
        int PowerEfficiency { get; }
        PowerCharge ChargeType { get; }
        bool EnhancedPowerSaving { get; }
        bool ExtendLifeForGaming { get; }
        PowerPlanTypes ActivePowerPlan { get; set; }
    }
}
