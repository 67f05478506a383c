/*
 * Carries no data; its arrival alone tells receivers to refresh the UI.
 */
namespace MIVOVEX.Core.Message
{
    public class RefreshUIMessage
    {
        public RefreshUIMessage() { }
    }
}
