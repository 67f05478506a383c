/*
 * Turns display requests into calls on the display manager, colour and core layers, and turns
 * their replies into bridge payload models. GetDisplayinfo reads the adapter list as JSON and maps
 * each adapter into a DisplayPayload with its current mode, feature payloads and, for active
 * adapters, a sorted mode list. DisplayApplyPositionsAsync and GetDisplayInformation serialise the
 * request to JSON, pass it down, and deserialise the JSON reply. SetDisplaySetting picks one
 * setter by payload type and reports an integer result; brightness and contrast go through two
 * private helpers that send both colour triples as one JSON object. The class keeps no fields, so
 * calls do not depend on each other's order, and most failures are logged and returned as null, an
 * empty object or -1.
 */
using System;
using System.Linq;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;
using System.Threading.Tasks;
using static ML.CommonLibrary.Model.Bridge.Display.DisplayEDIDPayload;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Display Item handler: to handle the processing - getter or setting.
    /// </summary>
    public class DisplayHandler
    {      
        /// <summary>
        /// To get the Display information from the driver
        /// </summary>
        /// <param name="overwrite">true - reload the data.</param>
        /// <returns>Display Payload container collection</returns>
        public async Task<DisplayPayloadCollection> GetDisplayinfo(bool overwrite)
        {         
            // Any exception from enumeration, parsing or mapping lands in the catch below, and the
            // method then returns null. It also returns null when the adapter list string is null
            // or empty.
            try
            {
               // The enumeration runs to its end before the adapter list is read on the next
               // line. When overwrite is true, the driver data is asked to reload.
               DisplayManager.EnumDisplayDevicesAsync(overwrite);
               // The adapter list arrives as a JSON string, not as objects, so it must be
               // deserialised into DisplayAdpaterList before it can be mapped.
               string strDisplayAdapterList = DisplayManager.GetDisplayAdapterList();
               // An empty or null string means there is nothing to map. The block is skipped and
               // the method falls through to return null rather than an empty collection.
               if (!string.IsNullOrEmpty(strDisplayAdapterList))
               {
                   // If the JSON yields a null list, or a list whose DisplayAdapters is null, the
                   // foreach below throws. The catch logs the error and null is returned.
                   var displayAdapterList = JsonConvert.DeserializeObject<DisplayAdpaterList>(strDisplayAdapterList);

                   // DisplayAvailable is set to true only on this path. Every failure or empty
                   // case returns null instead, so a caller never receives a collection with
                   // DisplayAvailable left false by this method.
                   DisplayPayloadCollection displayPlCol = new DisplayPayloadCollection();
                   displayPlCol.Log = false;
                   displayPlCol.DisplayAvailable = true;
                   displayPlCol.DisplayPayloads = new System.Collections.Generic.List<DisplayPayload>();
                   // One DisplayPayload is added per adapter, in the order the driver list gives
                   // them. Inactive adapters are still included, but without a mode list.
                   foreach (DisplayAdapter displayitem in displayAdapterList.DisplayAdapters)
                   {
                        #region Display Payload
                        var displayAdapter = displayitem;
                       // Fields are copied one to one. MonitorType and OpMode are the only ones
                       // turned into strings, through ToString, so the caller sees their enum
                       // member names.
                       var displayUIItem = new DisplayPayload
                       {
                           DeviceId = displayAdapter.displayUID,
                           DeviceGUID = displayAdapter.deviceIndex,
                           MonitorName = displayAdapter.moitorName,
                           Primary = displayAdapter.Primary,
                           HWDeviceID = displayAdapter.HWDeviceID,
                           HWRevisionID = displayAdapter.HWRevisionID,
                           HWVendorID = displayAdapter.HWVendorID,
                           OSDeviceName = displayAdapter.OSDeviceName,
                           XPosition = displayAdapter.xPos,
                           YPosition = displayAdapter.yPos,
                           Active = displayAdapter.Active,
                           Wireless = displayAdapter.Miracast,
                           Removable = displayAdapter.Removable,
                           Core = displayAdapter.GenCore,
                           MonitorType = displayAdapter.monitorType.ToString(),
                           OpMode = displayAdapter.OpMode.ToString(),
                           IntelAdapter = displayAdapter.intelAdapter,
                           ColorFeatures = displayAdapter.displayColor,
                           CollageMode = displayAdapter.collageMode,
                           DisableRotation = displayAdapter.disableRotation
                       };

                       // The current mode is copied without IsCustom or IsRecommended. Only
                       // entries built from the mode table below get those flags.
                       var currentDisplayModePayload = new DisplayModePayload
                       {
                           Height = displayAdapter.CurrentMode.Height,
                           Width = displayAdapter.CurrentMode.Width,
                           DeviceName = displayAdapter.CurrentMode.DeviceName,
                           RefreshRate = displayAdapter.CurrentMode.RefreshRate,
                           Orientation = displayAdapter.CurrentMode.Orientation,
                           Scaling = displayAdapter.CurrentMode.Scaling,
                           PortraitMode = displayAdapter.CurrentMode.PortraitMode,
                           SupportedScaling = displayAdapter.CurrentMode.SupportedScaling,
                           Interlaced = displayAdapter.CurrentMode.Interlaced
                       };
                       // The label is the refresh rate followed by "i" for interlaced or "p" for
                       // progressive. For example, 60 interlaced becomes "60i" and 60 progressive
                       // becomes "60p".
                       if(currentDisplayModePayload.Interlaced)
                       {
                            currentDisplayModePayload.RefreshRateLabel = currentDisplayModePayload.RefreshRate.ToString() + "i";
                       }
                       else
                       {
                            currentDisplayModePayload.RefreshRateLabel = currentDisplayModePayload.RefreshRate.ToString() + "p";
                       }

                        displayUIItem.CurrentDisplayMode = currentDisplayModePayload;

                        // The adaptive sync values are handed over as they are, with no checks on
                        // them.
                        var adaptiveSyncPayload = new AdaptiveSyncPayload()
                        {
                            Values = displayAdapter.monitorFeatures.adaptiveSync
                        };

                        displayUIItem.AdaptiveSync = adaptiveSyncPayload;

                        // Enabled is true only when every bit of ITContent.Enable is set in
                        // CurrentITContent, which is how HasFlag tests a flags value. Supported is
                        // copied directly.
                        var displayProcessingPayload = new DisplayProcessingPayload()
                        {
                            Enabled = displayAdapter.monitorFeatures.displayProcessing.CurrentITContent.HasFlag(ITContent.Enable),
                            Supported = displayAdapter.monitorFeatures.displayProcessing.Supported
                        };
                        displayUIItem.DisplayProcessing = displayProcessingPayload;

                        // Quantization range support and the current range are copied straight
                        // from the adapter's monitor features.
                        var quantizationRangePayload = new QuantizationRangePayload()
                        {
                            Supported = displayAdapter.monitorFeatures.quantizationRange.Supported,
                            CurrentQRange = displayAdapter.monitorFeatures.quantizationRange.CurrentQRange
                        };
                        displayUIItem.QuantizationRange = quantizationRangePayload;

                        // The aspect ratio payload carries the list of supported ratios along with
                        // the current one. The caller can therefore offer choices without another
                        // request.
                        var aspectRatioPayload = new AspectRatioPayload()
                        {
                            Supported = displayAdapter.monitorFeatures.aspectRatio.Supported,
                            CurrentRatio = displayAdapter.monitorFeatures.aspectRatio.CurrentRatio,
                            SupportedRatios = displayAdapter.monitorFeatures.aspectRatio.SupportedRatios
                        };
                        displayUIItem.AspectRatio = aspectRatioPayload;

                        // Modes is filled only for active adapters. For an inactive adapter it is
                        // never assigned here.
                        if (displayAdapter.Active)
                       {
                           var displaymodelist = new System.Collections.Generic.List<DisplayModePayload>();
                           // Each driver mode becomes one payload entry. Duplicates in ModeTable
                           // are kept, because no de-duplication happens.
                           foreach (DisplayMode item in displayAdapter.ModeTable)
                           {
                               var displaymodelistitem = new DisplayModePayload
                               {
                                   DeviceName = item.DeviceName,
                                   Height = item.Height,
                                   Width = item.Width,
                                   RefreshRate = item.RefreshRate,
                                   Orientation = item.Orientation,
                                   Scaling = item.Scaling,
                                   IsCustom = item.IsCustom,
                                   SupportedScaling = item.SupportedScaling,
                                   Interlaced = item.Interlaced
                               };

                                // The label rule matches the one for the current mode. A current
                                // mode label can therefore be compared directly with the labels in
                                // this list.
                                if(displaymodelistitem.Interlaced)
                                {
                                    displaymodelistitem.RefreshRateLabel = displaymodelistitem.RefreshRate.ToString() + "i";
                                }
                                else
                                {
                                    displaymodelistitem.RefreshRateLabel = displaymodelistitem.RefreshRate.ToString() + "p";
                                }

                                // Only width and height are compared with OptimalMode, not the
                                // refresh rate. For example, if the optimal mode is 1920x1080,
                                // both 1920x1080 "60p" and 1920x1080 "30p" are marked as
                                // recommended.
                                if ((displaymodelistitem.Height == displayAdapter.OptimalMode.Height) && (displaymodelistitem.Width == displayAdapter.OptimalMode.Width))
                                {
                                   displaymodelistitem.IsRecommended = true;
                               }
                               displaymodelist.Add(displaymodelistitem);
                           }

                           // The modes are ordered by width and then height, both largest first,
                           // and then by the refresh rate label compared as text. Because it is a
                           // string comparison, "120p" sorts before "60p": the first characters
                           // differ, and '1' comes before '6'.
                           displayUIItem.Modes = displaymodelist
                               .OrderByDescending(order => order.Width)
                               .ThenByDescending(order => order.Height)
                               .ThenBy(order => order.RefreshRateLabel)
                               .ToList();
                       }

                       // The payload is added only after all its parts are assigned. An exception
                       // in any adapter therefore discards the whole collection, because the catch
                       // returns null.
                       displayPlCol.DisplayPayloads.Add(displayUIItem);
                        #endregion
                    }

                    // Task.FromResult wraps the finished collection in a completed task. All the
                    // work above has already run synchronously by this point.
                    DisplayPayloadCollection displayPayloadCollection = await Task.FromResult(displayPlCol);
                   return displayPayloadCollection;
               }
           }
           catch (Exception ex)
           {
               // The log line joins the exception message with the inner exception's string form.
               // The error is swallowed here and does not reach the caller.
               LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayinfo. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            return null;
        }

        /// <summary>
        /// To apply the new position for the display
        /// </summary>
        /// <param name="payload">DisplaySetNewPositionPayload</param>
        /// <returns>DisplayResultPayload</returns>
        public async Task<DisplayResultPayload> DisplayApplyPositionsAsync(DisplaySetNewPositionPayload payload)
        {
            // The result starts as a new default object. When serialising, applying or parsing
            // throws, this object is returned rather than null.
            DisplayResultPayload result = new DisplayResultPayload();
            try
            {
                // The whole position payload is sent down as JSON, and the reply is expected to be
                // JSON in the DisplayResultPayload shape.
                string requestData = JsonConvert.SerializeObject(payload);
                string response = DisplayManager.ApplyNewPositions(requestData);
                result = JsonConvert.DeserializeObject<DisplayResultPayload>(response);
            }
            catch (Exception ex)
            {
                // Only the log records the failure. The caller receives the default payload
                // created before the try.
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DisplayApplyPositionsAsync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            DisplayResultPayload displayResultPayload = await Task.FromResult(result);
            return displayResultPayload;
        }        

        /// <summary>
        /// To send the display setting control to the driver
        /// </summary>
        /// <param name="iMode">IDisplayPayload - Item</param>
        public async Task<DisplayResultPayload> SetDisplaySetting(IDisplayPayload iMode)
        {
            // A null payload is the one input that SetDisplaySetting lets escape as an exception.
            // Every failure inside a case is turned into Result -1 instead.
            if (iMode == null)
            {
                LoggingServices.Instance.WriteLine<Task<DisplayResultPayload>>("SetDisplaySetting. Null", LogLevel.Error, null);
                throw new ArgumentNullException(nameof(iMode));
            }
            DisplayResultPayload result = new DisplayResultPayload();
            // A Result of 0 is what the caller receives for types that set no code: brightness,
            // contrast, hue/saturation, YCbCr, colour accuracy, and any type not listed below.
            // When a case throws, Result is set to -1 instead.
            result.Result = 0;
            // Each case casts the payload with "as". If the concrete type does not match Type, the
            // cast yields null, and the first member access throws inside that case's try. The
            // exception is logged and Result is set to -1.
            switch (iMode.Type)
            {
                case DiplayPayloadType.Resolution:
                {
                    var modeRes = iMode as DisplaySetModeResolutionPayload;
                    try
                    { 
                        // The log line includes the refresh rate, but SetMode is given only the
                        // device name, width and height.
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayModeResolution. Setting Resolution: Device: " + modeRes.DeviceName + " " + modeRes.Width.ToString() + "X" + modeRes.Height.ToString() + " Refresh rate: " + modeRes.RefreshRate.ToString(), LogLevel.Debug, null);
                        // SetMode's return value is cast to int and passed to the caller unchanged
                        // as the result code.
                        result.Result = (int)DisplayManager.SetMode(modeRes.DeviceName, modeRes.Width, modeRes.Height);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayModeResolution. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayModeResolution. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.RefreshRate:
                {
                    try
                    {
                        var modeRefreshRate = iMode as DisplaySetModeRefreshRatePayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayModeRefreshRate. Setting refresh rate: Device: " + modeRefreshRate.DeviceName + " Refresh rate: " + modeRefreshRate.RefreshRate.ToString(), LogLevel.Debug, null);
                        // Only the device name, rate and interlaced flag are passed, so a refresh
                        // rate change does not carry a resolution with it.
                        result.Result = (int)DisplayManager.SetRefreshRate(modeRefreshRate.DeviceName, modeRefreshRate.RefreshRate, modeRefreshRate.Interlaced);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayModeRefreshRate. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDisplayModeRefreshRate. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.Orientation:
                {
                    try
                    {
                        var modeOrientattion = iMode as DisplaySetModeOrientationPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Orientation. Setting orientation: Device: " + modeOrientattion.DeviceName + " Orientation: " + modeOrientattion.Orientation, LogLevel.Debug, null);
                        // SetDisplayOrientation returns a bool, which is mapped so that success
                        // gives 0 and failure gives -1. This matches the codes used by the catch
                        // blocks.
                        result.Result = DisplayManager.SetDisplayOrientation(modeOrientattion.DeviceName, (int)modeOrientattion.Orientation) ? 0 : -1; 
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Orientation. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Orientation. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.Scaling:
                {
                    try
                    {
                        //Store Mouse Pointer History to restore the position after applying the Scaling settings
                        MousePointerManager mouseManager = new MousePointerManager();
                        var modeScaling = iMode as DisplaySetScalingPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Scaling. Device: " + modeScaling.DeviceName + " Scale: " + modeScaling.Scale, LogLevel.Debug, null);
                        // The mouse manager is created before SetScaling, and its
                        // RestoreCursorPosition runs after it. If SetScaling throws, control jumps
                        // to the catch and the restore is not reached.
                        result.Result = (int)DisplayManager.SetScaling(modeScaling.DeviceName, (int)modeScaling.Scale);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Scaling. done.", LogLevel.Debug, null);

                        //Restore the Mouse Position
                        mouseManager.RestoreCursorPosition();
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Scaling. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.Brightness:
                {
                    try
                    {
                        var colorValue = iMode as DisplaySetColorPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. Device: " + colorValue.DeviceName, LogLevel.Debug, null);
                        // Brightness and Contrast share one path, and both send the payload's full
                        // brightness and contrast triples. The case chosen only changes the Type
                        // value that is logged further down.
                        await this.ApplyColorBrightnessContrast(colorValue);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Brightness. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.Contrast:
                {
                    try
                    {
                        var colorValue = iMode as DisplaySetColorPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. Device: " + colorValue.DeviceName, LogLevel.Debug, null);
                        // This does the same as the Brightness case. A contrast change therefore
                        // also resends the brightness values that came in the payload.
                        await this.ApplyColorBrightnessContrast(colorValue);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Contrast. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.HueSaturation:
                {
                    try
                    {
                        var hueSatval = iMode as DisplayHueSaturationPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. Device: " + hueSatval.DeviceName, LogLevel.Debug, null);
                        // The setter's outcome is not read, so Result stays 0 here unless an
                        // exception is thrown.
                        DisplayColor.SetHueSaturation(hueSatval.DeviceName, hueSatval.Hue, hueSatval.Saturation);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Hue. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.YCbCr:
                {
                    try
                    {
                        var yCbCr = iMode as DisplayYCbCrPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. Device: " + yCbCr.DeviceName, LogLevel.Debug, null);
                        DisplayColor.SetYCbCr(yCbCr.DeviceName, yCbCr.YCbCr);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("YCbCr. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.ColorAccuracy:
                {
                    try
                    {
                        var colorAccuracy = iMode as DisplayColorAccuracyPayload;
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. Device: " + colorAccuracy.DeviceName, LogLevel.Debug, null);
                        DisplayColor.SetColorAccuracy(colorAccuracy.DeviceName, colorAccuracy.ColorAccuracy);
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("Color. done.", LogLevel.Debug, null);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("ColorAccuracy. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.AdaptiveSync:
                {
                    try
                    {
                        var asPayload = iMode as DisplaySetAdaptiveSyncPayload;
                        // The Values from the payload are passed to the driver call as they are.
                        // Its return value is cast to int to form the result code.
                        result.Result = (int)DisplayManager.SetAdaptiveSync(asPayload.DeviceName, asPayload.Values);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("AdpativeSync. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.AdaptiveSyncHighFPS:
                {
                    try
                    {
                        var asPayload = iMode as DisplaySetAdaptiveSyncPayload;
                        // The high FPS setter takes the same payload type as the plain adaptive
                        // sync case, and only the manager method called is different.
                        result.Result = (int)DisplayManager.SetAdaptiveSyncHighFPS(asPayload.DeviceName, asPayload.Values);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("AdpativeSyncHighFPS. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.AdaptiveSyncLowFPS:
                {
                    try
                    {
                        var asPayload = iMode as DisplaySetAdaptiveSyncPayload;
                        // The low FPS setter also reuses DisplaySetAdaptiveSyncPayload. Its return
                        // value is cast to int as the result code.
                        result.Result = (int)DisplayManager.SetAdaptiveSyncLowFPS(asPayload.DeviceName, asPayload.Values);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("AdpativeSyncLowFPS. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.DisplayProcessing:
                {
                    try
                    {
                        var dpPayload = iMode as DisplaySetDisplayProcessingPayload;
                        // The boolean Enable becomes the integer 16 when true and 0 when false
                        // before it is passed to the driver.
                        result.Result = (int)DisplayManager.SetDisplayProcessing(dpPayload.DeviceName, dpPayload.Enable ? 16 : 0);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("DisplayProcessing. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }                    
                }
                break;
                case DiplayPayloadType.QuantizationRange:
                {
                    try
                    {
                        var qrPayload = iMode as DisplaySetQuantizationRangePayload;
                        // The range enum is cast to int, so the driver receives the enum's numeric
                        // value.
                        result.Result = (int)DisplayManager.SetQuantizationRange(qrPayload.DeviceName, (int)qrPayload.Range);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("DisplayProcessing. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
                case DiplayPayloadType.AspectRatio:
                {
                    try
                    {
                        var arPayload = iMode as DisplaySetAspectRatioPayload;
                        // The aspect ratio value is passed as its integer form, and the driver's
                        // return value is cast to int as the result code.
                        result.Result = (int)DisplayManager.SetAspectRatio(arPayload.DeviceName, (int)arPayload.Value);
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("DisplayProcessing. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
                        result.Result = -1;
                    }
                }
                break;
            }
            // Result is 0, -1 or a code cast from the driver, depending on the case taken. It is
            // wrapped in an already completed task.
            DisplayResultPayload displayResultPayload = await Task.FromResult(result);
            return displayResultPayload;
        }

        /// <summary>
        /// To request to the MIVOVEX - driver for the Display information.
        /// </summary>
        /// <param name="requestPayload">Request item</param>
        /// <returns>Display Information response.</returns>
        public async Task<DisplayEDIDPayloadCollection> GetDisplayInformation(DisplayEDIDRequestPayload requestPayload)
        {
            // The collection is created before the try. Any failure, including a null request,
            // therefore returns this empty collection rather than null.
            DisplayEDIDPayloadCollection displayEDIDPayloadCollection = new DisplayEDIDPayloadCollection();
            try
            {
                if (requestPayload == null)
                {
                    LoggingServices.Instance.WriteLine<Task<DisplayEDIDPayloadCollection>>("GetDisplayInformation. Null", LogLevel.Error, null);
                    // This exception is thrown inside the try, so the catch below logs it as well.
                    // The caller never sees it and receives the empty collection.
                    throw new ArgumentNullException(nameof(requestPayload));
                }

                // A new DisplayHandlerCore is created for each call, so no state is kept between
                // requests. The request goes down as JSON and the reply comes back as a JSON
                // string.
                string dispEDIDResponse = await new DisplayHandlerCore().GetDisplayInformation(Newtonsoft.Json.JsonConvert.SerializeObject(requestPayload));
                // The reply replaces the pre-built empty collection only if deserialising it
                // succeeds.
                displayEDIDPayloadCollection = JsonConvert.DeserializeObject<DisplayEDIDPayloadCollection>(dispEDIDResponse);                
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayInformation. Exception:" + ex.Message + ex.InnerException, LogLevel.Error, null);
            }
            // This returns either the parsed reply or the empty collection created at the start,
            // wrapped in a completed task.
            DisplayEDIDPayloadCollection databaseResponsePayload = await Task.FromResult(displayEDIDPayloadCollection);
            return databaseResponsePayload;
        }

        /// <summary>
        /// Apply the brightness and contrast
        /// </summary>
        private async Task ApplyColorBrightnessContrast(DisplaySetColorPayload scalingPayload)
        {
            // Each red, green and blue value of the brightness triple is copied into a new
            // DisplayColorElements. A zero stays zero and any other value is taken as given.
            DisplayColorElements BrightnessDisplayColorElements = new DisplayColorElements()
            {
                lRed = scalingPayload.Element.BrightnessDisplayColorElements.lRed == 0 ? 0 : scalingPayload.Element.BrightnessDisplayColorElements.lRed,
                lGreen = scalingPayload.Element.BrightnessDisplayColorElements.lGreen == 0 ? 0 : scalingPayload.Element.BrightnessDisplayColorElements.lGreen,
                lBlue = scalingPayload.Element.BrightnessDisplayColorElements.lBlue == 0 ? 0 : scalingPayload.Element.BrightnessDisplayColorElements.lBlue
            };
            // The contrast triple is copied in the same way, so both triples always reach the
            // driver together.
            DisplayColorElements contrastDisplayColorElements = new DisplayColorElements()
            {
                lRed = scalingPayload.Element.ContrastDisplayColorElements.lRed == 0 ? 0 : scalingPayload.Element.ContrastDisplayColorElements.lRed,
                lGreen = scalingPayload.Element.ContrastDisplayColorElements.lGreen == 0 ? 0 : scalingPayload.Element.ContrastDisplayColorElements.lGreen,
                lBlue = scalingPayload.Element.ContrastDisplayColorElements.lBlue == 0 ? 0 : scalingPayload.Element.ContrastDisplayColorElements.lBlue
            };
            // The payload's own Type is passed down. ProcessColorSetting uses it only in its log
            // line, not to decide which values are sent.
            await this.ProcessColorSetting(scalingPayload.Type, scalingPayload.DeviceName, BrightnessDisplayColorElements, contrastDisplayColorElements);
            // Task.CompletedTask is already finished, so this await adds no further waiting.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Apply the brightness and contrast
        /// </summary>
        private async Task ProcessColorSetting(DiplayPayloadType type, string deviceName, DisplayColorElements brightnesscolorValue, DisplayColorElements contrastcolorValue)
        {
            // Only the brightness values are written to the log, even when the request was for
            // contrast.
            LoggingServices.Instance.WriteLine<SystrayAppContext>("ProcessColorSetting. Type: " + type.ToString() + " Val: " + brightnesscolorValue.lRed.ToString() + ":" + brightnesscolorValue.lGreen.ToString() + ":" + brightnesscolorValue.lBlue.ToString(), LogLevel.Debug, null);
            // Brightness and contrast are packed into one object, so the driver always receives a
            // complete pair and never a single value.
            DisplayBrightnessContrast brightnessContrast = new DisplayBrightnessContrast()
            {
                Brightness = brightnesscolorValue,
                Contrast = contrastcolorValue
            };   
            // The colour layer takes the pair as a JSON string keyed by device name, and its
            // outcome is not checked here.
            DisplayColor.SetBrightnessContrast(deviceName, JsonConvert.SerializeObject(brightnessContrast));
            await Task.CompletedTask;
        }
    }
}
