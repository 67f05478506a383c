/*
 * Declares telemetry writing, either by event type with a string payload or by setting type, plus
 * a switch that enables or disables it.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Telemetry;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Telemetry
{
    public interface ITelemetryService
    {
        bool TelemetryEnabled { get; }
        Task<bool> WriteEvent(TelemetryTypeID type, string data);

        Task WriteEvent(SettingType settingType);

        Task SetTelemetryEnabledValue(bool enabled);
    }
}
