namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Structure for gamma info
    /// </summary>
    public struct MIVOVEX_Gamma
    {
        /// <summary>
        /// Red, Green and Blue are parallel ramps of the same length.
        /// </summary>
        public uint[] Red;
        public uint[] Green;
        public uint[] Blue;
        /// <summary>
        /// Number of leading entries in each ramp that are meaningful.
        /// </summary>
        public uint usValidEntries;
        /// <summary>
        /// When set, the caller requests the default ramp instead of the arrays.
        /// </summary>
        public bool LoadDefault;
    }
}
