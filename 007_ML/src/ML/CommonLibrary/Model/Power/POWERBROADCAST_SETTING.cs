using System;

namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// Windows structures for power broadcast, power plan settings.
    /// </summary>
    public struct POWERBROADCAST_SETTING
    {
        /// <summary>
        /// Header fields of the Win32 power broadcast structure, in native order.
        /// </summary>
        public Guid PowerSetting;
        public uint DataLength;
    }
}
