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
        // Names the store and the front end use.
        INTEL_OPTIMIZED = IntelOptimized,
        Optimized = IntelOptimized,
        USER_CREATED = Custom,
        CUSTOM_DEFAULT = DefaultSetting,
        Default = DefaultSetting,
        // Returned by the store for a type name it cannot read.
        ProgramUnknown = 3,
        // A capture profile that ships with the program: it can be neither renamed nor removed.
        BuiltIn = 4,
        ReadOnly = BuiltIn
    }
}
