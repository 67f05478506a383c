namespace Detection.Database
{
    /// <summary>
    /// The stored detection of a game: DetectionStatus 1 is detected, StartupParameters is the
    /// JSON array of the title's startup arguments.
    /// </summary>
    internal class TelvirixGameDetection
    {
        public int TitleID { get; set; }
        public int DetectionStatus { get; set; }
        public int? ActionID { get; set; }
        public string ActionArguments { get; set; }
        public string ExecutableLocation { get; set; }
        public string StartupParameters { get; set; }
        public string GamesVersion { get; set; }
    }
}
