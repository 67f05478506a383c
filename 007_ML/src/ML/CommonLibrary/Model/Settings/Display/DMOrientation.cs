namespace ML.CommonLibrary.Model.Settings.Display
{
    /// <summary>
    /// Flags for display panel orientation values
    /// </summary>
    public enum DMOrientation
    {
        Default = 0,
        Clockwise90,
        Clockwise180,
        Clockwise270,
        // The DEVMODE dmDisplayOrientation names.
        DMDO_DEFAULT = Default,
        DMDO_90 = Clockwise90,
        DMDO_180 = Clockwise180,
        DMDO_270 = Clockwise270
    }
}
