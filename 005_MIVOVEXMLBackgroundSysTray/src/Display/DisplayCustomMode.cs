/*
 * Wraps the core library's custom-resolution calls. Removing passes the display UID and size
 * directly, while each add method packs the UID and a mode-parameter object into its own payload
 * class, serializes it to JSON, awaits the core call and deserializes the JSON reply into a
 * DisplayResultPayload. Every method catches and logs exceptions and then returns a newly
 * constructed result instead of throwing, so callers must read the payload's own fields to tell
 * success from failure.
 */
using Newtonsoft.Json;
using OneApp.ZALSAREL.CoreLibrary.Display.CustomMode;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using System;
using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static partial class DisplayCustomMode
    {
        //Call RemoveCustomResolution from CoreLibrary
        public static async Task<DisplayResultPayload> RemoveCustomResolution(string displayUID, UInt16 width, UInt16 height)
        {
            DispModeError displayResult = DispModeError.GenericError;
            DisplayResultPayload result = new DisplayResultPayload();
            try
            {
                // Width and height are UInt16, so values above 65535 cannot reach this call; the
                // reply is a JSON string handled the same way as in the add methods.
                string response = await OneApp.ZALSAREL.CoreLibrary.Display.CustomMode.DisplayCustomMode.RemoveCustomResolutionAsync(displayUID, width, height);
                result = JsonConvert.DeserializeObject<DisplayResultPayload>(response);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("RemoveCustomResolution: Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Basic Gen9 mode parameters travel inside a DisplayBasicCustomPayload; the detail and
        /// standard variants below follow the same shape with their own payload and parameter
        /// types.
        /// </summary>
        public static async Task<DisplayResultPayload> AddBasicCustomResolution(string displayUID, Gen9BasicCustomMode basicModeParams)
        {
            DispModeError displayResult = DispModeError.InvalidParam;
            DisplayResultPayload result = new DisplayResultPayload();

            try
            {
                DisplayBasicCustomPayload payload = new DisplayBasicCustomPayload
                {
                    DisplayUID = displayUID,
                    BasicModeParams = basicModeParams
                };
                // Serialization covers the nested mode parameters too, so the core library
                // receives the UID and the mode settings together in one JSON string.
                var response = await OneApp.ZALSAREL.CoreLibrary.Display.CustomMode.DisplayCustomMode.AddBasicCustomResolutionAsync(JsonConvert.SerializeObject(payload));
                result = JsonConvert.DeserializeObject<DisplayResultPayload>(response);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("AddBasicCustomResolution: Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            // Awaiting Task.FromResult just returns the same object; when the try block failed
            // this is the empty payload created above.
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Same flow as AddBasicCustomResolution, but the advanced Gen9 parameters go in the
        /// AdvancedModeParams field of a DisplayAdvancedCustomPayload.
        /// </summary>
        public static async Task<DisplayResultPayload> AddDetailCustomResolution(string displayUID, Gen9AdvancedCustomMode advanceModeParam)
        {
            DispModeError displayResult = DispModeError.InvalidParam;
            DisplayResultPayload result = new DisplayResultPayload();

            try
            {
                DisplayAdvancedCustomPayload payload = new DisplayAdvancedCustomPayload
                {
                    DisplayUID = displayUID,
                    AdvancedModeParams = advanceModeParam
                };
                var response = await OneApp.ZALSAREL.CoreLibrary.Display.CustomMode.DisplayCustomMode.AddDetailCustomResolutionAsync(JsonConvert.SerializeObject(payload));
                result = JsonConvert.DeserializeObject<DisplayResultPayload>(response);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("AddDetailCustomResolution: Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return await Task.FromResult(result);
        }


        /// <summary>
        /// Gen11 standard parameters go in StandardModeParams of a DisplayStandardCustomPayload and
        /// reach AddStandardCustomResolutionAsync; errors are logged under this method's name.
        /// </summary>
        public static async Task<DisplayResultPayload> AddStandardCustomResolution(string displayUID, Gen11StandardCustomMode standardCustomMode)
        {
            DispModeError displayResult = DispModeError.InvalidParam;
            DisplayResultPayload result = new DisplayResultPayload();

            try
            {
                DisplayStandardCustomPayload payload = new DisplayStandardCustomPayload
                {
                    DisplayUID = displayUID,
                    StandardModeParams = standardCustomMode
                };
                var response = await OneApp.ZALSAREL.CoreLibrary.Display.CustomMode.DisplayCustomMode.AddStandardCustomResolutionAsync(JsonConvert.SerializeObject(payload));
                result = JsonConvert.DeserializeObject<DisplayResultPayload>(response);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("AddStandardCustomResolution: Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return await Task.FromResult(result);
        }
    }
}
