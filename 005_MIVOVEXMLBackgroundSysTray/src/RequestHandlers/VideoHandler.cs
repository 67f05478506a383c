/*
 * Forwards video-processing requests from the system tray process to the core library's
 * VideoHandler and turns the replies into bridge payload types. Most setters serialize the
 * incoming settings object with Json.NET, pass that string to the core method of the same name,
 * and deserialize the returned JSON string into a VideoSettingsReturnPayload. An exception is
 * logged through LoggingServices with the method name, and a payload is returned instead of the
 * exception propagating. The class keeps no fields, so calls share no state here and may come in
 * any order.
 */
using System;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using OneApp.ZALSAREL.CoreLibrary.Video;
using Windows.Storage;
using ML.CommonLibrary.Logging;
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Static with no fields; each method creates its own payload, so one call's result never leaks
    /// into another through this class.
    /// </summary>
    public static class VideoHandler
    {

        #region Video Processing

        /// <summary>
        /// This method is used for calling the Background to set the video settings.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetAllVideoSettings(AllVideoSettings settings)
        {
            // Status starts false so that a failure anywhere below still reports failure to the
            // caller.
            var returnPayload = new VideoSettingsReturnPayload();
            returnPayload.Status = false;
            try
            {
                // The payload was just created with Status false, so this condition holds and the
                // core call is made on every invocation.
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Round trip: settings to JSON, JSON to the core SetAllVideoSettings, JSON
                    // reply to VideoSettingsReturnPayload; a reply of the JSON literal null makes
                    // returnPayload null, and null is what gets returned.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetAllVideoSettings(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                // Message and inner exception are concatenated; a null InnerException adds
                // nothing, a non-null one adds its full ToString text.
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetAllVideoSettings. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                // Reached when the core call or deserialization throws; the assignment above never
                // completed, so this is still the locally created object, not null.
                returnPayload.Status = false;
            }

            // Task.FromResult wraps an already computed value, so this await finishes at once and
            // just yields the payload.
            return await Task.FromResult(returnPayload);
        }

        public static async Task<MediaFeaturesPayload> GetMediaFeatures()
        {
            var mediaFeaturesPayload = new MediaFeaturesPayload();
            // Status false marks the result as unusable until both the capability query and
            // parsing succeed.
            mediaFeaturesPayload.Status = false;
            try
            {
                if(mediaFeaturesPayload == null || mediaFeaturesPayload.Status == false)
                {
                    // GetMediaCapability is synchronous and returns a JSON string; nothing in this
                    // method awaits before the final return.
                    string retVal = PlatformCapability.GetMediaCapability();
                    // global:: resolves from the root namespace; without it, ML inside this
                    // namespace would bind to MIVOVEX.ML and the type would not be found.
                    mediaFeaturesPayload.MediaFeatures = JsonConvert.DeserializeObject<global::ML.CommonLibrary.Model.System.MediaFeatures>(retVal);
                    // An exception in either line above skips this, leaving Status false and
                    // MediaFeatures not assigned by this method.
                    mediaFeaturesPayload.Status = true;
                }
               
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetMediaFeatures. Exception:{e.Message + e.InnerException}", LogLevel.Error);
            }

            return await Task.FromResult(mediaFeaturesPayload);
        }

        public static async Task<bool> IsAutomaticProcessingEnabled()
        {
            // Reads the setting from the registry synchronously; the returned task is already
            // complete.
            return await Task.FromResult(RegistryService.IsAutoVideoProcessingEnabled());
        }

        /// <summary>
        /// This method is used for calling the Background to set the SCC
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetSCCAsync(VideoStandardColorCorrectionPayload setSCC)
        {
            // Unlike most setters, Status is not assigned here, so it keeps whatever starting
            // value VideoSettingsReturnPayload gives it.
            var returnPayload = new VideoSettingsReturnPayload();
            try
            {
                // Runs only if that starting Status equals false; any other starting value would
                // skip the core call and return the new payload unchanged.
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Standard color correction settings go to the core SetSCCAsync as JSON, and
                    // its JSON reply becomes the result.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetSCCAsync(JsonConvert.SerializeObject(setSCC)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetSCCAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                // The core call or parsing threw, so the original payload is still held and is
                // marked failed.
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the TCC
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetTCCAsync(VideoTotalColorCorrectionPayload setTCC)
        {
            // Same shape as SetSCCAsync: no explicit Status reset, so the check below depends on
            // the type's starting value.
            var returnPayload = new VideoSettingsReturnPayload();
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Total color correction settings take the same JSON round trip through the
                    // core SetTCCAsync.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetTCCAsync(JsonConvert.SerializeObject(setTCC)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetTCCAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the sharpness filter.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetSharpnessAsync(VideoSharpnessPayload settings)
        {
            // Status is not set before the check here either; with a false start the core call
            // always runs.
            var returnPayload = new VideoSettingsReturnPayload();
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Sharpness settings go to the core SetSharpnessAsync; the reply replaces this
                    // payload, or null for a JSON null reply.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetSharpnessAsync(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetSharpnessAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the SkinToneEnhancement
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetSkinToneEnhancementAsync(VideoSkinToneEnhancementPayload settings)
        {
            var returnPayload = new VideoSettingsReturnPayload();
            // Explicit false, so the branch below always runs and a thrown exception still reports
            // failure.
            returnPayload.Status = false;
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Skin tone enhancement settings follow the same JSON round trip through the
                    // core library.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetSkinToneEnhancementAsync(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetSkinToneEnhancementAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the noise reduction.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetNoiseReductionAsync(VideoNoiseReductionPayload settings)
        {
            var returnPayload = new VideoSettingsReturnPayload();
            // Explicit false start; the returned payload is the core reply unless something
            // throws.
            returnPayload.Status = false;
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Noise reduction settings are serialized whole; field names must match what
                    // the core SetNoiseReductionAsync expects.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetNoiseReductionAsync(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetNoiseReductionAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the video Contrast Enhancement and brighthness adjustment.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetContrastEnhancementAsync(VideoContrastEnhancementPayload settings)
        {
            var returnPayload = new VideoSettingsReturnPayload();
            // Starts as failure so an exception leaves Status false.
            returnPayload.Status = false;
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Contrast enhancement settings are handed to the core library as JSON and its
                    // JSON reply is parsed back.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetContrastEnhancementAsync(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetContrastEnhancementAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the video film mode detection.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetFilmModeDetectionAsync(VideoFilmModeDetectionPayload settings)
        {
            var returnPayload = new VideoSettingsReturnPayload();
            returnPayload.Status = false;
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Film mode detection settings take the same JSON round trip; a malformed
                    // reply throws inside DeserializeObject and lands in the catch.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetFilmModeDetectionAsync(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetFilmModeDetectionAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to set the video color space conversion settings.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetInputRangeAsync(VideoInputRangePayload settings)
        {
            var returnPayload = new VideoSettingsReturnPayload();
            returnPayload.Status = false;
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // Input range settings go to the core SetInputRangeAsync; only the parsed
                    // reply decides Status.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetInputRangeAsync(JsonConvert.SerializeObject(settings)));
                }
            }
            catch (Exception e)
            {
                // The log label here is the literal text in this string, so search logs by that
                // text.
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetFilmModeDetectionAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to Set Split Screen demo for stream.
        /// </summary>
        public static async Task<VideoSettingsReturnPayload> SetSplitScreen(bool Value)
        {
            var returnPayload = new VideoSettingsReturnPayload();
            returnPayload.Status = false;
            try
            {
                if (returnPayload == null || returnPayload.Status == false)
                {
                    // The flag is passed as a bool directly, not serialized; only the reply is
                    // parsed from JSON.
                    returnPayload = JsonConvert.DeserializeObject<VideoSettingsReturnPayload>(await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.SetSplitScreen(Value));
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetSplitScreen. Exception:{e.Message + e.InnerException}", LogLevel.Error);
                // Any failure, including a core reply that is not valid JSON, ends here with
                // Status false.
                returnPayload.Status = false;
            }

            return await Task.FromResult(returnPayload);
        }

        /// <summary>
        /// This method is used for calling the Background to get the video autoplay status.
        /// </summary>
        public static async Task<VideoAutoplayPayload> GetVideoAutoplayStatusAsync()
        {
            // Enabled starts false so callers see autoplay off if the core query or parsing
            // throws.
            VideoAutoplayPayload intelAdapterPayload = new VideoAutoplayPayload();
            intelAdapterPayload.Enabled = false;
            try
            {
                // The core library reports adapter status as a JSON string, which Json.NET maps
                // onto VideoAutoplayPayload properties by name.
                var driverConstraint = await OneApp.ZALSAREL.CoreLibrary.Video.VideoHandler.GetVideoAdapterStatusAsync();
                var str = driverConstraint;
                // A JSON null reply makes this null, replacing the default payload; missing
                // properties keep their default values.
                intelAdapterPayload = JsonConvert.DeserializeObject<VideoAutoplayPayload>(str);
            }
            catch(Exception e)
            {
                // Nothing else changes on failure, so the default payload with Enabled false is
                // returned.
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetVideoAutoplayStatusAsync. Exception:{e.Message + e.InnerException}", LogLevel.Error);    
            }
            return await Task.FromResult(intelAdapterPayload);
        }

        #endregion Video Processing

    }
}
