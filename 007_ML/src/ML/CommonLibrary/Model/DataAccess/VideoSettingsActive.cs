/*
 * Pairs a video settings ID with an int isActive marker.
 */
namespace ML.CommonLibrary.Model.DataAccess
{
    public class VideoSettingsActive
    {
        public int ID { get; set; }
        public int isActive { get; set; }
    }
}
