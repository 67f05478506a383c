namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Structure for power conservation info
    /// </summary>
    public struct PowerConservation
    {
        /// <summary>
        /// Stored as long, so values keep their full width when passed to native code.
        /// </summary>
        public long PowerSource;
        public long Operation;
        public long OpType;
    };
}
