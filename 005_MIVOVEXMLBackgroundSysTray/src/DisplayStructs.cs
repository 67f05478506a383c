/*
 * Sequential-layout structs mirroring native display-configuration records for interop; DCModeInfo
 * overlays DCDesktopImageInfo at offset 16, so its field order must not change.
 */
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DCDesktopImageInfo
    {
        public POINTL PathSourceSize;
        public RECTL DesktopImageRegion;
        public RECTL DesktopImageClip;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct DC2DRegion
    {
        public uint cx;
        public uint cy;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DCDeviceInfoHeader
    {
        public DCDeviceInfoType type;
        public uint size;
        public LUID adapterId;
        public uint id;
    }
}
