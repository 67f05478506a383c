/*
 * Empty class with no state; only its type carries meaning.
 */
namespace MIVOVEX.Core.Service.Display
{
    public class DisplaySwatchChangedMessage
    {
        public DisplaySwatchChangedMessage()
        {
        }
    }
}
