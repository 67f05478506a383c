/*
 * Holds one custom display timing: byte masks and flags, then horizontal and vertical active,
 * front porch, back porch, sync width and scan rate as ushort values.
 */
namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Structure for get the ESC_CUSTOM_MODE_TYPE_ADVANCED.
    /// </summary>
    public struct Gen9AdvancedCustomMode
    {
        /// <summary>
        /// Declaration order sets the struct's default sequential layout, so keep the field order
        /// if the struct is marshalled.
        /// </summary>
        public byte ucBppMask;
        public byte ucPolarityMask;
        public byte bHSyncPolarity;
        public byte bVSyncPolarity;
        public byte ucScanTypeMask;
        public byte bInterlaced;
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
    }
}
