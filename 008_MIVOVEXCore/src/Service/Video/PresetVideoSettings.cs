namespace MIVOVEX.Core.Service.Video
{
    /// <summary>
    /// Identifiers and text strings for default preset values for all video settings.
    /// </summary>
    public static class PresetVideoSettings
    {
        /// <summary>
        /// Preset ids start above 100000 so they do not clash with user profile ids.
        /// </summary>
        public const int DEFAULT = 100001;
        public const string DEFAULT_NAME = "Default";

        public const int BRIGHT = 100002;
        public const string BRIGHT_NAME = "Brighten Video";

        public const int DARK = 100003;
        public const string DARK_NAME = "Darken Video";

        /// <summary>
        /// No name constant; custom profiles carry names users give them.
        /// </summary>
        public const int CUSTOM = 100004;
    }
}
