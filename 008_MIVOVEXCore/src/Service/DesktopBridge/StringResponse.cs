/*
 * Single-string payload type whose parameterless constructor meets the bridge's new() constraint.
 */
namespace MIVOVEX.Core.Service.DesktopBridge
{
    public class StringResponse
    {
        public StringResponse()
        {
        }

        public string Value
        {
            get;
            set;
        }
    }
}
