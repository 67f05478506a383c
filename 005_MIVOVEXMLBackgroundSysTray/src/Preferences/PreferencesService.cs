/*
 * Dispatches a preferences request on its Type and returns an untyped result. Basic settings give
 * a CorporateUserSettingPayload, reading or writing the lock-display setting gives a
 * LockDisplayResultPayload, and a null request or any other type gives null. Lock-display requests
 * go through the driver escape interface, which exchanges JSON strings that are read into
 * LockDisplayData.
 */
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Preferences
{
    
    public class PreferencesService
    {
        public async Task<object> Invoke(PreferencesInputPayload inputPayload)
        {
            // Validate inputs
            if (inputPayload == null)
                return null;
            
            switch (inputPayload.Type)
            {
                case PreferenceGeneralType.Get_Basic_Settings:
                    {
                        CorporateUserSettingPayload payload = new CorporateUserSettingPayload();
                        // The settings come from the platform-information call, which replaces the
                        // instance created just above.
                        payload = new SystemInformationHandler.PlatformInformation().GetCorporateUserSetting();
                        return payload;              
                    }
                case PreferenceGeneralType.Get_Lock_Display:
                    {
                        LockDisplayResultPayload payload = new LockDisplayResultPayload();
                        try
                        {
                            // Any failure in this block, including a null result from
                            // deserialization, is logged as a warning, and the payload is returned
                            // with its default values.
                            OneApp.ZALSAREL.CoreLibrary.Driver.DriverInterface.EscapeCall driverEscape = OneApp.ZALSAREL.CoreLibrary.Driver.DriverInterface.EscapeCall.GetEscapeInterface();
                            string result = driverEscape.GetLockDisplayConfigData();
                            var deserObject = JsonConvert.DeserializeObject<LockDisplayData>(result);

                            // Supported and Enabled are copied only when the driver reports
                            // success; otherwise the caller sees default values.
                            if (deserObject.Success)
                            {
                                payload.Supported = deserObject.Supported;
                                payload.Enabled = deserObject.Enabled;
                            }
                        }
                        catch (Exception exception)
                        {
                            LoggingServices.Instance.WriteLine<PreferencesService>("Invoke. Get_Lock_Display" + exception.Message + exception.InnerException, LogLevel.Warn);
                        }
                        return payload;
                    }
                case PreferenceGeneralType.Set_Lock_Display:
                    {
                        LockDisplayResultPayload payload = new LockDisplayResultPayload();
                        try
                        {
                            // The caller's lock-display input is serialized to JSON and passed to
                            // the driver; only the Success flag from the reply is returned.
                            string sendingPayload = JsonConvert.SerializeObject(inputPayload.LockDisplayInputPayloadValue);

                            OneApp.ZALSAREL.CoreLibrary.Driver.DriverInterface.EscapeCall driverEscape = OneApp.ZALSAREL.CoreLibrary.Driver.DriverInterface.EscapeCall.GetEscapeInterface();
                            string result = driverEscape.SetLockDisplayConfigData(sendingPayload);
                            var deserObject = JsonConvert.DeserializeObject<LockDisplayData>(result);

                            payload.Success = deserObject.Success;
                        }
                        catch (Exception exception)
                        {
                            // On failure Success keeps its default value.
                            LoggingServices.Instance.WriteLine<PreferencesService>("Invoke. Set_Lock_Display" + exception.Message + exception.InnerException, LogLevel.Warn);
                        }
                        return payload;
                    }
                default:
                    return null;
            }           
        }
    }
}
