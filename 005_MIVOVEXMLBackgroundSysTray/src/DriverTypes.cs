using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// The D3D settings that apply to every application, as the driver stores them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct D3DGlobalSettings
    {
        public bool ApplicationProfileExist;
        public D3D_AIL ApplicationOptimalModeEnable;
        public D3D_AT AdaptiveTessellation;
    }

    /// <summary>
    /// Registry locations the driver reads and writes for the tray. CUI_ESC_MAX_LOC names none.
    /// </summary>
    public enum MIVOVEXRegLocation : uint
    {
        CUI_ESC_D3D = 0,
        CUI_ESC_MEDIA = 1,
        CUI_ESC_WIN10XVP = 2,
        CUI_ESC_MAX_LOC = 3,
    }

    /// <summary>
    /// One registry value reached through the driver; Size is in bytes.
    /// </summary>
    public struct MIVOVEXRegAccess
    {
        public string ValueName;
        public MIVOVEXRegLocation Location;
        public uint Size;
    }

    /// <summary>
    /// Graphics product families in hardware order: the tray compares them with &lt; and &gt;.
    /// </summary>
    public enum GFX_PRODUCT_FAMILY
    {
        IGFX_BROOKDALE = 1,
        IGFX_BRODWATER,
        IGFX_CRESTLINE,
        IGFX_EAGLELAKE,
        IGFX_IRONLAKE,
        IGFX_SANDYBRIDGE,
        IGFX_IVYBRIDGE,
        IGFX_HASWELL,
        IGFX_VALLEYVIEW,
        IGFX_CHERRYVIEW,
        IGFX_SKYLAKE,
        IGFX_BROXTON,
        IGFX_GOLDWATER,
        IGFX_BLACKTOP,
        IGFX_WHITETIP,
        IGFX_WARPLOCK,
        IGFX_MINNOW,
        IGFX_GENERICAVXIMPL,
        IGFX_ICELAKE_LP,
        IGFX_LAKEFIELD,
        IGFX_ICELAKE_HP,
        IGFX_TIGERLAKE_HP,
        IGFX_DG1,
    }

    public enum PLATFORM_TYPE
    {
    }

    public enum INTEL_CPUTYPE
    {
    }

    public struct MIVOVEXDVMTMemSize
    {
        public uint ulInUseVidMemSize;
        public uint ulMaxVidMemSize;
        public uint ulMinVidMemSize;
        public uint ulSystemMemTotal;
    }

    public struct MIVOVEXOSInfo
    {
        public uint WDDMVer;
        public bool VMSSupport;
    }

    public struct MIVOVEXPlatformInfo
    {
        public PLATFORM_TYPE PlatformType;
        public GFX_PRODUCT_FAMILY ProductFamily;
        public INTEL_CPUTYPE CPUType;
        public uint MaxSupportedPipes;
    }

    /// <summary>
    /// What the driver reports about the graphics system.
    /// </summary>
    public struct MIVOVEXSystemInformation
    {
        public MIVOVEXDVMTMemSize DVMTMemSize;
        public uint FeatureList;
        public MIVOVEXOSInfo OSInfo;
        public string GOPVersion;
        public MIVOVEXPlatformInfo MivovexPlatformInfo;
    }
}
