/*
 * Declares the byte layouts exchanged with the display driver through InvokeDriverEscape. These
 * are the 16-byte header, the minor codes that go in it, and the argument structs for system
 * information, registry, EDID, topology, collage, color, custom modes, the AVI info frame and
 * power conservation. Almost all use sequential layout with Pack = 1, so fields follow each other
 * with no padding and Marshal.SizeOf gives the exact byte count the driver sees. Reordering a
 * field or changing its type moves every later offset. Variable-length replies are sent as
 * RAWDATA: a fixed args struct followed by a count of records. A few structs add helpers that pack
 * flags into masks, or that place either kind of custom mode in one shared byte slot.
 */
using System;
using System.Runtime.InteropServices;
using ML.CommonLibrary.Model.Display;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Minor escape codes of the display driver's escape interface (major code 1).
    /// </summary>
    public enum CUI_COM_FUNCTIONS : uint
    {
        /// <summary>
        /// Each value goes into uiMinorEscapeCode of GFX_ESCAPE_HEADER. The numbers are read by the
        /// driver, so renumbering a member changes which escape is requested.
        /// </summary>
        COM_ESC_GET_VERSION = 1,
        COM_ESC_GET_SYSTEM_INFO = 2,
        COM_ESC_DETECT_DEVICE = 3,
        COM_ESC_GET_EDID = 4,
        COM_ESC_CUI_REGISTRY_DWORD = 5,
        COM_ESC_CUI_REGISTRY_BINARY = 6,
        COM_ESC_QUERY_CURRENT_CONFIG = 7,
        COM_ESC_QUERY_MODE_TABLE = 8,
        COM_ESC_QUERY_COMPENSATION_IN_TOPOLOGY = 9,
        COM_ESC_CONVERT_RR_RATIONAL = 10,
        COM_ESC_GET_VALID_CONFIGS = 11,
        COM_ESC_VALIDATE_OR_ADVISE_CONFIG_OR_MODE = 12,
        COM_ESC_ENABLE_DISABLE_COLLAGE = 13,
        COM_ESC_GET_DEFAULT_GAMMA = 14,
        COM_ESC_GET_LAST_APPLIED_GAMMA = 15,
        COM_ESC_SET_GAMMA = 16,
        COM_ESC_GET_SET_CSC_COEFFICIENTS = 17,
        COM_ESC_GET_SET_COLORSPACE = 18,
        COM_ESC_POWER_CONSERVATION = 19,
        SB_ESC_GET_CUSTOM_MODES = 20,
        SB_ESC_ADD_CUSTOM_MODE = 21,
        SB_ESC_REMOVE_CUSTOM_MODE = 22,
        SB_ESC_GET_SET_DISPLAY_PARAM = 23,
        SB_ESC_SET_CUSTOM_SCALING = 24,
    }

    /// <summary>
    /// Precedes every escape payload, 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GFX_ESCAPE_HEADER
    {
        /// <summary>
        /// Offsets with Pack = 1: ulReserved at 0, usEscapeVersion at 4, usFileVersion at 6,
        /// ulMajorEscapeCode at 8 and uiMinorEscapeCode at 12, ending at byte 16.
        /// </summary>
        public uint ulReserved;
        public ushort usEscapeVersion;
        public ushort usFileVersion;
        public uint ulMajorEscapeCode;
        public uint uiMinorEscapeCode;
    }

    /// <summary>
    /// A payload whose length is known only at run time: dwSize bytes of rawData follow the header.
    /// </summary>
    public struct RAWDATA
    {
        /// <summary>
        /// RAWDATA has no StructLayout and holds a managed array, so it is never marshalled.
        /// InvokeDriverEscape copies the first dwSize bytes of rawData after the header and writes
        /// the reply back over those same bytes, so rawData must be at least dwSize long.
        /// </summary>
        public uint dwSize;
        public byte[] rawData;
    }

    /// <summary>
    /// 4 bytes: two 16-bit version numbers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_VERSION_ARGS
    {
        public ushort EscapeVersion;
        public ushort FileVersion;
    }

    #region System information
    /// <summary>
    /// 16 bytes: four 32-bit memory figures.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_DVMT_MEM_SIZE
    {
        public uint ulInUseVidMemSize;
        public uint ulMaxVidMemSize;
        public uint ulMinVidMemSize;
        public uint ulSystemMemTotal;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_OS_INFO
    {
        public uint ulWDDMVer;
        /// <summary>
        /// A one-byte flag, so with Pack = 1 this struct is 5 bytes. The next field of
        /// CUI_ESC_GET_SYSTEM_INFO_ARGS starts right after it.
        /// </summary>
        public byte bVMSSupport;
    }

    /// <summary>
    /// Marshalled as a 4-byte uint at the start of CUI_ESC_BIOS_GOP_INFO.
    /// </summary>
    public enum CUI_ESC_GOP_VERSION_TYPE : uint
    {
        Vbios = 1,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_BIOS_GOP_INFO
    {
        public CUI_ESC_GOP_VERSION_TYPE versionType;
        /// <summary>
        /// A fixed inline array of CUI_ESC_GBD_DATA_SIZE bytes; its length is part of the struct
        /// size and of every offset after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_GBD_DATA_SIZE)]
        public byte[] ucBuildNum;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CHIPSET_INFO
    {
        public uint ePlatformType;
        public uint eChipsetFamily;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CPU_INFO
    {
        public uint eCPU_ID;
    }

    /// <summary>
    /// The fields are in wire order: memory sizes, feature list, OS info, GOP info, chipset and
    /// CPU.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_SYSTEM_INFO_ARGS
    {
        public CUI_ESC_DVMT_MEM_SIZE dvmtMemSize;
        public uint ulskuFeatureList;
        public CUI_ESC_OS_INFO stOSInfo;
        public CUI_ESC_BIOS_GOP_INFO stBiosGopInfo;
        public CUI_ESC_CHIPSET_INFO stChipSetInfo;
        public CUI_ESC_CPU_INFO stCPUInfo;
    }
    #endregion

    #region Registry
    /// <summary>
    /// The driver's registry locations; the values are those of MIVOVEXRegLocation.
    /// </summary>
    public enum CUI_ESC_REG_LOC : uint
    {
    }

    /// <summary>
    /// 532 bytes: Action, location, the 520-byte name and the 32-bit value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct CUI_ESC_REGISTRY_DWORD_ARGS
    {
        public uint Action;
        /// <summary>
        /// An enum with no members still marshals as a 4-byte uint, so any location number can be
        /// cast into it.
        /// </summary>
        public CUI_ESC_REG_LOC eLocation;
        /// <summary>
        /// ByValTStr with CharSet.Unicode reserves 260 UTF-16 characters, or 520 bytes, inline. The
        /// last character holds the terminator, so longer names are cut to 259 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string pwszValueName;
        public uint dwValue;
    }

    /// <summary>
    /// 2580 bytes: the same 528-byte prefix as the DWORD args, then dwSize and a fixed 2048-byte
    /// buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct CUI_ESC_REGISTRY_BINARY_ARGS
    {
        public uint Action;
        public CUI_ESC_REG_LOC eLocation;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string pwszValueName;
        /// <summary>
        /// The number of bytes of buffer in use. The inline buffer is always 2048 bytes, so more
        /// than that cannot fit.
        /// </summary>
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
        public byte[] buffer;
    }
    #endregion

    #region EDID and detection
    /// <summary>
    /// 136 bytes: the display ID, the block number and one 128-byte EDID block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_EDID_ARGS
    {
        public int ulDisplayUID;
        public uint ulEdidBlockNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] EdidData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_DISPLAY_LIST
    {
        public uint nDisplays;
    }

    /// <summary>
    /// 8 bytes: the detection flags followed by the 4-byte display count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_DETECT_DEVICE_ARGS
    {
        public uint ulescDetectDeviceFlags;
        public CUI_ESC_DISPLAY_LIST DispList;
    }

    /// <summary>
    /// The 128-byte base block of an EDID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EDID_VERSION1_STRUCTURE
    {
        /// <summary>
        /// The field sizes add up to 128: 8+10+2+15+3+16+72+1+1.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] ucEDID_Header;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] ucEDID_ProductID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ucEDID_EDIDVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] ucEDID_DisplayParameters;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] ucEDID_EstablishedRates;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ucEDID_StandardRates;
        /// <summary>
        /// 72 bytes, which the EDID standard lays out as four 18-byte descriptors.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public byte[] ucEDID_DetailedRates;
        /// <summary>
        /// Per the EDID standard, this is the count of 128-byte extension blocks that follow the
        /// base block.
        /// </summary>
        public byte ucEDID_ExtensionFlag;
        /// <summary>
        /// Per the EDID standard, all 128 bytes of the block sum to 0 modulo 256.
        /// </summary>
        public byte ucEDID_Checksum;
    }

    /// <summary>
    /// A 128-byte EDID extension block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EDID_VERSION1_STRUCTURE_BLOCK2
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] ucEDID_Extendedblock;
    }
    #endregion

    #region Topology and modes
    public enum CUI_ESC_COLLAGE_TYPE : uint
    {
        HORIZONTAL_COLLAGE = 1,
        VERTICAL_COLLAGE = 2,
    }

    public enum CUI_ESC_MODE_INFO_TYPE : uint
    {
        /// <summary>
        /// MODE_PINNED is 0, so a zeroed path info starts as pinned.
        /// </summary>
        MODE_PINNED = 0,
        MODE_LIST_NUM_ONLY_QUERIED = 1,
        MODE_LIST_DETAILS_QUERIED = 2,
        MODE_INFO_SCALING_QUERIED = 3,
    }

    public enum CUI_ESC_SCAN_LINE_ORDER : uint
    {
        PROGRESSIVE = 1,
        INTERLACED = 2,
    }

    /// <summary>
    /// Compensation (scaling) values use the ScalingType bits; CUSTOM is its UI scaling bit.
    /// </summary>
    public enum CUI_ESC_SCALING_TYPE : ushort
    {
        CUSTOM = 8,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CUSTOM_COMPENSATION
    {
        public uint ulCurrentCustomScaling;
    }

    /// <summary>
    /// 10 bytes: the 16-bit compensation bits, then custom X and Y values of 4 bytes each.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_COMPENSATION
    {
        public ushort usCompensation;
        public CUI_ESC_CUSTOM_COMPENSATION CustomCompX;
        public CUI_ESC_CUSTOM_COMPENSATION CustomCompY;
    }

    /// <summary>
    /// 30 bytes: three 16-bit values, a 4-byte scan order, then two 10-byte compensation blocks,
    /// with the caps first and the current values second.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_MODE_INFO
    {
        public ushort usSourceX;
        public ushort usSourceY;
        public ushort usRefreshRate;
        public CUI_ESC_SCAN_LINE_ORDER eScanLineOrder;
        public CUI_ESC_COMPENSATION stCompensationCaps;
        public CUI_ESC_COMPENSATION stCurrentCompensation;
    }

    /// <summary>
    /// 42 bytes: the source ID, the target ID, the mode info type and a 30-byte mode info.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_PATH_INFO
    {
        public uint ulSourceId;
        public uint ulTargetId;
        public CUI_ESC_MODE_INFO_TYPE eModeInfoType;
        public CUI_ESC_MODE_INFO stModeInfo;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_TOPOLOGY
    {
        public CUI_ESC_COLLAGE_TYPE eCollageConfig;
        public uint ulNumOfPaths;
        /// <summary>
        /// The array always has CUI_ESC_MAX_PATHS entries inline, whatever ulNumOfPaths holds; the
        /// array length never follows the count.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_MAX_PATHS)]
        public CUI_ESC_PATH_INFO[] stPathInfo;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_QUERY_CURRENT_CONFIG_ARGS
    {
        public CUI_ESC_TOPOLOGY stTopology;
    }

    /// <summary>
    /// Followed in the raw buffer by ulNumOfModes CUI_ESC_MODE_INFO records.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_QUERY_MODE_TABLE_ARGS
    {
        public CUI_ESC_TOPOLOGY stCuiTopology;
        /// <summary>
        /// Example: with ulNumOfModes 5, the raw buffer holds these args followed by 5 × 30 = 150
        /// bytes of CUI_ESC_MODE_INFO records.
        /// </summary>
        public uint ulNumOfModes;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_RR_RATIONAL_INFO
    {
        /// <summary>
        /// Refresh rates as fractions; for example, a vertical rate of 60000/1001 is about 59.94
        /// Hz.
        /// </summary>
        public uint ulVSyncNumerator;
        public uint ulVSyncDenominator;
        public uint ulHSyncNumerator;
        public uint ulHSyncDenominator;
        public uint ulPixelRate;
        public uint ulHActive;
        public uint ulVActive;
        public uint ulHTotal;
        public uint ulVTotal;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CONVERT_RR_RATIONAL_ARGS
    {
        public CUI_ESC_TOPOLOGY stTopology;
        /// <summary>
        /// Sized CUI_ESC_MAX_PATHS like stTopology.stPathInfo, so there is one entry per path slot.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_MAX_PATHS)]
        public CUI_ESC_RR_RATIONAL_INFO[] stRR_RationalInfo;
    }
    #endregion

    #region Collage
    public enum CUI_ESC_ENABLE_DISABLE_COLLAGE_OP : uint
    {
        CUI_ESC_COLLAGE_GET = 1,
        CUI_ESC_COLLAGE_SET = 2,
    }

    public enum EscapeError : uint
    {
        ERROR_COLLAGE_NOT_SUPPPORTED = 1,
        ERROR_INVALID_ROTATION_ANGLE = 2,
    }

    /// <summary>
    /// 12 bytes: the operation, a 4-byte collage flag and an EscapeError code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS
    {
        public CUI_ESC_ENABLE_DISABLE_COLLAGE_OP eOperation;
        public uint bCollage;
        public EscapeError ulErr;
    }

    public enum COM_DEVICE_MODE : uint
    {
        COM_DDMODE_DUALVIEW_HOR_COLLAGE = 1,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_VALID_CONFIGS_ARGS
    {
        public COM_DEVICE_MODE ulSpecificConfig;
        public uint ulNumOfValidConfigs;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_DISP_CFG
    {
    }

    public enum CUI_ESC_VAL_ADV_CFG_MODE_OPERATION : uint
    {
        CUI_ESC_VALIDATE_CFG = 1,
        CUI_ESC_ADVISE_CFG = 2,
        CUI_ESC_VALIDATE_MODE = 3,
        CUI_ESC_ADVISE_MODE = 4,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_VAL_ADV_CFG_MODE_ARGS
    {
        public CUI_ESC_VAL_ADV_CFG_MODE_OPERATION Operation;
        public CUI_ESC_TOPOLOGY stTopology;
        public uint ulError;
        /// <summary>
        /// Sized CUI_ESC_MAX_PATHS like stTopology.stPathInfo, giving one error word per path slot.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_MAX_PATHS)]
        public uint[] ulValidatePathError;
    }
    #endregion

    #region Color
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_DEFAULT_GAMMA_ARGS
    {
    }

    public enum CUI_ESC_GAMMA_LUT_TYPE : uint
    {
        CUI_ESC_LUT_TYPE_RELATIVE = 1,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GAMMA
    {
        /// <summary>
        /// Each channel is a fixed inline array of CUI_ESC_MAX_GAMMA_ELEMENTS 16-bit values. The
        /// channels come in the order red, green, blue, then the 16-bit count.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_MAX_GAMMA_ELEMENTS)]
        public ushort[] Red;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_MAX_GAMMA_ELEMENTS)]
        public ushort[] Green;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_MAX_GAMMA_ELEMENTS)]
        public ushort[] Blue;
        public ushort usValidEntries;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_SET_GAMMA_ARGS
    {
        public int ulDeviceUID;
        public CUI_ESC_GAMMA_LUT_TYPE eLUTType;
        public CUI_ESC_GAMMA GammaData;
    }

    public enum CUI_ESC_CSC_MATRIX_TYPE_EN : uint
    {
        CUI_ESC_eHueAndSaturationMatrixType = 1,
        CUI_ESC_eCustomWideGamutMatrixType = 2,
        CUI_ESC_eCustomNarrowGamutMatrixType = 3,
        CUI_ESC_eCustomGamutLUTMatrix = 4,
    }

    public enum CUI_ESC_CSC_OPERATION_TYPE : uint
    {
        CUI_ESC_GET_CSC_PARAMETERS = 1,
        CUI_ESC_SET_CSC_PARAMETERS = 2,
    }

    public enum CUI_ESC_CSC_COLOR_FORMAT_TYPE_EN : uint
    {
        CUI_ESC_eCSC_Rgb_Rgb = 1,
        CUI_ESC_eCSC_Rgb_Yuv = 2,
    }

    public enum CUI_ESC_CSC_CUSTOM_FLAG_EN : uint
    {
        CUI_ESC_eEnCustomCSCForDesktop = 1,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CSC_CONFIG_PARAMS
    {
        public CUI_ESC_CSC_COLOR_FORMAT_TYPE_EN eCSCMode;
        /// <summary>
        /// The coefficient count, CUI_ESC_NUM_CSC_COEFFICIENTS, is fixed by the layout, so the
        /// array must have that length when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_NUM_CSC_COEFFICIENTS)]
        public float[] flCSCCoefecients;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS
    {
        public CUI_ESC_CSC_MATRIX_TYPE_EN eMatrixType;
        public CUI_ESC_CSC_OPERATION_TYPE eCSCOperationType;
        public int ulDisplayID;
        public uint bCSCFeatureSupport;
        public uint bIsWGFeatureSuported;
        public CUI_ESC_CSC_CONFIG_PARAMS stConfigParams;
    }

    /// <summary>
    /// A chromaticity coordinate, x and y times 1024.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CHROMATICITY_COORDINATE
    {
        /// <summary>
        /// Example: an x of 0.3125 is stored as 320, which is 0.3125 × 1024.
        /// </summary>
        public ushort usXScaledBy1024;
        public ushort usYScaledBy1024;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CHROMATICITY_DETAILS
    {
        public CUI_ESC_CHROMATICITY_COORDINATE Red;
        public CUI_ESC_CHROMATICITY_COORDINATE Green;
        public CUI_ESC_CHROMATICITY_COORDINATE Blue;
        public CUI_ESC_CHROMATICITY_COORDINATE White;
    }

    /// <summary>
    /// flCSCCoefecients holds four 3x3 matrices (36 values) and flGELUTCoefficients the 17 gamut
    /// expansion weights.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CUSTOM_WG_PARAMS
    {
        public CUI_ESC_CSC_CUSTOM_FLAG_EN eFlag;
        public uint bEnable;
        public uint bEnableGamutExpansion;
        public uint bIsGamutExpansionEnabled;
        public CUI_ESC_CHROMATICITY_DETAILS stChromaticityDetails;
        /// <summary>
        /// 36 floats, or 144 bytes, laid back to back.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public float[] flCSCCoefecients;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = EscapeCallGen9.CUI_ESC_NUM_GE_LUT_COEFFICIENTS)]
        public float[] flGELUTCoefficients;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG
    {
        public CUI_ESC_CSC_MATRIX_TYPE_EN eMatrixType;
        public CUI_ESC_CSC_OPERATION_TYPE eCSCOperationType;
        public int ulDisplayID;
        public uint bIsWGFeatureSuported;
        public uint bIsNarrowGamutFeatureSuported;
        public CUI_ESC_CUSTOM_WG_PARAMS stCustomWGParams;
    }

    /// <summary>
    /// A CIE xyz coordinate; z is 1 - x - y.
    /// </summary>
    public class COORDINATE
    {
        /// <summary>
        /// Example: an x of 0.3 and a y of 0.3 give a z of 0.4.
        /// </summary>
        public float x;
        public float y;
        public float z;
    }

    public enum CUI_ESC_OPERATION_TYPE : uint
    {
        CUI_ESC_COLORSPACE_OPTYPE_GET = 1,
        CUI_ESC_COLORSPACE_OPTYPE_SET = 2,
    }

    public enum CUI_ESC_COLORSPACE_SUPPORTED : uint
    {
        CUI_ESC_SUPPORTS_COLORSPACE_xvYCC = 1,
        CUI_ESC_SUPPORTS_COLORSPACE_YCbCr = 2,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_SET_COLORSPACE
    {
        public int ulDisplayUID;
        public CUI_ESC_OPERATION_TYPE OpType;
        public uint bEnablePreference;
        public CUI_ESC_COLORSPACE_SUPPORTED eColorspace;
    }

    /// <summary>
    /// The display type is the byte at bits 16 to 23 of a display UID.
    /// </summary>
    public enum CUI_DISPLAY_TYPE : byte
    {
        /// <summary>
        /// Example: a display UID of 0x000B0000 has 0x0B in bits 16 to 23, so (uid &gt;&gt; 16)
        /// &amp; 0xFF gives EMBEDDED_DISPLAYPORT.
        /// </summary>
        EMBEDDED_DISPLAYPORT = 0x0B,
        LFP_MIPI = 0x0C,
    }

    public struct CUI_DISPLAY_LACE
    {
        public bool LACESupported;
        public bool LACEEnabled;
    }
    #endregion

    #region Custom modes
    public enum CUI_ESC_CUSTOM_MODE_TYPE : uint
    {
        CUI_ESC_STANDARD_CUSTOM_MODE_TYPE = 1,
        CUI_ESC_DETAILED_CUSTOM_MODE_TYPE = 2,
    }

    public enum CUI_ESC_CUSTOMMODE_ERRORCODES : uint
    {
        CUI_ESC_CUSTOMMODE_NO_ERROR = 0,
        CUI_ESC_CUSTOMMODE_INVALID_PARAMETER = 1,
        CUI_ESC_CUSTOMMODE_STANDARD_CUSTOM_MODE_EXISTS = 2,
        CUI_ESC_CUSTOMMODE_DETAILED_CUSTOM_MODE_EXISTS = 3,
        CUI_ESC_CUSTOMMODE_NON_CUSTOM_MATCHING_MODE_EXISTS = 4,
        CUI_ESC_CUSTOMMODE_INSUFFICIENT_MEMORY = 5,
        CUI_ESC_CUSTOMMODE_UNSUPPORTED_TIMING = 6,
        CUI_ESC_CUSTOMMODE_UNSUPPORTED_REFRESH_RATE = 7,
        CUI_ESC_CUSTOMMODE_UNDEFINED_ERROR_CODE = 8,
    }

    public enum CUI_ESC_RETURN_VALUES : uint
    {
        CUI_ESC_RETURN_SUCCESS = 0,
    }

    /// <summary>
    /// 12 bytes. The interlaced flag is the interlaced bit of the scan type mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_STANDARD_CUSTOM_MODE
    {
        /// <summary>
        /// Eight bytes of resolution, refresh rate, bpp, underscan and scan mask come before
        /// eTimingStd.
        /// </summary>
        public ushort usXRes;
        public ushort usYRes;
        public byte ucRRValue;
        public byte ucBppMask;
        public byte ucUnderScanPerct;
        public byte ucScanTypeMask;
        public Gen9_ModeTimingStd eTimingStd;

        public byte bInterlaced
        {
            // INTERLACED is 2, so bit 1 of the mask decides: a mask of 2 or 3 gives 1, and a mask
            // of 1 gives 0.
            get { return (byte)((ucScanTypeMask & (byte)CUI_ESC_SCAN_LINE_ORDER.INTERLACED) != 0 ? 1 : 0); }
        }

        /// <summary>
        /// Copies the mode but rebuilds ucScanTypeMask from the interlaced flag alone: nonzero
        /// gives 2 and zero gives 1. The incoming mode's own ucScanTypeMask is not used.
        /// </summary>
        public void Set(Gen9BasicCustomMode mode)
        {
            usXRes = mode.usXRes;
            usYRes = mode.usYRes;
            ucRRValue = mode.ucRRValue;
            ucBppMask = mode.ucBppMask;
            ucUnderScanPerct = mode.ucUnderScanPerct;
            eTimingStd = mode.eTimingStd;
            ucScanTypeMask = (byte)(mode.bInterlaced != 0 ? CUI_ESC_SCAN_LINE_ORDER.INTERLACED : CUI_ESC_SCAN_LINE_ORDER.PROGRESSIVE);
        }

        /// <summary>
        /// bInterlaced is derived from the stored mask, so a Set followed by a Get reports the flag
        /// that was set.
        /// </summary>
        public Gen9BasicCustomMode Get()
        {
            return new Gen9BasicCustomMode
            {
                usXRes = usXRes,
                usYRes = usYRes,
                ucRRValue = ucRRValue,
                ucBppMask = ucBppMask,
                ucUnderScanPerct = ucUnderScanPerct,
                eTimingStd = eTimingStd,
                ucScanTypeMask = ucScanTypeMask,
                bInterlaced = bInterlaced
            };
        }
    }

    /// <summary>
    /// 23 bytes. The sync polarities are bits 0 (horizontal) and 1 (vertical) of the polarity
    /// mask; the interlaced flag is the interlaced bit of the scan type mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_DETAILED_CUSTOM_MODE
    {
        /// <summary>
        /// Ten 16-bit fields followed by three bytes make 23 bytes, the size of the shared custom
        /// mode slot.
        /// </summary>
        public ushort usHActive;
        public ushort usHFrontPorch;
        public ushort usHBackPorch;
        public ushort usHSyncWidth;
        public ushort usHScanRate;
        public ushort usVActive;
        public ushort usVFrontPorch;
        public ushort usVBackPorch;
        public ushort usVSyncWidth;
        public ushort usVScanRate;
        public byte ucBppMask;
        public byte ucPolarityMask;
        public byte ucScanTypeMask;

        public byte bHSyncPolarity
        {
            // Bit 0 of the mask. Example: a mask of 0b10 gives 0 here and 1 for the vertical
            // polarity.
            get { return (byte)(ucPolarityMask & 0x1); }
        }

        public byte bVSyncPolarity
        {
            get { return (byte)((ucPolarityMask >> 1) & 0x1); }
        }

        public byte bInterlaced
        {
            get { return (byte)((ucScanTypeMask & (byte)CUI_ESC_SCAN_LINE_ORDER.INTERLACED) != 0 ? 1 : 0); }
        }

        public void Set(Gen9AdvancedCustomMode mode)
        {
            usHActive = mode.usHActive;
            usHFrontPorch = mode.usHFrontPorch;
            usHBackPorch = mode.usHBackPorch;
            usHSyncWidth = mode.usHSyncWidth;
            usHScanRate = mode.usHScanRate;
            usVActive = mode.usVActive;
            usVFrontPorch = mode.usVFrontPorch;
            usVBackPorch = mode.usVBackPorch;
            usVSyncWidth = mode.usVSyncWidth;
            usVScanRate = mode.usVScanRate;
            ucBppMask = mode.ucBppMask;
            // The horizontal polarity sets bit 0 and the vertical polarity sets bit 1, so both
            // nonzero give 3. The incoming ucPolarityMask is ignored.
            ucPolarityMask = (byte)((mode.bHSyncPolarity != 0 ? 0x1 : 0) | (mode.bVSyncPolarity != 0 ? 0x2 : 0));
            ucScanTypeMask = (byte)(mode.bInterlaced != 0 ? CUI_ESC_SCAN_LINE_ORDER.INTERLACED : CUI_ESC_SCAN_LINE_ORDER.PROGRESSIVE);
        }

        public Gen9AdvancedCustomMode Get()
        {
            return new Gen9AdvancedCustomMode
            {
                usHActive = usHActive,
                usHFrontPorch = usHFrontPorch,
                usHBackPorch = usHBackPorch,
                usHSyncWidth = usHSyncWidth,
                usHScanRate = usHScanRate,
                usVActive = usVActive,
                usVFrontPorch = usVFrontPorch,
                usVBackPorch = usVBackPorch,
                usVSyncWidth = usVSyncWidth,
                usVScanRate = usVScanRate,
                ucBppMask = ucBppMask,
                ucPolarityMask = ucPolarityMask,
                bHSyncPolarity = bHSyncPolarity,
                bVSyncPolarity = bVSyncPolarity,
                ucScanTypeMask = ucScanTypeMask,
                bInterlaced = bInterlaced
            };
        }
    }

    /// <summary>
    /// A custom mode of either type: the mode bytes share one 23-byte slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_CUSTOM_MODE
    {
        /// <summary>
        /// Matches the 23-byte detailed mode so that either mode fits. With the 4-byte type in
        /// front, the whole struct is 27 bytes.
        /// </summary>
        private const int ModeSlotSize = 23;

        /// <summary>
        /// Says which mode the slot holds. Nothing here checks it, so callers must read with the
        /// getter that matches.
        /// </summary>
        public CUI_ESC_CUSTOM_MODE_TYPE eCustomModeType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ModeSlotSize)]
        private byte[] modeData;

        public CUI_ESC_STANDARD_CUSTOM_MODE GetStandardMode()
        {
            return ReadSlot<CUI_ESC_STANDARD_CUSTOM_MODE>();
        }

        public CUI_ESC_DETAILED_CUSTOM_MODE GetDetailedMode()
        {
            return ReadSlot<CUI_ESC_DETAILED_CUSTOM_MODE>();
        }

        public void SetStandardMode(CUI_ESC_STANDARD_CUSTOM_MODE mode)
        {
            WriteSlot(mode);
        }

        public void SetDetailedMode(CUI_ESC_DETAILED_CUSTOM_MODE mode)
        {
            WriteSlot(mode);
        }

        public void Clear()
        {
            modeData = new byte[ModeSlotSize];
        }

        /// <summary>
        /// Copies the first SizeOf(T) bytes of the slot. If no slot exists yet, it yields a mode
        /// with every field zero.
        /// </summary>
        private T ReadSlot<T>() where T : struct
        {
            byte[] slot = new byte[Marshal.SizeOf(typeof(T))];
            if (modeData != null)
            {
                Array.Copy(modeData, slot, slot.Length);
            }
            return DriverInterface<T>.GetStructure(slot);
        }

        /// <summary>
        /// Allocates a zeroed slot first if there is none, then overwrites only the mode's own
        /// bytes. Bytes past the written mode keep their earlier values until Clear is called.
        /// </summary>
        private void WriteSlot<T>(T mode) where T : struct
        {
            if (modeData == null)
            {
                Clear();
            }
            byte[] bytes = DriverInterface<T>.GetByteArray(mode);
            Array.Copy(bytes, modeData, bytes.Length);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_ADD_CUSTOM_MODE_ARGS
    {
        /// <summary>
        /// 35 bytes: the display ID, the 27-byte custom mode, and the 4-byte error code the driver
        /// fills in.
        /// </summary>
        public int ulDisplayID;
        public CUI_ESC_CUSTOM_MODE stCustomMode;
        public CUI_ESC_CUSTOMMODE_ERRORCODES eReturnValue;
    }

    /// <summary>
    /// Followed in the raw buffer by ulNumberOfCustomModes CUI_ESC_CUSTOM_MODE records.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_CUSTOM_MODES_ARGS
    {
        /// <summary>
        /// 12 bytes. Example: 3 custom modes give a payload of 12 + 3 × 27 = 93 bytes, or 109 bytes
        /// with the header.
        /// </summary>
        public int ulDisplayID;
        public uint ulNumberOfCustomModes;
        public CUI_ESC_RETURN_VALUES eReturnValue;
    }

    public enum CUI_ESC_CUSTOM_SCALING_OP_TYPE : uint
    {
        /// <summary>
        /// ENABLE is 0, so a zeroed args struct asks for enable.
        /// </summary>
        CUI_ESC_CUSTOM_SCALING_ENABLE = 0,
        CUI_ESC_CUSTOM_SCALING_DISABLE = 1,
        CUI_ESC_CUSTOM_SCALING_APPLY = 2,
    }

    /// <summary>
    /// 16 bytes: the display UID, the operation and the X and Y scaling values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_SET_CUSTOM_SCALING_ARGS
    {
        public int ulDisplayUID;
        public CUI_ESC_CUSTOM_SCALING_OP_TYPE eCustomScalingOpType;
        public uint ulCustomScalingX;
        public uint ulCustomScalingY;
    }
    #endregion

    #region AVI info frame
    public enum CUI_ESC_HDMI_COMMAND : uint
    {
        CUI_ESC_HDMI_COMMAND_GET = 1,
        CUI_ESC_HDMI_COMMAND_SET = 2,
    }

    public enum CUI_ESC_HDMI_INFO_TYPE : uint
    {
        CUI_ESC_AVI_TYPE = 2,
    }

    [Flags]
    public enum CUI_ESC_INFOFRAME_FLAG : uint
    {
        /// <summary>
        /// One bit per AVI setting. SetHDMIConectorInfo accepts exactly one of them and returns
        /// InvalidParameters for any other value, including combinations.
        /// </summary>
        CUI_ESC_AVI_FLAG_ITCONTENT = 0x1,
        CUI_ESC_AVI_FLAG_RGB_QUANT_RANGE = 0x2,
        CUI_ESC_AVI_FLAG_PAR_INFO = 0x4,
    }

    public enum CUI_ESC_AVI_IT_CONTENT : uint
    {
        CUI_ESC_AVI_ITC_NODATA = 0,
        CUI_ESC_AVI_ITC_PHOTO = 1,
        CUI_ESC_AVI_ITC_CINEMA = 2,
        CUI_ESC_AVI_ITC_GAME = 3,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_AVI_ITCONTENT_CAPS
    {
        public byte bGraphicsContent;
        public byte bPhotoContent;
        public byte bCinemaContent;
        public byte bGameContent;
    }

    /// <summary>
    /// 52 bytes: a 16-byte GUID, four 4-byte words (command, type, length and flags), the content
    /// flag, 4 caps bytes, and then the content type, quantization range and aspect ratio words.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_AVI_INFOFRAME_CUSTOM
    {
        public Guid guid;
        public CUI_ESC_HDMI_COMMAND dwCommand;
        public CUI_ESC_HDMI_INFO_TYPE uiTypeCode;
        public uint uiLength;
        public CUI_ESC_INFOFRAME_FLAG dwFlags;
        public uint bITContent;
        public CUI_ESC_AVI_ITCONTENT_CAPS stITContentCaps;
        public CUI_ESC_AVI_IT_CONTENT dwITContentType;
        public uint dwQuantRange;
        /// <summary>
        /// SetHDMIConectorInfo changes only the bits under CUI_ESC_AVIFRAMEINFO_CURRENT_VALUE_MASK
        /// and keeps the other bits from the frame it read.
        /// </summary>
        public uint dwAspectRatio;
    }

    /// <summary>
    /// 56 bytes: the display UID followed by the 52-byte frame.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CUI_ESC_GET_SET_DISPLAY_PARAM_ARGS
    {
        public uint ulDisplayUID;
        /// <summary>
        /// Private, so the frame is reached only through Set and AVIInfoFrame; the constructor
        /// zeroes it.
        /// </summary>
        private CUI_ESC_AVI_INFOFRAME_CUSTOM stAVIInfoFrame;

        public CUI_ESC_GET_SET_DISPLAY_PARAM_ARGS(uint displayUID)
        {
            ulDisplayUID = displayUID;
            stAVIInfoFrame = default(CUI_ESC_AVI_INFOFRAME_CUSTOM);
        }

        public void Set(CUI_ESC_AVI_INFOFRAME_CUSTOM aviInfoFrame)
        {
            stAVIInfoFrame = aviInfoFrame;
        }

        public CUI_ESC_AVI_INFOFRAME_CUSTOM AVIInfoFrame()
        {
            return stAVIInfoFrame;
        }
    }
    #endregion

    #region Power conservation
    public enum PWRCONS_OPERATION : uint
    {
        PWRCONS_OP_FEATURE_SETTINGS = 1,
        PWRCONS_OP_POWER_PLAN_SETTINGS = 2,
    }

    public enum PWRCONS_OPERATION_TYPE : uint
    {
        PWRCONS_OPTYPE_GET = 1,
        PWRCONS_OPTYPE_SET = 2,
    }

    /// <summary>
    /// The power source as a flag, with AC 1 and DC 2, as
    /// COM_ESC_POWER_CONSERVATION_ARGS.PwrSrcType holds it. PWRCONS_PWR_SRC numbers the same
    /// sources from 0, so converting between the two needs a mapping, not a cast.
    /// </summary>
    public enum PWR_SRC_FLAG : uint
    {
        PWR_AC = 1,
        PWR_DC = 2,
    }

    public enum PWRCONS_PWR_SRC : uint
    {
        PWRCONS_PWR_AC = 0,
        PWRCONS_PWR_DC = 1,
    }

    public enum PWRCONS_USER_POWER_PLAN : uint
    {
        PWRCONS_PLAN_DISABLE_POWER_SAVINGS = 0,
        PWRCONS_PLAN_BETTER_POWER_SAVINGS = 1,
        PWRCONS_PLAN_BEST_POWER_SAVINGS = 2,
    }

    /// <summary>
    /// A power feature bit mask; the bits are those EscapeCallGen9.ParsePowerFeatures reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PWRCONS_FEATURE_MASK
    {
        public int PowerFeatures;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PWRCONS_POLICY
    {
        /// <summary>
        /// Supported and Enabled share the same bit layout, so a feature's bit can be tested in
        /// both.
        /// </summary>
        public PWRCONS_FEATURE_MASK Supported;
        public PWRCONS_FEATURE_MASK Enabled;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PWRCONS_DPST_PARAM
    {
        public uint UserMaximumAggrLevel;
        public uint NumOfAvailableAggrLevel;
        /// <summary>
        /// One-byte flags, which make this struct 10 bytes.
        /// </summary>
        public byte IsEPSMSupported;
        public byte IsEPSMEnabled;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PWRCONS_DPS_PARAM
    {
        public uint DpsParamsReturnCode;
        public uint BaseLowRefreshRate;
        public uint LastUserSelectedModeSetRR;
        public uint NumOfRefreshRates;
        /// <summary>
        /// Ten refresh rate slots held as separate fields rather than an array, so no marshalling
        /// attribute is needed for them.
        /// </summary>
        public uint DpsRefreshRate0;
        public uint DpsRefreshRate1;
        public uint DpsRefreshRate2;
        public uint DpsRefreshRate3;
        public uint DpsRefreshRate4;
        public uint DpsRefreshRate5;
        public uint DpsRefreshRate6;
        public uint DpsRefreshRate7;
        public uint DpsRefreshRate8;
        public uint DpsRefreshRate9;
        /// <summary>
        /// Plain bool fields marshal as 4-byte values by default, so these two add 8 bytes and the
        /// struct is 64 bytes.
        /// </summary>
        public bool IsMFD;
        public bool IsSupportForStaticDRRS;
    }

    /// <summary>
    /// 90 bytes: source 4, plan 4, policy 8, DPST 10 and DPS 64.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PWRCONS_OP_FEATURE_SETTINGS_PARAM
    {
        /// <summary>
        /// Uses the 0-based PWRCONS_PWR_SRC, unlike the flag in the outer args.
        /// </summary>
        public PWRCONS_PWR_SRC PwrSrcType;
        public PWRCONS_USER_POWER_PLAN PowerPlan;
        public PWRCONS_POLICY Policy;
        public PWRCONS_DPST_PARAM DpstParams;
        public PWRCONS_DPS_PARAM DpsParams;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PWRCONS_OP_PARAMETERS
    {
        /// <summary>
        /// This is the only member, so the parameters block is exactly the 90-byte feature
        /// settings.
        /// </summary>
        public PWRCONS_OP_FEATURE_SETTINGS_PARAM FeatureSettingsParam;
    }
    #endregion
}
