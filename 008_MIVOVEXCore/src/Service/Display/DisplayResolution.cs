/*
 * Classifies a display by resolution class, with 0 meaning not UHD.
 */
namespace MIVOVEX.Core.Service.Display
{
    public enum DisplayResolution
    {
        NotUHDDisplay = 0,
        e4KDisplay = 1,
        e5KDisplay = 2,
        e8KDisplay = 3,
        e16KDisplay = 4
    }
}
