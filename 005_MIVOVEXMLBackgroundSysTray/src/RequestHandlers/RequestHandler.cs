/*
 * Routes each bridge command to the handler that serves it and returns one result object per
 * request. GetResponse switches on the BridgeCommand value. For most commands it pulls a typed
 * request out of the ValueSet through GetRequestPayload, calls the matching system, driver, game,
 * video, display, power, telemetry, settings or support handler, and keeps whatever that handler
 * produced as the response. Most cases catch and log exceptions, so a failed command answers null.
 * Cases without a try block let exceptions leave GetResponse and reach its caller.
 * GetRequestPayload accepts either an object that is already of the requested type or a JSON
 * string, both stored under the "request_payload" key.
 */
#region using


#region using

using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.System;
using Newtonsoft.Json;
using System;

using System.Collections.Generic;

using System.Threading.Tasks;
using System.Windows.Forms;
using OneApp.ZALSAREL.CoreLibrary;
using ML.CommonLibrary.Model;

using Windows.Foundation.Collections;

using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Bridge.Game;
using MIVOVEX.ML.BackgroundSysTray.Game;
using ML.CommonLibrary.Model.Display;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.Bridge.Display;
using MIVOVEX.ML.BackgroundSysTray.Preferences;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using MIVOVEX.ML.BackgroundSysTray.Support;
using MIVOVEX.ML.BackgroundSysTray.ServiceModel.D3D;

#endregion

