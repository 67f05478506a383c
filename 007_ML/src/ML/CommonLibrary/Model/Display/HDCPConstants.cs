/*
 * Names HDCP versions; 0, the default value, marks invalid.
 */
namespace ML.CommonLibrary.Model.Display
{
    public enum HDCPConstants
    {
        INVALIDHDCPVERSION = 0,
        HDCP1_4 = 1,
        HDCP2_2 = 2
    }
}
