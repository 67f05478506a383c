using System;

namespace ML.CommonLibrary.Model.Power
{
    /// <summary>
    /// Gen9 is zero, so an unset platform type reads as Gen9.
    /// </summary>
    [Serializable]
    public enum PlatformType
    {
        /// <summary>
        /// Represents the platform is Gen9
        /// </summary>
        Gen9 = 0,

        /// <summary>
        /// Represents the platform is Gen11
        /// </summary>
        Gen11,
    }
}
