/*
 * Declares the native structs and flag enums that the tray passes to the Windows display
 * configuration and device-mode calls. Every struct is laid out sequentially so that its field
 * order matches the native layout, and its strings are fixed inline UTF-16 buffers, which gives
 * each struct a fixed size. The path structs pack two 16-bit indexes into one 32-bit field, which
 * is read and written through the properties beside it.
 */
using System;
using System.Runtime.InteropServices;
using ML.CommonLibrary.Model.Settings.Display;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Adapter identifier, 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LUID
    {
        /// <summary>
        /// LowPart is unsigned and HighPart signed, and they stay in this order to match the native
        /// identifier.
        /// </summary>
        public uint LowPart;
        public int HighPart;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINTL
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECTL
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [Flags]
    public enum QueryDisplayFlags : uint
    {
        AllPaths = 0x00000001,
        OnlyActivePaths = 0x00000002,
        DatabaseCurrent = 0x00000004,
        /// <summary>
        /// VirtualModeAware makes the path index fields read as the packed 16-bit pairs handled
        /// below.
        /// </summary>
        VirtualModeAware = 0x00000010,
    }

    [Flags]
    public enum SdcFlags : uint
    {
        TopologySupplied = 0x00000010,
        UseSuppliedDisplayConfig = 0x00000020,
        Apply = 0x00000080,
        NoOptimization = 0x00000100,
        SaveToDatabase = 0x00000200,
        AllowChanges = 0x00000400,
        ForceModeEnumeration = 0x00001000,
        VirtualModeAware = 0x00008000,
    }

    [Flags]
    public enum DCTopologyId : uint
    {
        None = 0x00000000,
        Clone = 0x00000002,
        Extend = 0x00000004,
    }

    public enum D3DmdtVideoSignalStandard : uint
    {
        Other = 255,
    }

    /// <summary>
    /// A frequency as numerator over denominator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCRational
    {
        public uint numerator;
        public uint denominator;

        public uint GetHz()
        {
            // Integer division: 60000 over 1001 gives 59, and a zero denominator throws
            // DivideByZeroException.
            return numerator / denominator;
        }

        public void SetHz(uint hz)
        {
            // Stores a whole rate as hz over 1, so GetHz returns it unchanged.
            numerator = hz;
            denominator = 1;
        }
    }

    /// <summary>
    /// 48 bytes; pixelRate keeps it 8-byte aligned.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCVideoSignalInfo
    {
        public ulong pixelRate;
        public DCRational hSyncFreq;
        public DCRational vSyncFreq;
        public DC2DRegion activeSize;
        public DC2DRegion totalSize;
        public D3DmdtVideoSignalStandard videoStandard;
        public DCScanLineOrdering ScanLineOrdering;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DCTargetMode
    {
        public DCVideoSignalInfo targetVideoSignalInfo;
    }

    /// <summary>
    /// 20 bytes. modeInfoIdx is a union: with virtual-mode-aware queries its low 16 bits are the
    /// clone group and its high 16 bits the source mode index.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCPathSourceInfo
    {
        public LUID adapterId;
        public uint id;
        /// <summary>
        /// When the query was virtual-mode aware, this holds the two 16-bit indexes that the
        /// properties below read.
        /// </summary>
        public uint modeInfoIdx;
        public uint statusFlags;

        public uint cloneGroupId
        {
            // With modeInfoIdx 0x00030002, the clone group is 2 and the source mode index is 3.
            get { return modeInfoIdx & 0xFFFF; }
            // Keeps the high half and masks value to 16 bits, so 0x10001 is stored as 1.
            set { modeInfoIdx = (modeInfoIdx & 0xFFFF0000) | (value & 0xFFFF); }
        }

        public uint sourceModeIdx
        {
            get { return modeInfoIdx >> 16; }
            // The shift drops bits above 16, so a value of 0x10005 is stored as 5, and the clone
            // group in the low half is kept.
            set { modeInfoIdx = (modeInfoIdx & 0xFFFF) | (value << 16); }
        }
    }

    /// <summary>
    /// 48 bytes. modeInfoIdx is a union: with virtual-mode-aware queries its low 16 bits are the
    /// desktop image index and its high 16 bits the target mode index.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCPathTargetInfo
    {
        public LUID adapterId;
        public uint id;
        public uint modeInfoIdx;
        public DCVideoOutputTechnology outputTechnology;
        public DCRotation rotation;
        public DCScaling scaling;
        public DCRational refreshRate;
        public DCScanLineOrdering scanLineOrdering;
        /// <summary>
        /// A bool in a marshaled struct defaults to a 4-byte Win32 BOOL, which the 48-byte size
        /// relies on.
        /// </summary>
        public bool targetAvailable;
        public uint statusFlags;

        public uint desktopModeIdx
        {
            // With modeInfoIdx 0x00010004, the desktop image index is 4 and the target mode index
            // is 1.
            get { return modeInfoIdx & 0xFFFF; }
            set { modeInfoIdx = (modeInfoIdx & 0xFFFF0000) | (value & 0xFFFF); }
        }

        public uint targetModeIdx
        {
            get { return modeInfoIdx >> 16; }
            set { modeInfoIdx = (modeInfoIdx & 0xFFFF) | (value << 16); }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DCTargetPreferredMode
    {
        public DCDeviceInfoHeader header;
        public int Width;
        public int Height;
        public DCTargetMode TargetMode;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DCTargetDeviceName
    {
        public DCDeviceInfoHeader header;
        public uint flags;
        public DCVideoOutputTechnology outputTechnology;
        public ushort edidManufactureId;
        public ushort edidProductCodeId;
        public uint connectorInstance;
        /// <summary>
        /// ByValTStr keeps a fixed 64-character buffer inline; a longer name is cut to fit, leaving
        /// room for the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string monitorFriendlyDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string monitorDevicePath;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DCSourceDeviceName
    {
        public DCDeviceInfoHeader header;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string viewGdiDeviceName;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DCAdapterName
    {
        public DCDeviceInfoHeader header;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string AdapterDevicePath;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DCTargetBaseType
    {
        public DCDeviceInfoHeader header;
        public DCVideoOutputTechnology OutputTechnology;
    }

    [Flags]
    public enum DMFields : uint
    {
        /// <summary>
        /// dmFields tells the call which members are set; these two mark the width and the height.
        /// </summary>
        DM_PELSWIDTH = 0x00080000,
        DM_PELSHEIGHT = 0x00100000,
    }

    [Flags]
    public enum DMFlags : uint
    {
        /// <summary>
        /// Set in dmDisplayFlags for an interlaced mode.
        /// </summary>
        DM_INTERLACED = 0x00000002,
    }

    public enum DisplayFixedOutput
    {
        /// <summary>
        /// These values go into dmDisplayFixedOutput as an int.
        /// </summary>
        Default = 0,
        Stretch = 1,
        Center = 2,
    }

    /// <summary>
    /// The display form of the device mode, 220 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DEVMODE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;
        /// <summary>
        /// The Win32 calls read dmSize as the struct's size, so it is set before the struct is
        /// passed.
        /// </summary>
        public short dmSize;
        public short dmDriverExtra;
        public DMFields dmFields;
        /// <summary>
        /// dmPosition, dmDisplayOrientation and dmDisplayFixedOutput take the place that the
        /// printer form's fields hold in the native union.
        /// </summary>
        public POINTL dmPosition;
        public DMOrientation dmDisplayOrientation;
        public int dmDisplayFixedOutput;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        public short dmLogPixels;
        public int dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public DMFlags dmDisplayFlags;
        public int dmDisplayFrequency;
        public int dmICMMethod;
        public int dmICMIntent;
        public int dmMediaType;
        public int dmDitherType;
        public int dmReserved1;
        public int dmReserved2;
        public int dmPanningWidth;
        public int dmPanningHeight;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DISPLAY_DEVICE
    {
        /// <summary>
        /// Win32 reads cb as the struct's size, so callers set it before passing the struct.
        /// </summary>
        public int cb;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString;
        public int StateFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;
    }
}
