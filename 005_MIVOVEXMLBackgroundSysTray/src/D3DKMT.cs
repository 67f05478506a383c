using System;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Single-bit values that can be combined, e.g. HardwareAccess | DeviceStatusQuery = 0x3.
    /// </summary>
    [Flags]
    public enum D3DDDI_ESCAPEFLAGS : uint
    {
        HardwareAccess = 0x00000001,       // The command batch(Escape) is hardware access only, not a flip command and requires no other synchronization.
        DeviceStatusQuery = 0x00000002,       // Query device status without synchronization impact.
        ChangeFrameLatency = 0x00000004,       // The private driver data contains a frame latency change.  This should be called only be D3D UMDs.
        NoAdapterSynchronization = 0x00000008,       // No adapter synchronization is needed.  Use CPU event if there is any synchronization.
        Reserved = 0x00000010,       // Reserved.
        VirtualMachineData = 0x00000020,       // Escape data is about the virtual machine information and hint.
        DriverKnownEscape = 0x00000040,       // Driver known escape type. No need for GDI to validate the escape data. It will be a bypass for GDI verifier.
        DriverCommonEscape = 0x00000080,       // The escape is a driver common escape type.
    }

    /// <summary>
    /// One value per escape. These numbers are passed as uint to native code, so existing members
    /// must keep their values.
    /// </summary>
    public enum D3DKMT_ESCAPETYPE : uint
    {
        D3DKMT_ESCAPE_DRIVERPRIVATE = 0,
        D3DKMT_ESCAPE_VIDMM = 1,
        D3DKMT_ESCAPE_TDRDBGCTRL = 2,
        D3DKMT_ESCAPE_VIDSCH = 3,
        D3DKMT_ESCAPE_DEVICE = 4,
        D3DKMT_ESCAPE_DMM = 5 // DMM (Display Mode Management)

        // Do not define here any new escape type.  Use D3DKMT_ESCAPE_DRIVERPRIVATE instead.
    }

}
