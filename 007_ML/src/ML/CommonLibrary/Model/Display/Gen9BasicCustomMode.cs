/*
 * Holds a simple custom mode: resolution, refresh and bpp bytes, underscan, a timing standard and
 * scan flags.
 */
namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Structure for get the ESC_CUSTOM_MODE_TYPE_BASIC.
    /// </summary>
    public struct Gen9BasicCustomMode
    {
        public ushort usXRes;
        public ushort usYRes;
        public byte ucRRValue;
        public byte ucBppMask;
        public byte ucUnderScanPerct;
        /// <summary>
        /// The enum starts at 1, so a zeroed struct holds an unnamed timing value.
        /// </summary>
        public Gen9_ModeTimingStd eTimingStd;
        public byte ucScanTypeMask;
        public byte bInterlaced;
    }
}
