namespace ML.CommonLibrary.Model.Display
{
    public enum ScalingOps
    {
        /// <summary>
        /// Enable is zero, so an uninitialized value reads as Enable.
        /// </summary>
        Enable = 0x0,
        Disable = 0x1,
        Apply = 0x2,
        // Names the tray uses: Set applies the X and Y values, Clear disables custom scaling.
        Set = Apply,
        Clear = Disable,
        OPS_SET_UI_SCALING = Apply,
        OPS_DISABLE_CUSTOM_SCALING = Disable,
        OPS_SET_AUTO_SCALING = Enable
    }
}
