/*
 * Connects operating-system power events and display power-feature settings to the tray process.
 * Power mode changes come in through SystemPowerChangeEvent, which hands them to
 * ProcessPowerChange. Resume and status changes are forwarded as "PowerChange" messages through
 * SystrayAppContext.Instance. Suspend runs a check that can close the application. Each setter
 * builds a PowerResultPayload, calls the matching CorePowerManager method (plan-based setters pass
 * a serialized PowerPlanPayload), and replaces the payload with the JSON reply deserialized; if
 * anything throws, it marks Success false and logs. The class holds no fields, so calls need no
 * particular order.
 */
using Microsoft.Win32;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Power;
using Newtonsoft.Json;
using OneApp.ZALSAREL.CoreLibrary.Power;
using System;
using System.Windows.Forms;
using Windows.Storage;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public static class PowerManager
    {
        public static void InitPowerManager()
        {
        }

        /// <summary>
        /// Has the signature of a Microsoft.Win32 PowerModeChanged handler. The sender is ignored.
        /// Exceptions that reach this frame are logged with their message and inner exception text
        /// instead of propagating into the event source.
        /// </summary>
        public static void SystemPowerChangeEvent(object sender, PowerModeChangedEventArgs eArg)
        {
            try
            {
                ProcessPowerChange(eArg);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SystemPowerChangeEvent. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
        }

        /// <summary>
        /// Runs as async void, so the caller continues at the first await and does not wait for the
        /// message to be sent.
        /// </summary>
        public async static void ProcessPowerChange(PowerModeChangedEventArgs powerEventArgs)
        {
            // A null argument is logged first and then rejected, so the log records the case even
            // when the thrown exception is not observed.
            if (powerEventArgs == null)
            {
                LoggingServices.Instance.WriteLine<PowerModeChangedEventArgs>($"ProcessPowerChange. Null", LogLevel.Error);
                throw new ArgumentNullException("powerEventArgs");
            }

            // Only Resume, Suspend and StatusChange are handled. Any other mode falls through the
            // switch without logging or sending anything.
            switch (powerEventArgs.Mode)
            {
                case PowerModes.Resume:
                    LoggingServices.Instance.WriteLine<SystrayAppContext>($"Power Change - Resume", LogLevel.Information);
                    // Resume is forwarded under the "PowerChange" key with the value
                    // "PowerResume". The break runs only after this send completes.
                    await SystrayAppContext.Instance.SendDataToMIVOVEXApp("PowerChange", "PowerResume");

                    break;

                case PowerModes.Suspend:
                    LoggingServices.Instance.WriteLine<SystrayAppContext>($"Power Change - Suspend", LogLevel.Information);
                    // Suspend sends no message. It runs synchronously, and the process may exit
                    // before any later step runs.
                    ProcessAppSuspend();
                    break;

                case PowerModes.StatusChange:
                    LoggingServices.Instance.WriteLine<SystrayAppContext>($"Power Change - Status Change", LogLevel.Information);
                    // Status changes use the same key as resume but the value "PowerStatus". The
                    // receiver tells the events apart only by the value.
                    await SystrayAppContext.Instance.SendDataToMIVOVEXApp("PowerChange", "PowerStatus");
                    break;
            }
        }

        /// <summary>
        /// Sends "PowerSettingsChange" under the "PowerChange" key. The log line runs only after
        /// the send completes, so a failed send skips the log entry.
        /// </summary>
        public async static void NotifyPowerSettingsChange()
        {
            await SystrayAppContext.Instance.SendDataToMIVOVEXApp("PowerChange", "PowerSettingsChange");
            LoggingServices.Instance.WriteLine<SystrayAppContext>($"Power Change - Status Change", LogLevel.Information);
        }

		/// <summary>
		/// Passes the enable flag to the core library together with the plan and charge type, which
		/// are packed as PowerPlanPayload JSON.
		/// </summary>
		public static PowerResultPayload SetPanelSelfRefresh(bool enable, global::ML.CommonLibrary.Model.Power.PowerPlanTypes powerPlan, global::ML.CommonLibrary.Model.Power.PowerCharge chargeType)
        {
            // This object is what the caller receives only if something inside the try throws.
            // Otherwise it is replaced by the reply.
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                PowerPlanPayload powerPlanPayload = new PowerPlanPayload
                {
                    PowerPlanTypes = powerPlan,
                    PowerCharge = chargeType
                };

                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetPanelSelfRefresh(enable, Newtonsoft.Json.JsonConvert.SerializeObject(powerPlanPayload));
                // Success and the other fields come from the core library's JSON reply, not from
                // the preset above.
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                // Covers failures in serialization, the core call or deserialization alike. In
                // each case the local object is returned with Success false.
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetPanelSelfRefresh. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This API is used to enable/disable LACE
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public static PowerResultPayload SetLace(bool enable)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                // Only the flag is sent. No power plan or charge type is involved, unlike the
                // plan-based setters.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetLace(enable);
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetLace. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        public static PowerResultPayload SetEBLG(bool enable)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                // Same flag-only pattern as SetLace. The reply string is deserialized into the
                // result the same way.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetEBLG(enable);
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetEBLG. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This API enables / disable DRRS and also sets the level
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PowerResultPayload SetDRRSLevel(uint value)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                // The uint is passed through unchanged. Any interpretation of its range belongs to
                // CorePowerManager.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetDRRSLevel(value);
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetDRRSLevel. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This function would take set the power plan
        /// </summary>
        /// <param name="powerPlan">power plan type</param>
        /// <returns>PowerResultPayload</returns>
        public static PowerResultPayload SetPowerPlan(global::ML.CommonLibrary.Model.Power.PowerPlanTypes powerPlan, global::ML.CommonLibrary.Model.Power.PowerCharge chargeType)
        {
            // Success is not preset here. Until the reply replaces it, the object holds whatever
            // PowerResultPayload defaults to.
            PowerResultPayload powerResult = new PowerResultPayload();
            try
            {
                // The plan and charge type are the whole input. They are serialized to JSON and
                // the string is handed to the core library.
                PowerPlanPayload powerPlanPayload = new PowerPlanPayload();
                powerPlanPayload.PowerPlanTypes = powerPlan;
                powerPlanPayload.PowerCharge = chargeType;

                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetPowerPlan(Newtonsoft.Json.JsonConvert.SerializeObject(powerPlanPayload));
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                // Reached when any step fails. The default object is returned with Success forced
                // to false.
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetPowerPlan. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This function would enable or disable DPST for a given power power
        /// </summary>
        /// <param name="enable">set true to enable and false to disable DPST</param>
        /// <param name="powerPlan">power plan type</param>
        /// <param name="chargeType">charge type</param>
        /// <returns></returns>
        public static PowerResultPayload SetDPST(bool enable, global::ML.CommonLibrary.Model.Power.PowerPlanTypes powerPlan, global::ML.CommonLibrary.Model.Power.PowerCharge chargeType)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                PowerPlanPayload powerPlanPayload = new PowerPlanPayload
                {
                    PowerPlanTypes = powerPlan,
                    PowerCharge = chargeType
                };

                // The flag travels as its own argument and the plan and charge type as JSON, so
                // one call targets one plan and charge combination.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetDPST(enable, Newtonsoft.Json.JsonConvert.SerializeObject(powerPlanPayload));
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetDPST. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This function would set the DPST level for a given power plan
        /// </summary>
        /// <param name="level">DPST level</param>
        /// <param name="powerPlan">power plan type</param>
        /// <param name="chargeType">charge type</param>
        /// <returns></returns>
		public static PowerResultPayload SetDPSTLevel(int level, global::ML.CommonLibrary.Model.Power.PowerPlanTypes powerPlan, global::ML.CommonLibrary.Model.Power.PowerCharge chargeType)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                PowerPlanPayload powerPlanPayload = new PowerPlanPayload
                {
                    PowerPlanTypes = powerPlan,
                    PowerCharge = chargeType
                };

                // The level is passed on as is. No range is checked in this method, so a negative
                // or out-of-range value reaches CorePowerManager unchanged.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetDPSTLevel(level, Newtonsoft.Json.JsonConvert.SerializeObject(powerPlanPayload));
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetDPSTLevel. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This function would enable or disable EPSM for a given power power
        /// </summary>
        /// <param name="enable">set true to enable and false to disable EPSM</param>
        /// <param name="powerPlan">power plan type</param>
        /// <param name="chargeType">charge type</param>
        /// <returns></returns>
        public static PowerResultPayload SetEPSM(bool enable, global::ML.CommonLibrary.Model.Power.PowerPlanTypes powerPlan, global::ML.CommonLibrary.Model.Power.PowerCharge chargeType)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            powerResult.Success = true;
            try
            {
                PowerPlanPayload powerPlanPayload = new PowerPlanPayload
                {
                    PowerPlanTypes = powerPlan,
                    PowerCharge = chargeType
                };
                // Same shape as SetDPST: the flag plus plan and charge JSON, with the reply string
                // turned back into a PowerResultPayload.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetEPSM(enable, Newtonsoft.Json.JsonConvert.SerializeObject(powerPlanPayload));
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetEPSM. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// This function would enable or disable Adaptive brightness for a given power power
        /// </summary>
        /// <param name="enable">set true to enable and false to disable Adaptive brightness</param>
        /// <param name="powerPlan">power plan type</param>
        /// <param name="powerCharge">charge type</param>
        /// <returns></returns>
        public static PowerResultPayload SetAdaptiveBrightness(bool enable, global::ML.CommonLibrary.Model.Power.PowerPlanTypes powerPlan, global::ML.CommonLibrary.Model.Power.PowerCharge powerCharge)
        {
            // Like SetPowerPlan, there is no Success preset. The returned object is either the
            // deserialized reply or the default object marked false.
            PowerResultPayload powerResult = new PowerResultPayload();
            try
            {
                PowerPlanPayload powerPlanPayload = new PowerPlanPayload();
                powerPlanPayload.PowerPlanTypes = powerPlan;
                powerPlanPayload.PowerCharge = powerCharge;
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetAdaptiveBrightness(enable, Newtonsoft.Json.JsonConvert.SerializeObject(powerPlanPayload));
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetAdaptiveBrightness. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// Function to get all initialization features
        /// </summary>
        /// <returns></returns>
        public static PowerFeatureSettings GetAllInitializationFeatures()
        {
            // A default-constructed settings object is returned when the call or parsing fails.
            // There is no Success flag here, so a failure shows only in the log.
            PowerFeatureSettings fullFeatureList = new PowerFeatureSettings();
            try
            {
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.GetAllInitializationFeatures();
                // The whole feature list arrives in one JSON string and is mapped onto
                // PowerFeatureSettings in a single step.
                fullFeatureList = JsonConvert.DeserializeObject<PowerFeatureSettings>(res);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetAllInitializationFeatures. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return fullFeatureList;
        }

        /// <summary>
        /// This API is used to enable/disable DRRS as well as to set the level
        /// </summary>
        /// <param name="value">Enable Disable</param>
        /// <param name="level">level</param>
        /// <returns></returns>
        public static PowerResultPayload SetDRRS(bool value, uint level)
        {
            PowerResultPayload powerResult = new PowerResultPayload();
            try
            {
                // Sends the enable flag and the level in one call, whereas SetDRRSLevel sends only
                // a single uint.
                var res = OneApp.ZALSAREL.CoreLibrary.Power.CorePowerManager.SetDRRS(value, level);
                powerResult = JsonConvert.DeserializeObject<PowerResultPayload>(res);
            }
            catch (Exception ex)
            {
                powerResult.Success = false;
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetDRRS. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
            return powerResult;
        }

        /// <summary>
        /// Decides on suspend whether the tray app should exit. It exits only when the build is
        /// 19041 or later, the stored "AppSuspendedKey" setting parses as true, and the HKCU
        /// WinLogon "RestartApps" value is not 1. Every failure is logged and the app keeps
        /// running.
        /// </summary>
        private static void ProcessAppSuspend()
        {
            try
            {
                //Get current OS build.
                if (System.Environment.OSVersion.Version.Build >= 19041)
                {
                    // Reached only on build 19041 or later. The flag is read from the app's local
                    // settings container.
                    var roamingSettings = ApplicationData.Current.LocalSettings;
                    // Continues only if the key exists and holds a non-null value. A missing key
                    // leaves the app running.
                    if (roamingSettings.Values.TryGetValue("AppSuspendedKey", out var item) && (item != null))
                    {
                        item = item.ToString();
                        // bool.TryParse accepts "True" or "false" in any letter case. Any other
                        // text gives false, so both the parse result and the parsed value must be
                        // true to continue.
                        var setValues = bool.TryParse(item.ToString(), out bool btempappsuspendvalue);
                        if (btempappsuspendvalue && setValues == true)
                        {
                            // Starts at 0, so a missing RestartApps value counts as "not 1" and
                            // leads to the exit below.
                            int uiExitVal = 0;
                            // Reads RestartApps from the current user's WinLogon key through
                            // RegistryService.
                            var keyValue = RegistryService.ReadHKCU("Software\\Microsoft\\Windows NT\\CurrentVersion\\WinLogon", "RestartApps", false, true);
                            if (keyValue != null)
                            {
                                // The cast requires the stored object to be a boxed int. Any other
                                // type throws InvalidCastException, which the outer catch logs,
                                // and the app does not exit.
                                uiExitVal = (int)keyValue;
                            }
                            LoggingServices.Instance.WriteLine<SystrayAppContext>($"Power Change - RestartApps val: {uiExitVal.ToString()}", LogLevel.Information);

                            // For example, RestartApps = 1 keeps the app running, while 0 or a
                            // missing value closes it.
                            if (uiExitVal != 1)
                            {
                                LoggingServices.Instance.WriteLine<SystrayAppContext>($"Power Change - Exiting app as no UI", LogLevel.Information);
                                // Asks the Windows Forms message loops to close. Code after this
                                // call still runs until the method returns.
                                Application.Exit();
                            }
                        } /** btempappsuspendvalue **/
                    } /** valueobject = app suspended key **/
                } /** OS build >= 19041 **/
            }
            catch (Exception ex)
            {
                // Catches failures from the settings store, the registry read or the cast. Suspend
                // handling then ends without exiting.
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"ProcessAppSuspend. Exception:{ex.Message}{ex.InnerException?.ToString()}", LogLevel.Error);
            }
        }
    }
}
