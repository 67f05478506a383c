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
        MaximumBatteryLife
    }
}
