namespace ML.CommonLibrary.Model.Bridge
{
    public enum UserModesEnum
    {
        Unknown,
        Enabled,
        Disabled
    }

    public enum PreferenceGeneralType
    {
        Get_Basic_Settings,
        Get_Lock_Display,
        Set_Lock_Display
    }

    /// <summary>
    /// What GetURLData does with a download: read it as text, or store it as a library or payload.
    /// </summary>
    public enum TELVIRIXDownloadType
    {
        Text,
        Dll,
        Payload
    }
}
