/*
 * No state at all; only the type distinguishes this signal.
 */
namespace MIVOVEX.Core.Service.HotKey
{
    public class HotKeyChangedMessage
    {
        public HotKeyChangedMessage()
        {
        }
    }
}
