namespace ML.CommonLibrary.Model.Settings
{
    public enum VideoInputRangeEnum
    {
        /// <summary>
        /// Zero disables it, and 1 and 2 match the Limited and Full ordering in QRange.
        /// </summary>
        Disable = 0,
        Limited = 1,
        Full = 2
    }
}
