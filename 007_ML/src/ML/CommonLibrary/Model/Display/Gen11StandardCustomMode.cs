namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Structure for get the ESC_CUSTOM_MODE_TYPE_STANDARD.
    /// </summary>
    public struct Gen11StandardCustomMode
    {
        /// <summary>
        /// Standard mode gives only the resolution, with no timing fields.
        /// </summary>
        public ushort usXRes;
        public ushort usYRes;
    }
}
