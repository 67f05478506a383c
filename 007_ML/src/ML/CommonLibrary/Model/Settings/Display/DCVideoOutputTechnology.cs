namespace ML.CommonLibrary.Model.Settings.Display
{
    /// <summary>
    /// The connector of a display path (DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY).
    /// </summary>
    public enum DCVideoOutputTechnology : uint
    {
        OTHER = 0xFFFFFFFF,
        HD15 = 0,
        DVI = 4,
        HDMI = 5,
        DISPLAYPORT_EXTERNAL = 10,
        DISPLAYPORT_EMBEDDED = 11,
        UDI_EMBEDDED = 13,
        INTERNAL = 0x80000000
    }
}
