using System;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Combined bitwise when applying display settings, e.g. CDS_UPDATEREGISTRY | CDS_NORESET =
    /// 0x10000001.
    /// </summary>
    [Flags]
    public enum CDSFlags : uint
    {
        CDS_NONE = 0x00000000,
        CDS_UPDATEREGISTRY = 0x00000001, /* The settings are saved in the registry */
        CDS_TEST = 0x00000002,  /* Test options for success only, don't change display settings*/
        CDS_FULLSCREEN = 0x00000004,  /* Indicates fullscreen mode, and not desktop configuration mode */
        CDS_GLOBAL = 0x00000008,  /* Reserved */
        CDS_SET_PRIMARY = 0x00000010,  /* Multi-mon support: Specify which monitor device is to be the primary. Obsolete on Windows Vista */
        CDS_VIDEOPARAMETERS = 0x00000020,  /* Reserved */
        CDS_ENABLE_UNSAFE_MODES = 0x00000100,  /* Deprecated. This flag has no effect */
        CDS_DISABLE_UNSAFE_MODES = 0x00000200,  /* Deprecated. This flag has no effect */
        CDS_RESET = 0x40000000,  /* Warm boot and reset display mode entirely on removal from registry */
        CDS_RESET_EX = 0x20000000,  /* Apply settings, but don't save in the registry. Stops toggling between default mode and new mode */
        CDS_NORESET = 0x10000000,  /* Don't reset even if something goes wrong */
    }

    [Flags]
    public enum DCPathInfoFlags : uint
    {
        /// <summary>
        /// Path is active
        /// </summary>
        DCPathActive = 0x00000001,
        /// <summary>
        /// Path upscaled. Flag is valid only on Surface devices with virtual modes
        /// </summary>
        DCPathPreferredUpscaled = 0x00000004,
        /// <summary>
        /// Source mode is valid only on Surface devices and supports virtual mode
        /// </summary>
        DCPathSupportVirtualMode = 0x00000008,
        /// <summary>
        /// 0x1 | 0x4 | 0x8 = 0xD. Masking with it clears bit 0x2 and every bit above 0x8.
        /// </summary>
        DCPathValidFlags = DCPathActive | DCPathPreferredUpscaled | DCPathSupportVirtualMode
    }
}
