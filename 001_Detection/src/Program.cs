/*
 * Holds one game's title id, name, status value, startup arguments and detection actions as
 * settable properties.
 */
namespace Detection
{
    class GameJson
    {
        public int TitleId { get; set; }

        public string Name { get; set; }

        public int TELVIRIXStatus { get; set; }

        public string StartupArguments { get; set; }

        public DetectionAction[] GameDetectionActions { get; set; }
    }
}
