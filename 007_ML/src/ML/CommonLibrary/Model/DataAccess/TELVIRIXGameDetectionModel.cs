/*
 * Carries detection results for one title: a status number, launch arguments, executable location
 * and version string.
 */
namespace ML.CommonLibrary.Model.DataAccess
{
    public class TELVIRIXGameDetectionModel
    {
        public int TitleId { get; set; }
        public int DetectionStatus { get; set; }
        public string ActionArguments { get; set; }
        public string ExecutableLocation { get; set; }
        public string GameVersion { get; set; }
    }
}
