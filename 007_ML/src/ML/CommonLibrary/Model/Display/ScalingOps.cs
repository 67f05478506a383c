namespace ML.CommonLibrary.Model.Display
{
    public enum ScalingOps
    {
        /// <summary>
        /// Enable is zero, so an uninitialized value reads as Enable.
        /// </summary>
        Enable = 0x0,
        Disable = 0x1,
        Apply = 0x2
    }
}
