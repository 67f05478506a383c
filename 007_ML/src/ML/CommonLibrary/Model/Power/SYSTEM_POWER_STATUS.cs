/*
 * Mirrors the Win32 power status layout: three status bytes, a reserved byte, then two battery
 * time counts.
 */
namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// Describes the SYSTEM_POWER_STATUS.
    /// </summary>
    public struct SYSTEM_POWER_STATUS
    {
        public byte ACLineStatus;
        public byte BatteryFlag;
        public byte BatteryLifePercent;
        public byte Reserved1;
        public int BatteryLifeTime;
        public int BatteryFullLifeTime;
    }
}
