/*
 * Telemetry events are written to the app log only while the user's consent flag in local settings
 * reads true. Setting the flag stores it and announces the change through the messenger, so
 * listeners can read TelemetryEnabled again.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Telemetry;
using Windows.Storage;

namespace MIVOVEX.Core.Service.Telemetry
{
    /// <summary>
    /// The user's consent is the local setting "TelemetryEnabled" (off until given); events go to
    /// the log while it is on.
    /// </summary>
    public class TelemetryService : ITelemetryService
    {
        private const string ConsentKey = "TelemetryEnabled";

        /// <summary>
        /// The flag is stored as a string ("True"/"False" from SetTelemetryEnabledValue), so it is
        /// parsed back; a missing key or a null or unparsable value counts as no consent.
        /// </summary>
        public bool TelemetryEnabled =>
            ApplicationData.Current.LocalSettings.Values.TryGetValue(ConsentKey, out object value) && bool.TryParse(value?.ToString(), out bool enabled) && enabled;

        public Task<bool> WriteEvent(TelemetryTypeID type, string data)
        {
            if (!TelemetryEnabled)
            {
                // False tells the caller that the event was dropped for lack of consent.
                return Task.FromResult(false);
            }
            LoggingServices.Instance.WriteLine<TelemetryService>($"Telemetry {type}: {data}", LogLevel.Info);
            return Task.FromResult(true);
        }

        public Task WriteEvent(SettingType settingType) => WriteEvent(TelemetryTypeID.UI, settingType.ToString());

        public Task SetTelemetryEnabledValue(bool enabled)
        {
            ApplicationData.Current.LocalSettings.Values[ConsentKey] = enabled.ToString();
            ServiceLocator.GetService<IMessenger>()?.Send(new TelemetryEnabledMessage());
            return Task.CompletedTask;
        }
    }
}
