namespace ML.CommonLibrary.Model.Settings
{
    public enum VideoInputRangeEnum
    {
        /// <summary>
        /// Zero disables it, and 1 and 2 match the Limited and Full ordering in QRange.
        /// </summary>
        Disable = 0,
        Limited = 1,
        Full = 2,
        // Stored input range 2 in the video settings table.
        FullBlackAndWhite = 3,
        // Names the tray's video features use: PC is the full range, video the limited one.
        InputRangeVideo = Limited,
        InputRangePC = Full
    }
}
