/*
 * Holds an integer ID and an integer isActive value, nothing more.
 */
namespace ML.CommonLibrary.Model.DataAccess
{
    public class CaptureSettingsActive
    {
        public int ID { get; set; }
        public int isActive { get; set; }

    }
}
