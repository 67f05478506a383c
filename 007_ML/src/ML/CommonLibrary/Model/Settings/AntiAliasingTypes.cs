using System;

namespace ML.CommonLibrary.Model.Settings
{
    [Serializable]
    [Flags]
    public enum AntiAliasingTypes
    {
        /// <summary>
        /// Default shares the value 0 with CMAA.
        /// </summary>
        CMAA = 0,

        MSAA_x2 = 1,
        MSAA_x4 = 2,
        MSAA_x8 = 3,
        MSAA_x16 = 4,
        Default = 0,
        MultiSample = MSAA_x2
    }
}
