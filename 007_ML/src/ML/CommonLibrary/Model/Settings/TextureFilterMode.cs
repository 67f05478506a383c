using System;

namespace ML.CommonLibrary.Model.Settings
{
    [Serializable]
    [Flags]
    public enum TextureFilterMode : int
    {
        /// <summary>
        /// Default equals Performance, which is 0.
        /// </summary>
        Performance = 0,
        Quality,
        Default = Performance,
        Off = Performance
    }
}
