/*
 * Applies the stored Lace power preference at startup, or creates it on first run. A record with a
 * positive Id whose value parses as a bool goes straight to PowerManager.SetLace, and an
 * unparsable value is only logged. Without such a record, True is saved and then applied only if
 * the escape interface reports Lace support. Any exception is caught and logged.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.DataAccess;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Startup
{
    internal class PowerStartup
    {
        private readonly string _appdataDBPath;

        public PowerStartup(string appDataPath)
        {
            _appdataDBPath = appDataPath;
        }

        public async Task Invoke()
        {
            try
            {
                //Read from Database
                var preferences = await SystrayAppContext.Database.GetPreferencesSettingAsync("Lace", _appdataDBPath);
				
				//If it is null, set the value for lace
                if (preferences != null && preferences.Id > 0)
                {
                    // bool.TryParse accepts True or False in any letter case, so the invariant
                    // "True" written below reads back as true on the next start.
                    bool isParsable = bool.TryParse(preferences.Value, out bool laceValue);
                    if (isParsable)
                    {
                        PowerManager.SetLace(laceValue);
                        return;
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<PowerStartup>("SetLace Startup. Failed to parse Power Plan:", LogLevel.ERROR);
                        // Returns without rewriting the bad value, so the same error is logged on
                        // every start until the record changes.
                        return;
                    }
                }
                PreferencesTable record = new PreferencesTable()
                {
                    Name = "Lace",
                    Value = true.ToString(CultureInfo.InvariantCulture),
                };
                await SystrayAppContext.Database.SavePreferencesAsync(record, _appdataDBPath);
                // The support check guards only this first-run path; a value already stored is
                // applied above without it.
                EscapeCall escape = EscapeCall.GetEscapeInterface();
                if (escape.IsLaceSupported())
                {
                    PowerManager.SetLace(true);
                }

            }
            catch (Exception)
            {
                LoggingServices.Instance.WriteLine<PowerStartup>($"Invoke Video Settings Failed", LogLevel.ERROR);
            }
        }
    }
}