#endregion

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Stateless dispatcher apart from its public field: every call of GetResponse creates the
    /// handler objects it needs, so one instance can serve many requests. A null response can mean
    /// an unknown command, a caught exception or a missing payload, and callers cannot tell these
    /// apart from the return value alone.
    /// </summary>
    public class RequestHandler
    {
        #region Fields
        /// <summary>
        /// Public and created with each RequestHandler, so code that reads it gets a non-null
        /// instance unless something assigns null to it.
        /// </summary>
        public AllPayload allPayload = new AllPayload();
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the Response value set after evaluating the command and returns the set value as a Task
        /// </summary>
        /// <param name="command"></param>
        /// <param name="out_value"></param>
        /// <returns></returns>
        public async Task<object> GetResponse(BridgeCommand command, ValueSet out_value)
        {
            // Stays null unless a case assigns it. That makes null the answer for commands with no
            // case, for payloads that fail the null checks, and for every exception caught below.
            object responseValue = null;
            // Each case needs its own break. Commands missing from this switch fall through to the
            // return with responseValue still null and no log entry.
            switch (command)
            {
                // Gathers two values into one payload for the client's first load.
                case BridgeCommand.InitialLoadData:
                    {
                        try
                        {
                            // Both property values are computed in order while the initializer
                            // runs. If either call throws, finalValue is never assigned to
                            // responseValue, so the whole command answers null rather than a
                            // half-filled payload.
                            var finalValue = new InitialLoadDataPayload()
                            {
                                DriverCUIInfo = RegistryService.Driver_CUI_Info(),
                                CorporateUserSetting = new SystemInformationHandler.PlatformInformation().GetCorporateUserSetting(),
                            };
                            responseValue = finalValue;
                        }

                        catch (Exception ex)
                        {
                            // Concatenating ex.InnerException calls its ToString, and a null inner
                            // exception adds nothing, so the log line holds at least the outer
                            // message. The same pattern appears in every catch block below.
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Corporate_User_Flag. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.PreferencesGetData:
                    {
                        try
                        {
                            // The payload may come back null when the key is missing or holds an
                            // unrelated type; that null is handed straight to
                            // PreferencesService.Invoke.
                            var payload = GetRequestPayload<PreferencesInputPayload>(out_value);
                            responseValue = await new PreferencesService().Invoke(payload);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Corporate_User_Flag. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                // This section has no braces, so sysInfo is scoped to its try block only and can
                // be reused as a name in the following sections.
                case BridgeCommand.SystemGetCoreFamily:
                    try
                    {
                        var sysInfo = new SystemInformationHandler.PlatformInformation();
                        // The result of GetCoreFamilyInfo is returned unchanged. A new
                        // PlatformInformation is built for each request, so nothing is cached
                        // between calls.
                        responseValue = sysInfo.GetCoreFamilyInfo();
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("System_GetCoreFamily. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.SystemGetPublisher:
                    {
                        // Passes the whole ValueSet rather than an extracted payload, so
                        // AllComponentInitializer reads the request itself. With no try block, any
                        // exception propagates out of GetResponse.
                        var requestHandler = new AllComponentInitializer();

                        responseValue = await requestHandler.InitializeAllComponents(out_value);
                        break;
                    }
                case BridgeCommand.SystemGetPlatformID:
                    try
                    {
                        var sysInfo = new SystemInformationHandler.PlatformInformation();
                        // Wraps the bare ID in a PlatformId object, so the bridge receives an
                        // object with an Id property and not a raw value.
                        var finalObj = new PlatformId { Id = sysInfo.GetPlatformID() };
                        responseValue = finalObj;
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("System_GetPlatformId. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.SystemGetPlatformInfo:
                    try
                    {
                        // The requested platform fields come from the payload, which is passed to
                        // GetPlatformInfo even when it is null.
                        var sysObj = GetRequestPayload<PlatformPayload>(out_value);
                        var sysInfo = new SystemInformationHandler.PlatformInformation();
                        responseValue = sysInfo.GetPlatformInfo(sysObj);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("System_GetPlatformInfo. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.DRIVER_CUI_INFO:
                    try
                    {
                        // Reads the driver information directly through RegistryService. This is
                        // the same call InitialLoadData uses, here returned on its own.
                        var driverInfo = RegistryService.Driver_CUI_Info();
                        responseValue = driverInfo;
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("DRIVER_CUI_INFO. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.DriverDownloadInformation:
                    try
                    {
                        // The scan request is deserialized and handed to a fresh
                        // DriverUpdateHandler. The log prefix in the catch is shared with
                        // DriverInstallation, so the message alone does not tell the two commands
                        // apart.
                        var updatePayload = GetRequestPayload<UpdateRequestPayload>(out_value);
                        var dsa = new DriverUpdateHandler();
                        responseValue = dsa.InvokeDriverScan(updatePayload);
                    }
                    catch (Exception ex) { LoggingServices.Instance.WriteLine<SystrayAppContext>("DSA_Updates. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR); }
                    break;
                case BridgeCommand.DriverInstallation:
                    try
                    {
                        // The install request goes to a new DriverUpdateHandler, and responseValue
                        // receives the return value of UpdateDriverAsync as that call returns it.
                        var request = GetRequestPayload<DriverInstallRequestPayload>(out_value);
                        var dsa = new DriverUpdateHandler();
                        responseValue = dsa.UpdateDriverAsync(request);

                    }
                    catch (Exception ex) { LoggingServices.Instance.WriteLine<SystrayAppContext>("DSA_Updates. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR); }
                    break;
                case BridgeCommand.GameGetGameInfo:
                    try
                    {
                        // A null payload skips the lookup entirely. It is logged at VERBOSE rather
                        // than ERROR and leaves the response null.
                        var requestPayload = GetRequestPayload<MasterGamesList>(out_value);
                        if (requestPayload != null)
                        {
                            var gameHandler = new GameHandler();
                            // The master list from the request decides which games
                            // GetInstalledGameInfos reports on.
                            responseValue = await gameHandler.GetInstalledGameInfos(requestPayload);
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Game_Info. Game Info no request payload", LogLevel.VERBOSE);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Game_Info. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.D3DSetGameProfile:
                    try
                    {
                        // The ProgramProfileTable payload is checked for null before any D3D call
                        // is made, so an empty request never reaches the settings save.
                        var profileInfo = GetRequestPayload<ProgramProfileTable>(out_value);
                        if (profileInfo != null)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Applying Game profile", LogLevel.VERBOSE);
                            responseValue = await new D3DServiceHandler().InvokeD3DSettingsSaveAsync(profileInfo);
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Profile Info no request payload", LogLevel.VERBOSE);
                        }

                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("D3D_SetGameProfile. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.D3DRemoveGameProfile:
                    try
                    {
                        var profileInfo = GetRequestPayload<ProgramProfileTable>(out_value);
                        if (profileInfo != null)
                        {
                            // Only ProfileName is passed on, so deletion selects the profile by
                            // name and ignores the other table fields. The fully qualified name
                            // resolves to the same D3DServiceHandler type that the using
                            // directives import.
                            responseValue = await new MIVOVEX.ML.BackgroundSysTray.ServiceModel.D3D.D3DServiceHandler().InvokeD3DSettingsDeleteAsync(profileInfo.ProfileName);
                        }
                        else 
                        { 
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Profile Info no request payload", LogLevel.VERBOSE);
                        }

                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("D3D_RemoveGameProfile. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.LaunchOverwolf:
                    try
                    {
                        // Calls a static handler with the payload, which may be null. The awaited
                        // result becomes the response.
                        var requestPayload = GetRequestPayload<OverwolfRequestPayload>(out_value);
                        responseValue = await OverwolfHandler.LaunchOverwolf(requestPayload);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Launch_Overwolf. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.TitanSDK_Start_Recording:
                    try
                    {
                        // The payload goes unchecked to the static InvokeAsync, and the awaited
                        // result becomes the response.
                        var requestPayload = GetRequestPayload<TitanSDKRequestPayload>(out_value);
                        responseValue = await TitanSDK.InvokeAsync(requestPayload);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("TitanSDK_StartRecording. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.LaunchProcess:
                    try
                    {
                        // With T as string, GetRequestPayload returns a string payload as is,
                        // without JSON parsing. For example, a stored value of "notepad.exe"
                        // reaches Launch unchanged, while a non-string payload makes this null and
                        // the command is only logged.
                        var requestPayload = GetRequestPayload<string>(out_value);
                        if (requestPayload != null)
                        {
                            var launchProcessHandler = new LaunchProcessHandler(); 
                            responseValue = launchProcessHandler.Launch(requestPayload);
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("no request payload", LogLevel.VERBOSE);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Launch_Process. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;

                case BridgeCommand.GetURLData:
                    {

                        // There is no try block here, so exceptions from TELVIRIXService
                        // propagate. A null payload gives a null response with no log entry.
                        var requestPayload = GetRequestPayload<TELVIRIXBridgeURLPayload>(out_value);
                        if (requestPayload != null)
                        {
                            var publisher = new TELVIRIXService();
                            responseValue = await publisher.GetURLData(requestPayload);
                        }

                        break;
                    }
                case BridgeCommand.TELVIRIXInvoke:
                    {
                        // Follows the same pattern as GetURLData: a fresh TELVIRIXService per
                        // request, no logging on a null payload, and no exception handling.
                        var requestPayload = GetRequestPayload<TELVIRIXBridgePayload>(out_value);
                        if (requestPayload != null)
                        {
                            var publisher = new TELVIRIXService();
                            responseValue = await publisher.Invoke(requestPayload);
                        }

                        break;
                    }
                case BridgeCommand.InvokeIGLOO:
                    {
                        // The IGLOO request is forwarded to a new AGSIGLOOService. A missing
                        // payload silently yields null.
                        var requestPayload = GetRequestPayload<IGLOORequestPayload>(out_value);
                        if (requestPayload != null)
                        {
                            var publisher = new AGSIGLOOService();;
                            responseValue = await publisher.Invoke(requestPayload);
                        }
                        break;
                    }


                case BridgeCommand.VideoAllSettings:
                    try
                    {
                        // Takes no payload; it asks VideoHandler for the current media feature
                        // state.
                        responseValue = await VideoHandler.GetMediaFeatures();
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_AllSettings. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.isAutomaticProcessingEnabled:
                    {
                        // The bool is boxed into responseValue. Callers therefore receive true or
                        // false, never null, unless the await throws, and since no try block
                        // surrounds it, the exception then leaves GetResponse.
                        bool isSupported = await VideoHandler.IsAutomaticProcessingEnabled();
                        responseValue = isSupported;
                    }


                    break;
                case BridgeCommand.VideoAllSettingsSet:
                    // Sections without braces declare their variables in the scope of the whole
                    // switch block, which is why each video case uses a distinct variable name.
                    // Reusing a name such as values in another unbraced section would not compile.
                    var values = GetRequestPayload<AllVideoSettings>(out_value);
                    if (values != null)
                    {
                        // Applies every video setting in one call. The next cases set single
                        // features, each with its own payload type and VideoHandler method.
                        responseValue = await VideoHandler.SetAllVideoSettings(values);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("All Video. no request payload", LogLevel.VERBOSE);
                    }


                    break;

                case BridgeCommand.Video_Set_SCC:
                    // Each single-feature video case follows one template: deserialize its own
                    // payload type, skip the call and log at VERBOSE when the payload is null,
                    // otherwise await the matching VideoHandler setter. None of them catch
                    // exceptions.
                    var videoSCCSettings = GetRequestPayload<VideoStandardColorCorrectionPayload>(out_value);
                    if (videoSCCSettings != null)
                    {
                        responseValue = await VideoHandler.SetSCCAsync(videoSCCSettings);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_SCC. no request payload", LogLevel.VERBOSE);
                    }

                    break;

                case BridgeCommand.Video_Set_TCC:
                    var videoTCCSettings = GetRequestPayload<VideoTotalColorCorrectionPayload>(out_value);
                    if (videoTCCSettings != null)
                    {
                        // Total colour correction uses its own payload type, separate from the
                        // standard correction above, and goes to SetTCCAsync.
                        responseValue = await VideoHandler.SetTCCAsync(videoTCCSettings);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_TCC. no request payload", LogLevel.VERBOSE);
                    }


                    break;

                case BridgeCommand.Video_Set_Sharpness:
                    var videoSharpness = GetRequestPayload<VideoSharpnessPayload>(out_value);
                    if (videoSharpness != null)
                    {
                        // The sharpness payload is passed whole, so VideoHandler reads the fields
                        // it needs.
                        responseValue = await VideoHandler.SetSharpnessAsync(videoSharpness);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_Sharpness. no request payload", LogLevel.VERBOSE);
                    }

                    break;


                case BridgeCommand.Video_Set_SkinToneEnhancement:
                    var videoSkinToneEnhancement = GetRequestPayload<VideoSkinToneEnhancementPayload>(out_value);
                    if (videoSkinToneEnhancement != null)
                    {
                        // Skin tone settings go through the same null check and await pattern as
                        // the other video setters.
                        responseValue = await VideoHandler.SetSkinToneEnhancementAsync(videoSkinToneEnhancement);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_SkinToneEnhancement. no request payload", LogLevel.VERBOSE);
                    }
                    break;
                case BridgeCommand.Video_Set_NoiseReduction:
                    var videoNoiseReductionSettings = GetRequestPayload<VideoNoiseReductionPayload>(out_value);
                    if (videoNoiseReductionSettings != null)
                    {
                        // The noise reduction payload is forwarded as a whole object.
                        responseValue = await VideoHandler.SetNoiseReductionAsync(videoNoiseReductionSettings);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_NoiseReduction. no request payload", LogLevel.VERBOSE);
                    }
                    break;

                case BridgeCommand.Video_Set_ContrastEnhancement:
                    var videoContrastEnhancement = GetRequestPayload<VideoContrastEnhancementPayload>(out_value);
                    if (videoContrastEnhancement != null)
                    {
                        responseValue = await VideoHandler.SetContrastEnhancementAsync(videoContrastEnhancement);
                    }
                    else
                    {
                        // The message text repeats the noise-reduction tag although this branch
                        // serves contrast enhancement, so log searches by command name will not
                        // find it under its own name.
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_NoiseReduction. no request payload", LogLevel.VERBOSE);
                    }
                    break;

                case BridgeCommand.Video_Set_FilmModeDetection:

                    var videoFilmModeDetection = GetRequestPayload<VideoFilmModeDetectionPayload>(out_value);
                    if (videoFilmModeDetection != null)
                    {
                        // The film mode payload is forwarded unchanged to the async setter.
                        responseValue = await VideoHandler.SetFilmModeDetectionAsync(videoFilmModeDetection);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_FilmModeDetection. no request payload", LogLevel.VERBOSE);
                    }

                    break;

                case BridgeCommand.Video_Set_InputRange:
                    var videoInputRange = GetRequestPayload<VideoInputRangePayload>(out_value);
                    if (videoInputRange != null)
                    {
                        responseValue = await VideoHandler.SetInputRangeAsync(videoInputRange);
                    }
                    else
                    {
                        // This null-payload message reuses the film-mode tag, so input-range
                        // failures appear under that name in the log.
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_FilmModeDetection. no request payload", LogLevel.VERBOSE);
                    }

                    break;
                case BridgeCommand.Video_Set_SplitScreen:
                    var videoSplitScreen = GetRequestPayload<VideoSplitScreenPayload>(out_value);
                    if (videoSplitScreen != null)
                    {
                        // Only the Enabled flag is taken from the payload; any other fields of
                        // VideoSplitScreenPayload are not used here.
                        responseValue = await VideoHandler.SetSplitScreen(videoSplitScreen.Enabled);
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Video_SplitScreen. no request payload", LogLevel.VERBOSE);
                    }
                    break;

                case BridgeCommand.Video_GetAutoplayStatus:
                    // Takes no payload, and exceptions from the status query are not caught here.
                    responseValue = await VideoHandler.GetVideoAutoplayStatusAsync();

                    break;
                case BridgeCommand.Display_Info:
                    try
                    {
                        // If the key is missing, payload is null and reading Overwrite throws
                        // NullReferenceException. The catch below logs it and the response stays
                        // null.
                        var payload = GetRequestPayload<OverwritePayload>(out_value);
                        var displayHandler = new DisplayHandler();
                        // The Overwrite flag from the request is the only value passed to
                        // GetDisplayinfo.
                        responseValue = await displayHandler.GetDisplayinfo(payload.Overwrite);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Info. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Set_Mode_Resolution:
                    try
                    {
                        // SetDisplaySetting is called with many payload types in this switch. The
                        // compile-time type of the variable selects the overload, so changing a
                        // GetRequestPayload type argument can route the call to a different
                        // overload.
                        var modeResolution = GetRequestPayload<DisplaySetModeResolutionPayload>(out_value);
                        responseValue = await new DisplayHandler().SetDisplaySetting(modeResolution);
                    }

                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Mode_Resolution. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Add_Custom_Settings:
                    {
                        try
                        {
                            var basicCustomPayload = GetRequestPayload<BasicCustomDisplayPayload>(out_value);
                            // The core family decides which driver structure describes the custom
                            // mode. Only FamilyGen9 gets the basic structure with refresh rate,
                            // underscan, timing standard and interlace; every other family takes
                            // the else branch.
                            var coreFamily = PlatformCapability.GetCoreFamily();
                            if (coreFamily == CoreFamily.FamilyGen9)
                            {
                                // The checked casts throw OverflowException instead of wrapping.
                                // For example, Width 70000 exceeds ushort's 65535 and RefreshRate
                                // 300 exceeds byte's 255; either one throws, the catch logs it and
                                // the response is null.
                                var gen9BasicCustomModeInfo = new Gen9BasicCustomMode
                                {
                                    usXRes = checked((ushort)basicCustomPayload.Width),
                                    usYRes = checked((ushort)basicCustomPayload.Height),
                                    ucRRValue = checked((byte)basicCustomPayload.RefreshRate),
                                    ucUnderScanPerct = checked((byte)basicCustomPayload.Underscan),
                                    eTimingStd = (Gen9_ModeTimingStd)basicCustomPayload.TimingStandard
                                };
                                // The driver field is numeric, so the payload's bool is translated
                                // to 1 or 0 explicitly.
                                if (basicCustomPayload.InterLaced)
                                {
                                    gen9BasicCustomModeInfo.bInterlaced = 1;
                                }
                                else
                                {
                                    gen9BasicCustomModeInfo.bInterlaced = 0;
                                }
                                // The device name selects the display, and the filled structure
                                // describes the mode to add.
                                responseValue = await DisplayCustomMode.AddBasicCustomResolution(basicCustomPayload.DeviceName, gen9BasicCustomModeInfo);
                            }
                            else
                            {
                                // Non-Gen9 families send only width and height; refresh rate,
                                // underscan, timing and interlace from the payload are not used on
                                // this path.
                                var gen11BasicCustomModeInfo = new Gen11StandardCustomMode()
                                {
                                    usXRes = checked((ushort)basicCustomPayload.Width),
                                    usYRes = checked((ushort)basicCustomPayload.Height),
                                };

                                responseValue = await DisplayCustomMode.AddStandardCustomResolution(basicCustomPayload.DeviceName, gen11BasicCustomModeInfo);
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Add_Custom_Settings. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Create_Custom_Settings:
                    {
                        try
                        {
                            var advancedCustomPayload = GetRequestPayload<AdvancedCustomDisplayPayload>(out_value);

                            // Builds the detailed timing for AddDetailCustomResolution from the
                            // request. Every field uses checked casts, so any value too large for
                            // its ushort or byte field aborts the whole command through the catch.
                            // bInterlaced starts at 0 and the two mask fields are fixed constants,
                            // not values read from the request.
                            var gen9AdvancedCustomModeInfo = new Gen9AdvancedCustomMode()
                            {
                                usHFrontPorch = checked((ushort)advancedCustomPayload.HFrontPorch),
                                usVFrontPorch = checked((ushort)advancedCustomPayload.VFrontPorch),
                                usHBackPorch = checked((ushort)advancedCustomPayload.HBackPorch),
                                usVBackPorch = checked((ushort)advancedCustomPayload.VBackPorch),
                                usHSyncWidth = checked((ushort)advancedCustomPayload.HSyncWidth),
                                usVSyncWidth = checked((ushort)advancedCustomPayload.VSyncWidth),
                                usHActive = checked((ushort)advancedCustomPayload.HActive),
                                usVActive = checked((ushort)advancedCustomPayload.VActive),
                                bHSyncPolarity = checked((byte)advancedCustomPayload.HSyncPolarity),
                                bVSyncPolarity = checked((byte)advancedCustomPayload.VSyncPolarity),
                                usHScanRate = checked((ushort)advancedCustomPayload.HScanrate),
                                usVScanRate = checked((ushort)advancedCustomPayload.VScanrate),
                                bInterlaced = 0,
                                ucBppMask = 14, 
                                ucPolarityMask = 3
                            };
                            // Only a true Interlaced flag changes the default of 0 set in the
                            // initializer above.
                            if (advancedCustomPayload.Interlaced)
                            {
                                gen9AdvancedCustomModeInfo.bInterlaced = 1;
                            }
                            responseValue = await DisplayCustomMode.AddDetailCustomResolution(advancedCustomPayload.DeviceName, gen9AdvancedCustomModeInfo);
                        }
                        catch (Exception ex)
                        {
                            // The log tag matches the one used by Add_Custom_Settings, so the two
                            // commands share a prefix in the log.
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Add_Custom_Settings. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Delete_Custom_Settings:
                    {
                        // Without a try block, a missing payload (NullReferenceException) or a
                        // width or height above 65535 (OverflowException from the checked casts)
                        // propagates out of GetResponse.
                        var deleteCustomResolutionInfo = GetRequestPayload<DeleteCustomResolutionPayLoad>(out_value);
                        // A custom resolution is identified for removal by device name plus width
                        // and height; refresh rate plays no part in the match.
                        responseValue = await DisplayCustomMode.RemoveCustomResolution(deleteCustomResolutionInfo.DeviceName,
                            checked((ushort)deleteCustomResolutionInfo.Width), checked((ushort)deleteCustomResolutionInfo.Height));
                        break;
                    }
                case BridgeCommand.Display_Set_Mode_RefreshRate:
                    try
                    {
                        var modeRefreshRate = GetRequestPayload<DisplaySetModeRefreshRatePayload>(out_value);
                        // This uses the same SetDisplaySetting entry as the resolution case, and
                        // the refresh-rate payload type picks the overload.
                        responseValue = await new DisplayHandler().SetDisplaySetting(modeRefreshRate);
                    }

                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Mode_RefreshRate. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Set_Mode_Rotation:
                    try
                    {
                        var modeRotation = GetRequestPayload<DisplaySetModeOrientationPayload>(out_value);
                        // Rotation requests are carried by the orientation payload type.
                        responseValue = await new DisplayHandler().SetDisplaySetting(modeRotation);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Mode_Rotation. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Set_Scaling:
                    try
                    {
                        var settingScaling = GetRequestPayload<DisplaySetScalingPayload>(out_value);
                        // Scaling mode changes take the same SetDisplaySetting path and catch
                        // pattern as the other display-mode cases.
                        responseValue = await new DisplayHandler().SetDisplaySetting(settingScaling);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Scaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Get_Custom_Scaling:
                    try
                    {
                        var getCustomScaling = GetRequestPayload<DisplayCustomScalingPayload>(out_value);
                        // This call is synchronous, and only the device name from the payload is
                        // used. A null payload throws here, and the catch turns that into a null
                        // response.
                        responseValue = DisplayManager.GetCustomScaling(getCustomScaling.DeviceName);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Get_Custom_Scaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }

                    break;
                case BridgeCommand.Display_Set_Custom_Scaling:
                    try
                    {
                        var setCustomScaling = GetRequestPayload<DisplayCustomScalingPayload>(out_value);
                        // The X and Y values are passed alongside the device name to the static
                        // DisplayManager setter, whose return value becomes the response.
                        responseValue = DisplayManager.SetCustomScaling(setCustomScaling.DeviceName, setCustomScaling.XValue, setCustomScaling.YValue);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Custom_Scaling. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Identify_Monitors:
                    try
                    {
                        var identifyMonitorsPayload = GetRequestPayload<IdentifyDisplaysPayload>(out_value);
                        // The payload's item list goes to ShowMonitorAsync, and the result of that
                        // call is not kept.
                        IdentifyMonitors.ShowMonitorAsync(identifyMonitorsPayload.IdentifyPayloadItems);
                        // Success is reported as true whenever the call above returns without
                        // throwing; failures end in the catch with a null response instead of a
                        // false result.
                        var finValue = new DisplayResultPayload { Success = true };
                        responseValue = finValue;
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Identify_Monitors. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Detect:
                    try
                    {
                        // Takes no payload. The detection result from DisplayManager is returned
                        // as is.
                        responseValue = DisplayManager.DetectDisplays();
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Detect. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;

                case BridgeCommand.Display_Make_Primary:
                    try
                    {
                        var displayInfo = GetRequestPayload<GenericDeviceNamePayload>(out_value);
                        // Primary display selection needs only the device name from the generic
                        // payload.
                        responseValue = DisplayManager.SetPrimaryDisplay(displayInfo.DeviceName);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Make_Primary. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Apply_New_Display_Positions:
                    try
                    {
                        var displayInfo = GetRequestPayload<DisplaySetNewPositionPayload>(out_value);
                        // The new display positions are applied through the async DisplayHandler
                        // method rather than through DisplayManager.
                        responseValue = await new DisplayHandler().DisplayApplyPositionsAsync(displayInfo);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Apply_New_Display_Positions. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Mirror_Primary:
                    try
                    {
                        var displayInfo = GetRequestPayload<CloneMonitorDeviceNamePayload>(out_value);
                        // Both the source device and the Destination are taken from the clone
                        // payload.
                        responseValue = DisplayManager.CloneDisplays(displayInfo.DeviceName, displayInfo.Destination);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Mirror_Primary. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Toggle_Active_InActive:
                    try
                    {
                        var displayInfo = GetRequestPayload<GenericDeviceNamePayload>(out_value);
                        // The toggle flips the current power state of the named display, so the
                        // same request sent twice undoes itself. No on or off value is read from
                        // the payload.
                        responseValue = DisplayManager.ToggleDisplayPower(displayInfo.DeviceName);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Toggle_Active_InActive. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_Extend_Primary:
                    try
                    {
                        var displayInfo = GetRequestPayload<ExtendMonitorDeviceNamePayload>(out_value);
                        // Only Destination is read; the display to extend is named by that field
                        // alone.
                        responseValue = DisplayManager.ExtendDisplay(displayInfo.Destination);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Extend_Primary. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Display_ColorBrightness:
                    {
                        try
                        {
                            // Brightness and contrast both use DisplaySetColorPayload and the same
                            // overload, so the payload contents, not the command, decide what
                            // SetDisplaySetting changes.
                            var modeBrightness = GetRequestPayload<DisplaySetColorPayload>(out_value);
                            responseValue = await new DisplayHandler().SetDisplaySetting(modeBrightness);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_ColorBrightness. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_ColorContrast:
                    {
                        try
                        {
                            var modeContrast = GetRequestPayload<DisplaySetColorPayload>(out_value);
                            responseValue = await new DisplayHandler().SetDisplaySetting(modeContrast);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_ColorContrast. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_ColorHueSaturation:
                    {
                        try
                        {
                            var modeHueSat = GetRequestPayload<DisplayHueSaturationPayload>(out_value);
                            // Hue and saturation have their own payload type and therefore their
                            // own overload.
                            responseValue = await new DisplayHandler().SetDisplaySetting(modeHueSat);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_ColorHueSaturation. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_ColorYCbCr:
                    {
                        try
                        {
                            var setColorYCbCr = GetRequestPayload<DisplayYCbCrPayload>(out_value);
                            // YCbCr settings are sent with a dedicated payload type through the
                            // shared SetDisplaySetting entry.
                            responseValue = await new DisplayHandler().SetDisplaySetting(setColorYCbCr);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_ColorYCbCr. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_ColorAccuracy:
                    {
                        try
                        {
                            var setColorAccuracy = GetRequestPayload<DisplayColorAccuracyPayload>(out_value);
                            // Colour accuracy follows the same deserialize-then-set pattern with
                            // its own payload class.
                            responseValue = await new DisplayHandler().SetDisplaySetting(setColorAccuracy);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_ColorAccuracy. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_Set_Adaptive_Sync:
                    {
                        try
                        {
                            // The three adaptive sync commands run identical code with the same
                            // payload type; only their log tags differ, so the command value
                            // itself is never passed to SetDisplaySetting.
                            var setAdaptiveSync = GetRequestPayload<DisplaySetAdaptiveSyncPayload>(out_value);
                            responseValue = await new DisplayHandler().SetDisplaySetting(setAdaptiveSync);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Adaptive_Sync. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_Set_Adaptive_Sync_HighFPS:
                    {
                        try
                        {
                            var setAdaptiveSync = GetRequestPayload<DisplaySetAdaptiveSyncPayload>(out_value);
                            responseValue = await new DisplayHandler().SetDisplaySetting(setAdaptiveSync);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Adaptive_Sync_HighFPS. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_Set_Adaptive_Sync_LowFPS:
                    {
                        try
                        {
                            var setAdaptiveSync = GetRequestPayload<DisplaySetAdaptiveSyncPayload>(out_value);
                            responseValue = await new DisplayHandler().SetDisplaySetting(setAdaptiveSync);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Adaptive_Sync_LowFPS. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_Set_Quantization_Range:
                    {
                        try
                        {
                            var modeQuantization = GetRequestPayload<DisplaySetQuantizationRangePayload>(out_value);
                            // Quantization range requests go through the same overload mechanism,
                            // selected by DisplaySetQuantizationRangePayload.
                            responseValue = await new DisplayHandler().SetDisplaySetting(modeQuantization);
                        }

                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Quantization_Range. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_Set_Display_Processing:
                    {
                        try
                        {
                            var modeDisplayProcessing = GetRequestPayload<DisplaySetDisplayProcessingPayload>(out_value);
                            // Display processing settings are applied with the same pattern as the
                            // other display setters.
                            responseValue = await new DisplayHandler().SetDisplaySetting(modeDisplayProcessing);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Display_Processing. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_Set_Aspect_Ratio:
                    {
                        try
                        {
                            var modeAspectRatio = GetRequestPayload<DisplaySetAspectRatioPayload>(out_value);
                            // The aspect ratio payload type chooses the SetDisplaySetting overload
                            // for this command.
                            responseValue = await new DisplayHandler().SetDisplaySetting(modeAspectRatio);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_Set_Aspect_Ratio. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Display_GeneralInfo:
                    try
                    {
                        // Uses the request type nested inside DisplayEDIDPayload. The awaited
                        // GetDisplayInformation result is the response.
                        var requestPayload = GetRequestPayload<DisplayEDIDPayload.DisplayEDIDRequestPayload>(out_value);
                        responseValue = await new DisplayHandler().GetDisplayInformation(requestPayload);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Display_GeneralInfo. Exception:" + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Get_Telemetry_Info:
                    // Takes no payload, and exceptions from the telemetry query are not caught.
                    responseValue = await new TelemetryHandler().GetTelemetryInfo();
                    break;
                case BridgeCommand.Write_Telemetry_Data:
                    {
                        // The telemetry payload, which may be null, is written without a null
                        // check or try block, so failures propagate to the caller.
                        var payload = GetRequestPayload<TelemetryData>(out_value);
                        responseValue = await new TelemetryHandler().WriteTelemetryData(payload);
                    }
                    break;
                case BridgeCommand.Power_InitializationFeatures:
                    // Synchronous and unguarded: this returns all power features that PowerManager
                    // reports at initialization.
                    responseValue = PowerManager.GetAllInitializationFeatures();
                    break;
                case BridgeCommand.Power_Set_DRRS:
                    try
                    {
                        // The power commands deserialize the whole AllPowerSettings object and
                        // read only the nested members they need. Here a null payload, DRRS or
                        // DRRSLevel throws NullReferenceException, which is logged under the
                        // RequestHandler category.
                        var powerSettings = GetRequestPayload<AllPowerSettings>(out_value);
                        responseValue = PowerManager.SetDRRS(powerSettings.DRRS.Enabled,
                            powerSettings.DRRSLevel.Level);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_Set_DRRS " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_Panel_Self_Refresh:
                    try
                    {
                        var powerSettings = GetRequestPayload<AllPowerSettings>(out_value);
                        // Panel self refresh also needs the plan type and battery charge type, so
                        // all three nested objects must be present in the request.
                        responseValue = PowerManager.SetPanelSelfRefresh(powerSettings.PSR.Enabled,
                            powerSettings.PowerPlan.planType, powerSettings.BatteryCharge.ChargeType);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_Panel_Self_Refresh " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_Set_Lace:
                    try
                    {
                        // This is the only power case that deserializes the nested PowerLace type
                        // instead of the full AllPowerSettings, so the JSON must hold that
                        // object's fields at the top level.
                        var powerSettings = GetRequestPayload<AllPowerSettings.PowerLace>(out_value);
                        responseValue = PowerManager.SetLace(powerSettings.Enabled);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_Set_Lace " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }

                    break;
                case BridgeCommand.Power_Set_EBLG:
                    try
                    {
                        var powerSettings = GetRequestPayload<AllPowerSettings>(out_value);
                        // Only EBLG.Enabled is read; the plan and charge members of the payload
                        // are ignored here.
                        responseValue = PowerManager.SetEBLG(powerSettings.EBLG.Enabled);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_Set_EBLG " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_Set_DRRS_Level:
                    try
                    {
                        var powerSettings = GetRequestPayload<AllPowerSettings>(out_value);
                        // The DRRS level is set on its own, independent of the DRRS enable flag
                        // handled above.
                        responseValue = PowerManager.SetDRRSLevel(powerSettings.DRRSLevel.Level);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_Set_DRRS_Level " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_Select_Plan:
                    try
                    {
                        var powerPlan = GetRequestPayload<AllPowerSettings>(out_value);
                        // Reads ActivePowerPlan here, while the DPST, PSR, EPSM and adaptive
                        // brightness cases read PowerPlan, so the request must fill the member
                        // this command uses.
                        responseValue = PowerManager.SetPowerPlan(powerPlan.ActivePowerPlan.planType,
                            powerPlan.BatteryCharge.ChargeType);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_Select_Plan " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_DPST:
                    try
                    {
                        var dpstValue = GetRequestPayload<AllPowerSettings>(out_value);
                        // DPST takes the enable flag together with the plan type and charge type,
                        // which presumably scope the setting, passed as three separate arguments.
                        responseValue = PowerManager.SetDPST(dpstValue.PowerDPST.Enabled,
                            dpstValue.PowerPlan.planType, dpstValue.BatteryCharge.ChargeType);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_DPST " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_DPST_Level:
                    try
                    {
                        var dpstValue = GetRequestPayload<AllPowerSettings>(out_value);
                        // The DPST level comes from DPSTLevel.Level, plus the same plan and charge
                        // pair as the DPST enable case.
                        responseValue = PowerManager.SetDPSTLevel(dpstValue.DPSTLevel.Level, 
                            dpstValue.PowerPlan.planType, dpstValue.BatteryCharge.ChargeType);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_DPST_Level " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }

                    break;
                case BridgeCommand.Power_DPST_EPSM:
                    try
                    {
                        var dpstValue = GetRequestPayload<AllPowerSettings>(out_value);
                        // EPSM reads its own Enabled flag along with the plan and charge pair.
                        responseValue = PowerManager.SetEPSM(dpstValue.EPSM.Enabled,
                            dpstValue.PowerPlan.planType, dpstValue.BatteryCharge.ChargeType);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_DPST_EPSM " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.Power_AdaptiveBrightness:
                    try
                    {
                        var adaptiveBrightnessSettings = GetRequestPayload<AllPowerSettings>(out_value);
                        // Adaptive brightness passes the enable flag, plan type and charge type in
                        // that order.
                        responseValue = PowerManager.SetAdaptiveBrightness(
                            adaptiveBrightnessSettings.AdaptiveBrightness.Enabled,
                            adaptiveBrightnessSettings.PowerPlan.planType,
                            adaptiveBrightnessSettings.BatteryCharge.ChargeType);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<RequestHandler>("Power_AdaptiveBrightness " + ex.Message + ex.InnerException, LogLevel.ERROR);
                    }
                    break;
                case BridgeCommand.GlobalSettings_Get_IntegerScaling:
                    {
                        try
                        {
                            var globalValue = GetRequestPayload<GlobalSettingsPayload>(out_value);
                            // globalValue is deserialized but not passed on.
                            // GetAwaiter().GetResult() waits synchronously for the settings task,
                            // so this case blocks the calling thread instead of yielding at an
                            // await.
                            responseValue = new GlobalSettings().GetGlobalSettings().GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("GlobalSettings_Get_IntegerScaling " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.GlobalSettings_Set_IntegerScaling:
                    {
                        try
                        {
                            var setGlobalValue = GetRequestPayload<GlobalSettingsPayload>(out_value);
                            // The set request is passed in and waited on synchronously, the same
                            // way as the get case above.
                            responseValue = new GlobalSettings().SetGlobalSettings(setGlobalValue).GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("GlobalSettings_Set_IntegerScaling " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Support_GenerateCaptcha:
                    {
                        try
                        {
                            var payload = GetRequestPayload<CaptchaPayload>(out_value);
                            // The constant 6 is passed as the first argument to GenerateCode
                            // together with the request payload.
                            responseValue = await Captcha.GenerateCode(6, payload);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("Support_GenerateCaptcha " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Support_SpeakCaptcha:
                    {
                        try
                        {
                            var payload = GetRequestPayload<CaptchaPayload>(out_value);
                            // The captcha payload is handed to SpeakCaptchaAsync, and its awaited
                            // result becomes the response.
                            responseValue = await Captcha.SpeakCaptchaAsync(payload);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("Support_SpeakCaptcha " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }
                        break;
                    }
                case BridgeCommand.Game_SaveCustomArt:
                    {
                        try
                        {
                            var payload = GetRequestPayload<ChangeGameArtPayload>(out_value);
                            // The art-change payload goes to a new EditGameDetails instance, whose
                            // copy result is returned.
                            responseValue = await new EditGameDetails().CopyFileToLocalFolderAsync(payload);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("Game_SaveCustomArt " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }

                        break;
                    }
                case BridgeCommand.Display_CollageMode:
                    {
                        try
                        {
                            var payload = GetRequestPayload<CollageModePayload>(out_value);
                            // The legacy collage path takes a CollageModePayload and runs
                            // synchronously.
                            responseValue = DisplayCollageMode.SetCollageModeLegacy(payload);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("Display_CollageMode " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }

                        break;
                    }
                case BridgeCommand.Display_CollageModeYangra:
                    {
                        try
                        {
                            var payload = GetRequestPayload<CollageMonitorDeviceNamePayload>(out_value);
                            // The Yangra collage path uses a different payload type from the
                            // legacy one, although both catches log under the same
                            // Display_CollageMode tag.
                            responseValue = DisplayCollageMode.SetCollageModeYangra(payload);
                        }
                        catch (Exception ex)
                        {
                            LoggingServices.Instance.WriteLine<RequestHandler>("Display_CollageMode " + ex.Message + ex.InnerException, LogLevel.ERROR);
                        }

                        break;
                    }
            }
            // responseValue is already computed at this point; wrapping and awaiting it simply
            // completes the returned task with that value, whether it is null, a boxed bool or a
            // handler result.
            return await Task.FromResult<object>(responseValue);
        }

        /// <summary>
        /// Reads the "request_payload" entry and converts it to T. An object that already is a T is
        /// returned as is; a string that is not a T is parsed as JSON into T; a missing key, a null
        /// value or any other type gives null. Only a null ValueSet throws from here directly.
        /// </summary>
        public T GetRequestPayload<T>(ValueSet valueSet) where T : class
        {
            // Unlike a missing key, a null ValueSet is treated as a caller error: it is logged at
            // ERROR under T's category and then thrown. In GetResponse, cases with a try block log
            // it again and answer null.
            if (valueSet == null)
            {
                LoggingServices.Instance.WriteLine<T>("GetRequestPayload. Null", LogLevel.ERROR);
                throw new ArgumentNullException(nameof(valueSet));
            }

            ((IDictionary<string, object>)valueSet).TryGetValue("request_payload", out object payload);
            // TryGetValue leaves payload null when the key is absent, so an absent key and a
            // stored null both skip to the null return.
            if (payload != null)
            {
                // This test runs before the string test, so with T as string a string payload is
                // returned raw and never passed to the JSON parser.
                if (typeof(T).IsInstanceOfType(payload))
                {
                    return payload as T;
                }
                else if (payload is string)
                {
                    // Json.NET throws on malformed JSON. That exception is not caught here and
                    // reaches the case that called this method.
                    return JsonConvert.DeserializeObject<T>(payload as string);
                }
            }
            // Also reached when the stored object is neither a T nor a string, for example a
            // number stored under the key when T is a payload class.
            return null;
        }
        #endregion
    }
}
