namespace Detection.Database
{
    /// <summary>
    /// A game as the detector reads it: GameJSON is the title in the form that Detector
    /// deserializes into Title.
    /// </summary>
    internal class TelvirixGameInfo
    {
        public int TitleID { get; set; }
        public string Name { get; set; }
        public int TELVIRIXStatus { get; set; }
        public string GameJSON { get; set; }
    }
}
