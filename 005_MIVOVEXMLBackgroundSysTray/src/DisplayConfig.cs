using System;
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Values are the native request codes. ForceUint32 makes the enum span the full 32-bit range,
    /// like the native enum.
    /// </summary>
    public enum DCDeviceInfoType : uint
    {
        GetSourceName = 1,               /* Q: Get a user friendly (for example "MyDisplay.DVI") name for the source. */
        GetTargetName = 2,               /* Q: Get a user friendly (for example "MyMonitor.27in.100hz") name for the target. */
        GetTargetPreferredMode = 3,      /* Q: Get the preferred mode specified in target mode. */
        GetAdapterName = 4,              /* Q: Get (mostly) unfriendly name for the adapter. */
        SetTargetPersistence = 5,        /* Set the target persistence for the device. */
        GetTargetBaseType = 6,           /* Get the target's base type/technology (CRT, HDD, DVI,MIRACAST,WIRELESS_DISPLAY) */
        GetVirtualResoultionSupport = 7, /* Q: Get the support for virtual resolution */
        SetVirtualResolutionSupport = 8, /* S: Enable/disable virtual resolution support */
        GetAdvancedColorInfo = 9,       /* Q: Get bits per color channel and display advanced color capabilities */
        SetAdvancedColorInfo = 10,       /* S: Set advanced color state for the desired target */
        GetSDRWhiteLevel = 11,            /** Get White level multiplier as specified by user in Display Settings. */
        ForceUint32 = 0xffffffff,
    }

    [Flags]
    public enum DCFlags : uint
    {
        /// <summary>
        /// The path is in use
        /// </summary>
        PathActive = 0x00000001,
    }

    /// <summary>
    /// infoType says which member of the overlapping union in DCModeInfo is meaningful. 3 is its
    /// own kind, not Source combined with Target.
    /// </summary>
    [Flags]
    public enum DCModeInfoType : uint
    {
        Source = 1,
        Target = 2,
        DesktopImage = 3,
        ForceUint32 = 0xFFFFFFFF,
    }

    /// <summary>
    /// Mirrors a native union: targetMode, sourceMode and desktopImageInfo share offset 16, so
    /// writing one overwrites the others. Read only the member that infoType names.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DCModeInfo
    {
        [FieldOffset(0)]
        public DCModeInfoType infoType;

        [FieldOffset(4)]
        public UInt32 id;

        /// <summary>
        /// adapterId fills offsets 8 to 15. It must stay 8 bytes so that it ends before the union
        /// at offset 16.
        /// </summary>
        [FieldOffset(8)]
        public LUID adapterId;

        [FieldOffset(16)]
        public DCTargetMode targetMode;

        [FieldOffset(16)]
        public DCSourceMode sourceMode;

        [FieldOffset(16)]
        public DCDesktopImageInfo desktopImageInfo;
    };

    /// <summary>
    /// Sequential layout: field order and sizes must match the native path record exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCPathInfo
    {
        public DCPathSourceInfo sourceInfo;
        public DCPathTargetInfo targetInfo;
        public DCPathInfoFlags flags;
    };


    [Flags]
    public enum DCPixelFormat : uint
    {
        Pixelformat8Bpp = 1,
        Pixelformat16Bpp = 2,
        Pixelformat24Bpp = 3,
        Pixelformat32Bpp = 4,
        PixelformatNongdi = 5,
        PixelformatForceUint32 = 0xffffffff,
    }

    /// <summary>
    /// InterlacedUpperfieldfirst is the same value as Interlaced (2). Lower field first is 3.
    /// </summary>
    [Flags]
    public enum DCScanLineOrdering : uint
    {
        Unspecified = 0,
        Progressive = 1,
        Interlaced = 2,
        InterlacedUpperfieldfirst = Interlaced,
        InterlacedLowerfieldfirst = 3,
        ForceUint32 = 0xFFFFFFFF,
    }

    /// <summary>
    /// Sits inside the DCModeInfo union at offset 16, so its size and order must match the native
    /// source mode.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCSourceMode
    {
        public Int32 width;
        public Int32 height;
        public DCPixelFormat pixelFormat;
        public POINTL position;
    };

    [Flags]
    public enum DCSourceStatus
    {
        /// <summary>
        /// The path is in use
        /// </summary>
        InUse = 0x00000001
    };
}
