/*
 * Member-free class; an instance conveys nothing except its type.
 */
namespace MIVOVEX.Core.Service.Video
{
    public class RefreshVideoMessage
    {
        public RefreshVideoMessage()
        {
        }
    }
}
