/*
 * Carries no data; the type itself is the whole message.
 */
namespace MIVOVEX.Core.Service.Telemetry
{
    public class TelemetryEnabledMessage
    {
        public TelemetryEnabledMessage()
        {
        }
    }
}
