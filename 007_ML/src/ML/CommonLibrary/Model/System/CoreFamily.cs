namespace ML.CommonLibrary.Model.System
{
    public enum CoreFamily
    {
        /// <summary>
        /// GenUnknown is zero, so an unset family reads as unknown.
        /// </summary>
        GenUnknown,
        Gen9,
        Gen10,
        Gen11,
        Gen12
    }
}
