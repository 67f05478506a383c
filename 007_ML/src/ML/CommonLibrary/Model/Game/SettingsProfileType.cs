namespace ML.CommonLibrary.Model.Game
{
    public enum SettingsProfileType
    {
        /// <summary>
        /// IntelOptimized is zero, so an uninitialized profile type reads as IntelOptimized.
        /// </summary>
        IntelOptimized = 0,
        Custom,
        DefaultSetting,
        ProgramUnknown,
    }
}
