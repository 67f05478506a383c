/*
 * Talks to the graphics driver through escape calls for three jobs: removing and listing custom
 * display modes, reading HDMI AVI infoframe details into connector features, and reading or
 * changing power-conservation feature settings. Each driver request is built as a marshalled
 * struct or raw byte buffer and sent through DriverInterface or GetRawData. The reply is decoded
 * back into the app's display and power models. The power setters do a read-modify-write: they
 * fetch the current feature settings with a GET, change one field, and send the same struct back
 * as a SET. The integer/PowerFeatures converters map the driver's feature bitmask to and from
 * named flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Logging;
using MIVOVEX.ML.BackgroundSysTray.Display;
using OneApp.ZALSAREL.CoreLibrary;
using ML.CommonLibrary.Model.Power;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public partial class EscapeCallGen9 : EscapeCall
    {

        /// <summary>
        /// Returns MODE_NOT_FOUND without calling the driver when no matching custom mode exists.
        /// Otherwise it sends every match in one removal request and turns the driver's return
        /// value into a DispModeError. The NTStatus of the raw call is not consulted; the outcome
        /// comes only from eReturnValue in the echoed header.
        /// </summary>
        public override DispModeError RemoveDriverCustomResolution(int displayID, ushort width, ushort height)
        {
            DispModeError error = DispModeError.FAIL;

            CUI_ESC_CUSTOM_MODE[] customModes = new CUI_ESC_CUSTOM_MODE[1];


            // customModes is passed by ref, so the array used below is whatever this call leaves
            // there, and count says how many leading entries are valid.
            int count = FindCustomResolutions(displayID, width, height, ref customModes);

            if (count > 0)
            {

                CUI_ESC_GET_CUSTOM_MODES_ARGS numOfCustomModes = new CUI_ESC_GET_CUSTOM_MODES_ARGS();

                numOfCustomModes.ulDisplayID = displayID;
                numOfCustomModes.ulNumberOfCustomModes = (uint)count;


                // Runs before serialization, so the bytes sent to the driver hold the entries
                // exactly as this call leaves them.
                ConvertDetailModeToStandardMode(ref customModes, count);

                uint sizeNumCustomModes = (uint)Marshal.SizeOf(typeof(CUI_ESC_GET_CUSTOM_MODES_ARGS));
                uint sizeCustomMode = (uint)Marshal.SizeOf(typeof(CUI_ESC_CUSTOM_MODE));
                // totalSize covers only the mode array, one mode-struct size per match; the header
                // size is added separately when the buffer is allocated.
                uint totalSize = (uint)(Marshal.SizeOf(typeof(CUI_ESC_CUSTOM_MODE)) * count);

                byte[] numModeBytes = DriverInterface<CUI_ESC_GET_CUSTOM_MODES_ARGS>.GetByteArray(numOfCustomModes);


                byte[] customModesBytes = new byte[totalSize];

                for (int i = 0; i < count; i++)
                {
                    byte[] buffer = DriverInterface<CUI_ESC_CUSTOM_MODE>.GetByteArray(customModes[i]);
                    // Modes are packed back to back: entry i starts at i times the mode-struct
                    // size, with no padding between entries. The offset is computed in long so the
                    // multiplication cannot overflow int.
                    long offset = (long)i * sizeCustomMode;
                    Array.Copy(buffer, 0, customModesBytes, offset, sizeCustomMode);
                }


                RAWDATA data = new RAWDATA();
                // Buffer layout is header then modes. With header size H, mode size M and count 2,
                // dwSize is H + 2M, the header sits at 0 and the modes at H and H + M.
                data.dwSize = sizeNumCustomModes + totalSize;
                data.rawData = new byte[data.dwSize];


                Array.Copy(numModeBytes, 0, data.rawData, 0, sizeNumCustomModes);

                Array.Copy(customModesBytes, 0, data.rawData, (long)sizeNumCustomModes, (long)totalSize);


                NativeMethods.NTStatus sts = GetRawData(CUI_COM_FUNCTIONS.SB_ESC_REMOVE_CUSTOM_MODE, ref data);

                // Only the header bytes are copied back out of the reply; the mode array in the
                // returned buffer is not read.
                Array.Copy(data.rawData, numModeBytes, (long)sizeNumCustomModes);

                CUI_ESC_GET_CUSTOM_MODES_ARGS final = DriverInterface<CUI_ESC_GET_CUSTOM_MODES_ARGS>.GetStructure(numModeBytes);


                if (final.eReturnValue != CUI_ESC_RETURN_VALUES.CUI_ESC_RETURN_SUCCESS)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("RemoveCustomResolution. Error Code = " + final.eReturnValue.ToString(), LogLevel.Error);
                    // The driver return value is cast to the custom-mode error code enum, so
                    // GetDisplayError relies on both enums sharing numeric values.
                    error = GetDisplayError((CUI_ESC_CUSTOMMODE_ERRORCODES)final.eReturnValue);
                }
                else
                {
                    error = DispModeError.NO_ERROR;
                }
            }
            else
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("RemoveCustomResolution. Mode not found.", LogLevel.Error);
                error = DispModeError.MODE_NOT_FOUND;
            }

            return error;
        }


        /// <summary>
        /// The driver decides the count. The caller's array is replaced with a new one of exactly
        /// that length, and a count of 0 yields an empty array.
        /// </summary>
        public override uint GetCustomModes(int displayID, ref EscapeCustomMode[] customModes)
        {
            CUI_ESC_CUSTOM_MODE[] modes = new CUI_ESC_CUSTOM_MODE[1];
            uint count = QueryCustomModesFromDriver(displayID, ref modes);

            customModes = new EscapeCustomMode[count];

            // An entry whose type is neither standard nor detailed keeps only displayID; modeType
            // and both mode payloads stay at their default values.
            for (int i = 0; i < count; i++)
            {
                customModes[i].displayID = displayID;


                if (modes[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_STANDARD_CUSTOM_MODE standardMode = modes[i].GetStandardMode();

                    customModes[i].modeType = CustomModeType.Gen9_BasicCustomMode;
                    customModes[i].gen9BasicMode = standardMode.Get();
                }
                else if (modes[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_DETAILED_CUSTOM_MODE detailedMode = modes[i].GetDetailedMode();

                    customModes[i].modeType = CustomModeType.Gen9_AdvanceCustomMode;
                    customModes[i].gen9AdvancedMode = detailedMode.Get();
                }
            }

            return count;
        }



        /// <summary>
        /// A single method covers both directions: bSet picks the SET command, and the default is
        /// GET. The same struct carries the request in and the driver's reply out.
        /// </summary>
        private NativeMethods.NTStatus SendAVIFrameInfo(int displayID, ref CUI_ESC_AVI_INFOFRAME_CUSTOM aviInfoFrame, bool bSet = false)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotSupported;

            try
            {

                CUI_ESC_GET_SET_DISPLAY_PARAM_ARGS dispParams = new CUI_ESC_GET_SET_DISPLAY_PARAM_ARGS((uint)displayID);


                // These header fields are always overwritten, so the caller's values for guid,
                // command, type code and length are ignored. Only the payload fields matter on a
                // SET.
                aviInfoFrame.guid = CUI_ESC_AVI_INFOFRAME_GUID;
                aviInfoFrame.dwCommand = CUI_ESC_HDMI_COMMAND.CUI_ESC_HDMI_COMMAND_GET;

                if (bSet)
                {
                    aviInfoFrame.dwCommand = CUI_ESC_HDMI_COMMAND.CUI_ESC_HDMI_COMMAND_SET;
                }

                aviInfoFrame.uiTypeCode = CUI_ESC_HDMI_INFO_TYPE.CUI_ESC_AVI_TYPE;
                // The length is the full custom struct size, so the driver reads and writes the
                // whole structure.
                aviInfoFrame.uiLength = (uint)Marshal.SizeOf(typeof(CUI_ESC_AVI_INFOFRAME_CUSTOM));


                dispParams.Set(aviInfoFrame);

                GFX_ESCAPE_HEADER escHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.SB_ESC_GET_SET_DISPLAY_PARAM);

                status = DriverInterface<CUI_ESC_GET_SET_DISPLAY_PARAM_ARGS>.InvokeDriverEscape(escHeader, ref dispParams);

                if (status == NativeMethods.NTStatus.Success)
                {
                    // The caller's struct is replaced with the driver's reply only on success. On
                    // failure it keeps the header fields set above.
                    aviInfoFrame = dispParams.AVIInfoFrame();
                }

            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; status then holds NotSupported, or whatever
                // the escape call returned before the throw.
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SendAVIFrameInfo. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Fatal);
            }

            return status;
        }




        /// <summary>
        /// Reads the current AVI infoframe and fills only the connector sections whose flag bit the
        /// driver reports. Sections without a flag keep their incoming values, so an unsupported
        /// feature is simply left untouched.
        /// </summary>
        public override NativeMethods.NTStatus GetHDMIConectorInfo(int displayID, ref ConnectorFeatures connector)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotSupported;

            try
            {
                CUI_ESC_AVI_INFOFRAME_CUSTOM aviInfoFrame = new CUI_ESC_AVI_INFOFRAME_CUSTOM();

                // No bSet argument, so this is a GET; the fresh struct serves only as the reply
                // buffer.
                status = SendAVIFrameInfo(displayID, ref aviInfoFrame);

                if (status == NativeMethods.NTStatus.Success)
                {


                    if (aviInfoFrame.dwFlags.HasFlag(CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_ITCONTENT))
                    {

                        connector.displayProcessing.Supported = true;

                        if (aviInfoFrame.bITContent == 1)
                        {
                            // The flags are OR-ed into CurrentITContent rather than assigned. The
                            // result combines Enable or Disable with one content type from the
                            // switch below, and any bits already in the caller's connector remain.
                            connector.displayProcessing.CurrentITContent |= ITContent.Enable;
                        }
                        else
                        {
                            connector.displayProcessing.CurrentITContent |= ITContent.Disable;
                        }

                        if (aviInfoFrame.stITContentCaps.bGraphicsContent == 1)
                        {
                            connector.displayProcessing.SupportedITContent |= ITContent.Graphics;
                        }


                        if (aviInfoFrame.stITContentCaps.bPhotoContent == 1)
                        {
                            connector.displayProcessing.SupportedITContent |= ITContent.Photo;
                        }

                        if (aviInfoFrame.stITContentCaps.bCinemaContent == 1)
                        {
                            connector.displayProcessing.SupportedITContent |= ITContent.Cinema;
                        }

                        if (aviInfoFrame.stITContentCaps.bGameContent == 1)
                        {
                            connector.displayProcessing.SupportedITContent |= ITContent.Game;
                        }


                        // Both the no-data value and any unrecognised content type report
                        // Graphics. For example, bITContent 1 with ITC_NODATA gives
                        // CurrentITContent = Enable | Graphics.
                        switch (aviInfoFrame.dwITContentType)
                        {
                            case CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_NODATA:
                                connector.displayProcessing.CurrentITContent |= ITContent.Graphics;
                                break;

                            case CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_PHOTO:
                                connector.displayProcessing.CurrentITContent |= ITContent.Photo;
                                break;

                            case CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_CINEMA:
                                connector.displayProcessing.CurrentITContent |= ITContent.Cinema;
                                break;

                            case CUI_ESC_AVI_IT_CONTENT.CUI_ESC_AVI_ITC_GAME:
                                connector.displayProcessing.CurrentITContent |= ITContent.Game;
                                break;

                            default:
                                connector.displayProcessing.CurrentITContent |= ITContent.Graphics;
                                break;
                        }

                    }


                    if (aviInfoFrame.dwFlags.HasFlag(CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_RGB_QUANT_RANGE))
                    {
                        connector.quantizationRange.Supported = true;
                        // The driver's quantization range is cast directly, so it assumes QRange
                        // uses the same numeric values as dwQuantRange.
                        connector.quantizationRange.CurrentQRange = (QRange)aviInfoFrame.dwQuantRange;
                    }

                    if (aviInfoFrame.dwFlags.HasFlag(CUI_ESC_INFOFRAME_FLAG.CUI_ESC_AVI_FLAG_PAR_INFO))
                    {
                        connector.aspectRatio.Supported = true;

                        // dwAspectRatio packs two things: the supported ratios sit under the PAR
                        // supported-values mask and are shifted down 16 bits to line up with
                        // AspectRatioFlags, while the current ratio is read through a separate
                        // mask without shifting.
                        uint ratios = aviInfoFrame.dwAspectRatio & CUI_ESC_AVIFRAME_INFO_PAR_SUPPORTED_VALUES;
                        ratios >>= 16;

                        connector.aspectRatio.SupportedRatios = (AspectRatioFlags)ratios;
                        connector.aspectRatio.CurrentRatio = (AspectRatioFlags)(aviInfoFrame.dwAspectRatio & CUI_ESC_AVIFRAMEINFO_CURRENT_VALUE_MASK);
                    }


                }

            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetHDMIConectorInfo. Exception:" + e.Message + e.InnerException?.ToString(), LogLevel.Fatal);
            }

            return status;
        }




        /// <summary>
        /// Sends the power-conservation escape and logs a failure. The same escape serves reads and
        /// writes, so the caller's OpType decides whether this reads or writes. On return the ref
        /// struct holds the driver's reply.
        /// </summary>
        private NativeMethods.NTStatus GetPowerConservationData(ref COM_ESC_POWER_CONSERVATION_ARGS powerConsData)
        {
            // The initial value is always overwritten by the escape call's status.
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;

            GFX_ESCAPE_HEADER escHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_POWER_CONSERVATION);

            status = DriverInterface<COM_ESC_POWER_CONSERVATION_ARGS>.InvokeDriverEscape(escHeader, ref powerConsData);

            if (status != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetPowerConservationData. Driver Escape Failed.", LogLevel.Fatal);
            }

            return status;
        }

        /// <summary>
        /// Uses the same escape and struct as GetPowerConservationData; only the log text differs.
        /// Callers mark the write by setting OpType to SET before calling.
        /// </summary>
        private NativeMethods.NTStatus SetPowerConservationData(ref COM_ESC_POWER_CONSERVATION_ARGS powerConsData)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;

            GFX_ESCAPE_HEADER escHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_POWER_CONSERVATION);

            status = DriverInterface<COM_ESC_POWER_CONSERVATION_ARGS>.InvokeDriverEscape(escHeader, ref powerConsData);

            if (status != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetPowerConservationData. Driver Escape Failed.", LogLevel.Fatal);
            }

            return status;
        }




        /// <summary>
        /// Maps the driver's feature bitmask to named flags, one bit each from 2 through 32768. Bit
        /// 0 (value 1) is never read. For example, 70 (64 + 4 + 2) sets DPST, LACE and DPS and
        /// leaves the rest false.
        /// </summary>
        public PowerFeatures ParsePowerFeatures(int features)
        {
            PowerFeatures result = new PowerFeatures();


            // The ternary-then-compare form is just a bit test: the flag is true exactly when the
            // bit is set.
            result.DPST = ((features & 2) == 0 ? 0 : 1) != 0;


            result.LACE = ((features & 4) == 0 ? 0 : 1) != 0;


            result.CXSR = ((features & 8) == 0 ? 0 : 1) != 0;


            result.FBC = ((features & 16) == 0 ? 0 : 1) != 0;


            result.GSV = ((features & 32) == 0 ? 0 : 1) != 0;


            result.DPS = ((features & 64) == 0 ? 0 : 1) != 0;


            result.RS = ((features & 128) == 0 ? 0 : 1) != 0;


            result.PSR = ((features & 256) == 0 ? 0 : 1) != 0;


            result.IPS = ((features & 512) == 0 ? 0 : 1) != 0;


            result.SS = ((features & 1024) == 0 ? 0 : 1) != 0;


            result.DFPS = ((features & 2048) == 0 ? 0 : 1) != 0;


            result.ADT = ((features & 4096) == 0 ? 0 : 1) != 0;


            result.PVQC = ((features & 8192) == 0 ? 0 : 1) != 0;


            result.DCC = ((features & 16384) == 0 ? 0 : 1) != 0;


            result.SLPM = ((features & 32768) == 0 ? 0 : 1) != 0;

            return result;
        }

        /// <summary>
        /// Inverse of the integer overload: each true flag ORs in its bit, and bit 0 is always left
        /// clear. Converting 70 to flags and back gives 70, but 71 comes back as 70.
        /// </summary>
        public ushort ParsePowerFeatures(PowerFeatures powerFeatures)
        {

            int features = 0;


            features |= powerFeatures.DPST ? 2 : 0;
            features |= powerFeatures.LACE ? 4 : 0;
            features |= powerFeatures.CXSR ? 8 : 0;
            features |= powerFeatures.FBC ? 16 : 0;
            features |= powerFeatures.GSV ? 32 : 0;
            features |= powerFeatures.DPS ? 64 : 0;
            features |= powerFeatures.RS ? 128 : 0;
            features |= powerFeatures.PSR ? 256 : 0;
            features |= powerFeatures.IPS ? 512 : 0;
            features |= powerFeatures.SS ? 1024 : 0;
            features |= powerFeatures.DFPS ? 2048 : 0;
            features |= powerFeatures.ADT ? 4096 : 0;
            features |= powerFeatures.PVQC ? 8192 : 0;
            features |= powerFeatures.DCC ? 16384 : 0;
            features |= powerFeatures.SLPM ? 32768 : 0;

            // The highest bit used is 32768, so the result always fits in a ushort without loss.
            return (ushort)features;
        }

        /// <summary>
        /// Rebuilds the full mask from powerFeatures, except for the bit chosen by
        /// powerFeatureTypes, which takes enable instead of that flag. For example, with DPST and
        /// DPS true, choosing DPS with enable false gives 2.
        /// </summary>
        public ushort SetBitPowerFeatures(PowerFeatures powerFeatures, bool enable, PowerFeatureTypes powerFeatureTypes)
        {
            int features = 0;


            features |= powerFeatureTypes == PowerFeatureTypes.DPST ? (enable ? 2 : 0) : powerFeatures.DPST ? 2 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.LACE ? (enable ? 4 : 0) : powerFeatures.LACE ? 4 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.CXSR ? (enable ? 8 : 0) : powerFeatures.CXSR ? 8 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.FBC ? (enable ? 16 : 0) : powerFeatures.FBC ? 16 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.GSV ? (enable ? 32 : 0) : powerFeatures.GSV ? 32 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.DPS ? (enable ? 64 : 0) : powerFeatures.DPS ? 64 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.RS ? (enable ? 128 : 0) : powerFeatures.RS ? 128 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.PSR ? (enable ? 256 : 0) : powerFeatures.PSR ? 256 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.IPS ? (enable ? 512 : 0) : powerFeatures.IPS ? 512 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.SS ? (enable ? 1024 : 0) : powerFeatures.SS ? 1024 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.DFPS ? (enable ? 2048 : 0) : powerFeatures.DFPS ? 2048 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.ADT ? (enable ? 4096 : 0) : powerFeatures.ADT ? 4096 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.PVQC ? (enable ? 8192 : 0) : powerFeatures.PVQC ? 8192 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.DCC ? (enable ? 16384 : 0) : powerFeatures.DCC ? 16384 : 0;


            features |= powerFeatureTypes == PowerFeatureTypes.SLPM ? (enable ? 32768 : 0) : powerFeatures.SLPM ? 32768 : 0;

            return (ushort)features;
        }


        /// <summary>
        /// Any plan value outside the three handled cases falls back to BETTER_POWER_SAVINGS, the
        /// same result as the explicit BETTER case.
        /// </summary>
        private PowerPlanTypes ConvertPowerPlanFromDriver(PWRCONS_USER_POWER_PLAN plan)
        {
            PowerPlanTypes convertedType = PowerPlanTypes.BETTER_POWER_SAVINGS;

            switch (plan)
            {
                case PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BEST_POWER_SAVINGS:
                    convertedType = PowerPlanTypes.BEST_POWER_SAVINGS;
                    break;

                case PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BETTER_POWER_SAVINGS:
                    convertedType = PowerPlanTypes.BETTER_POWER_SAVINGS;
                    break;

                case PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_DISABLE_POWER_SAVINGS:
                    convertedType = PowerPlanTypes.DISABLE_POWER_SAVINGS;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Copies the driver's fixed DPS parameter struct into the app model. The ten refresh-rate
        /// fields become list entries 0 through 9 in order.
        /// </summary>
        private PWRDPSPARAMS GetDPSParams(PWRCONS_DPS_PARAM param)
        {
            PWRDPSPARAMS dpsParams = new PWRDPSPARAMS();

            dpsParams.BaseLowRefreshRate = param.BaseLowRefreshRate;
            dpsParams.DpsParamsReturnCode = param.DpsParamsReturnCode;

            // All ten slots are always added, whatever NumOfRefreshRates says. That count is
            // passed through separately below, so the list length is always ten.
            dpsParams.DpsRefreshRates = new List<uint>();

            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate0);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate1);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate2);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate3);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate4);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate5);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate6);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate7);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate8);
            dpsParams.DpsRefreshRates.Add(param.DpsRefreshRate9);

            dpsParams.IsMFD = param.IsMFD;

            dpsParams.IsSupportForStaticDRRS = param.IsSupportForStaticDRRS;
            dpsParams.LastUserSelectedModeSetRR = param.LastUserSelectedModeSetRR;
            dpsParams.NumOfRefreshRates = param.NumOfRefreshRates;

            LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetDPSParams " + param.NumOfRefreshRates.ToString(), LogLevel.Info);

            return dpsParams;
        }

        /// <summary>
        /// Read-modify-write of the DPS feature bit for the DC power source only. The settings
        /// struct returned by the GET is sent back whole, so every other feature and parameter
        /// keeps its current driver value.
        /// </summary>
        public override NativeMethods.NTStatus SetDRRS(bool value)
        {

            COM_ESC_POWER_CONSERVATION_ARGS powerConsData = new COM_ESC_POWER_CONSERVATION_ARGS();

            powerConsData.OldVersion = 0;
            powerConsData.Operation = PWRCONS_OPERATION.PWRCONS_OP_FEATURE_SETTINGS;
            // OpType starts as GET so the first escape loads the current settings into
            // powerConsData before anything is changed.
            powerConsData.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_GET;


            powerConsData.PwrSrcType = PWR_SRC_FLAG.PWR_DC;


            // A failed read is logged and its status returned; the set is only sent after a
            // successful read.
            NativeMethods.NTStatus status = GetPowerConservationData(ref powerConsData);
            if (status != NativeMethods.NTStatus.Success)
            {
                return status;
            }


            // The mask is decoded from the GET reply. SetBitPowerFeatures then overrides the DPS
            // bit with value, so the assignment on the next line yields the same mask.
            PowerFeatures features = ParsePowerFeatures(powerConsData.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures);
            features.DPS = value;

            powerConsData.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures = SetBitPowerFeatures(features, value, PowerFeatureTypes.DPS);
            // Switching OpType on the same struct turns the echoed settings into the SET request;
            // everything else in it comes straight from the driver.
            powerConsData.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_SET;


            status = SetPowerConservationData(ref powerConsData);

            return status;
        }

        public override NativeMethods.NTStatus SetLace(bool enable)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Unsuccessful;
            return status;
        }

        public override bool IsLaceSupported()
        {
            return false;
        }

        public override bool GetLace()
        {
            return false;
        }

        /// <summary>
        /// Same read-modify-write pattern as SetDRRS, again for the DC source only. Here only
        /// BaseLowRefreshRate in the DPS parameters changes, and value is passed through unchecked.
        /// </summary>
        public override NativeMethods.NTStatus SetDRRSLevel(uint value)
        {
            COM_ESC_POWER_CONSERVATION_ARGS powerConsData = new COM_ESC_POWER_CONSERVATION_ARGS();

            powerConsData.OldVersion = 0;
            powerConsData.Operation = PWRCONS_OPERATION.PWRCONS_OP_FEATURE_SETTINGS;
            powerConsData.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_GET;

            powerConsData.PwrSrcType = PWR_SRC_FLAG.PWR_DC;


            NativeMethods.NTStatus status = GetPowerConservationData(ref powerConsData);
            if (status != NativeMethods.NTStatus.Success)
            {
                return status;
            }


            powerConsData.OpParameters.FeatureSettingsParam.DpsParams.BaseLowRefreshRate = value;

            powerConsData.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_SET;


            status = SetPowerConservationData(ref powerConsData);

            return status;
        }


        /// <summary>
        /// Returns true only when the ConnectedStandbyPlatform DWORD reads exactly 1. Any other
        /// value, including 0 from both sources, gives false.
        /// </summary>
        public override bool GetConnectedStandbyStatus()
        {
            uint value = 0;
            MIVOVEXRegAccess reg = new MIVOVEXRegAccess();
            reg.ValueName = "ConnectedStandbyPlatform";
            reg.Location = MIVOVEXRegLocation.CUI_ESC_WIN10XVP;
            // Size 4 matches the DWORD being read.
            reg.Size = 4;

            GetRegistryDWORD(reg, ref value);

            // If the value is still 0 after the first read, the driver registry info is tried
            // through RegistryService instead. A real stored 0 and an unread value look the same
            // here, so both lead to the second lookup.
            if (value == 0)
            {
                value = (uint)RegistryService.GetRegDriverInfo<int>( "ConnectedStandbyPlatform", Microsoft.Win32.RegistryValueKind.DWord); ;
            }
            LoggingServices.Instance.WriteLine<EscapeCallGen9>("ConnectedStandby Gen9 Supported " + value.ToString() + " " + value.ToString(), LogLevel.Info);

            if (value == 1)
                return true;

            return false;

        }

    }



}
