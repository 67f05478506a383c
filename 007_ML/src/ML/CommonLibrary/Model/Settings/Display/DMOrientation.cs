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
        Clockwise270
    }
}
