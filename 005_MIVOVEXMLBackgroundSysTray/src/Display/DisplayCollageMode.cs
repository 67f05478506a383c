/*
 * Forwards collage-mode requests to the core display library as JSON strings and turns its JSON
 * reply back into a DisplayResultPayload; the two entry points differ only in payload type and the
 * core call they reach, and both log and swallow any exception.
 */
using Newtonsoft.Json;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using OneApp.ZALSAREL.CoreLibrary.Display.Collage;
using System;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static partial class DisplayCollageMode
    {
        public static DisplayResultPayload SetCollageModeLegacy(CollageModePayload payload)
        {
            DisplayResultPayload resultPayload = new DisplayResultPayload();
            try
            {
                // The payload is serialized to JSON before the call and the reply string is
                // deserialized into the result, so both sides must agree on the JSON field names.
                string responseData = OneApp.ZALSAREL.CoreLibrary.Display.Collage.DisplayCollageMode.SetCollageModeLegacy(JsonConvert.SerializeObject(payload));
                resultPayload = JsonConvert.DeserializeObject<DisplayResultPayload>(responseData);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetCollageModeLegacy. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            // After an exception this is still the payload constructed at the top, so callers get
            // an object rather than an exception.
            return resultPayload;
        }
        public static DisplayResultPayload SetCollageModeYangra(CollageMonitorDeviceNamePayload payload)
        {
            DisplayResultPayload resultPayload = new DisplayResultPayload();
            try
            {
                string responseData = OneApp.ZALSAREL.CoreLibrary.Display.Collage.DisplayCollageMode.SetCollageModeYangra(JsonConvert.SerializeObject(payload));
                resultPayload = JsonConvert.DeserializeObject<DisplayResultPayload>(responseData);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetCollageModeYangra. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return resultPayload;
        }
    }
}
