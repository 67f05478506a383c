/*
 * Writes the EnableScreenRecording preference as the invariant-culture string of false into the
 * preferences database at the given path each time Invoke runs, whatever value was stored before.
 * Any exception from the save is caught and logged, so the startup sequence carries on.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Startup
{
    internal class CaptureStartup
    {
        private readonly string _appdataDBPath;

        public CaptureStartup(string appDataPath)
        {
            _appdataDBPath = appDataPath;
        }
        public async Task Invoke()
        {
            try
            {
                bool enableSR = false;

                PreferencesTable record = new PreferencesTable()
                {
                    Name = "EnableScreenRecording",
                    Value = enableSR.ToString(CultureInfo.InvariantCulture),
                };

                // Awaited inside the try so that a failed save is logged by the catch below
                // instead of escaping.
                await SystrayAppContext.Database.SavePreferencesAsync(record, _appdataDBPath);
            }
            catch (Exception)
            {
                LoggingServices.Instance.WriteLine<CaptureStartup>($"Invoke Capture Settings Failed", LogLevel.ERROR);
            }
        }
    }
}
