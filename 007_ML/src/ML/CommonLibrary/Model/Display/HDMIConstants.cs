/*
 * Three HDMI states; zero, the default, means INVALID, not absent.
 */
namespace ML.CommonLibrary.Model.Display
{
    public enum HDMIConstants
    {
        INVALID = 0,
        HDMI_PRESENT = 1,
        HDMI_NOTPRESENT = 2
    }
}
