using System;

namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// Enumeration for power plan types.
    /// </summary>
    [Serializable]
    public enum PowerPlanTypes
    {
        /// <summary>
        /// MaximumPerformance is zero, and the others follow as 1 and 2.
        /// </summary>
        MaximumPerformance = 0,
        Balanced,
        MaximumBatteryLife,
        // Names the tray uses: Modest saves least power (0), Maximum most (2).
        Modest = MaximumPerformance,
        DISABLE_POWER_SAVINGS = MaximumPerformance,
        Medium = Balanced,
        BETTER_POWER_SAVINGS = Balanced,
        Maximum = MaximumBatteryLife,
        BEST_POWER_SAVINGS = MaximumBatteryLife,
        MaximumBatterTime = MaximumBatteryLife
    }
}
