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

    /// <summary>
    /// The parts of the initial load data the front end asks for one at a time.
    /// </summary>
    public enum AllComponents
    {
        POWER
    }

    /// <summary>
    /// What a capture request asks the tray to do with the capture library: LoadTitan starts a
    /// recording, any other command stops it.
    /// </summary>
    public enum CaptureSDKCommand
    {
        TITAN_CMDID_INVALID = 0,
        LoadTitan
    }
}
