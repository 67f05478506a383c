namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Defines the quantization range values
    /// </summary>
    public enum QRange
    {
        /// <summary>
        /// Default is zero and comes before Limited and Full, so the implicit values are 1 and 2.
        /// </summary>
        Default = 0,
        Limited,
        Full
    }
}
