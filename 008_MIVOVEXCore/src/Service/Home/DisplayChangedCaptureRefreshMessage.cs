/*
 * Stateless class; an instance carries nothing beyond its type.
 */
namespace MIVOVEX.Core.Service.Home
{
    public class DisplayChangedCaptureRefreshMessage
    {
        public DisplayChangedCaptureRefreshMessage()
        {
        }
    }
}
