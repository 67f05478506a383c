/*
 * Reads and writes per-display color settings and manages custom display modes through driver
 * escape calls for one part of the EscapeCallGen9 class. GetDisplayColorsFeatures probes gamma,
 * hue/saturation, wide gamut, narrow gamut, color space and LACE one after another. It folds each
 * successful reply into one DisplayColorFeatures value, so a failed probe only leaves its flags at
 * their preset values. Most setters build a driver argument structure from DisplayColorData; the
 * hue/saturation and color accuracy setters first read the driver's current structure, change a
 * few fields and write it back. The custom mode code asks the driver twice, first for a mode count
 * and then with a buffer sized for that count, and unpacks fixed-size mode records for logging,
 * lookup and conversion.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Display;
using System;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public partial class EscapeCallGen9 : EscapeCall
    {
        //Gen 9
        /// <summary>
        /// Retrieves the gamma details
        /// </summary>
        /// <param name="displayID">Target display for which its Gamma details are queried</param>
        public override DisplayColorFeatures GetDisplayColorsFeatures(int displayID)
        {
            // DisplayColorFeatures is a value type here, so every flag not assigned below stays
            // false and every array stays null.
            NativeMethods.NTStatus result = NativeMethods.NTStatus.Success;
            DisplayColorFeatures dispColorInfo = default(DisplayColorFeatures);
            CUI_ESC_SET_GAMMA_ARGS args = default(CUI_ESC_SET_GAMMA_ARGS);

            // On success, the driver gamma ramp is converted into GammaData, and LoadDefault is
            // cleared to mark the data as coming from the driver.
            result = GetDriverGamma(displayID, ref args);
            if (result == NativeMethods.NTStatus.Success)
            {
                dispColorInfo.GammaData.LoadDefault = false;
                ConvertToMIVOVEXGamma(args, ref dispColorInfo.GammaData);
            }
            else
            {
                // On failure, three zero-filled arrays of 1024 entries are allocated so that code
                // indexing up to usValidEntries finds arrays rather than nulls. LoadDefault is set
                // to mark that no driver ramp was obtained.
                dispColorInfo.GammaData.usValidEntries = 1024u;
                dispColorInfo.GammaData.Red = new UInt32[dispColorInfo.GammaData.usValidEntries];
                dispColorInfo.GammaData.Green = new UInt32[dispColorInfo.GammaData.usValidEntries];
                dispColorInfo.GammaData.Blue = new UInt32[dispColorInfo.GammaData.usValidEntries];

                dispColorInfo.GammaData.LoadDefault = true;
            }

            // The shared field is reset before each query, so a failed call leaves zeroed values
            // rather than those from an earlier display.
            _HueSaturationCSC = default(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS);
            result = GetHueSaturation(displayID, ref _HueSaturationCSC);

            if (result == NativeMethods.NTStatus.Success)
            {
                // The hue/saturation flags are set only when the call succeeds and the driver
                // reports the feature. HueSaturationConfigRGB is true for every CSC mode except
                // CUI_ESC_eCSC_Rgb_Yuv. WideGamutSuported is taken from this reply and is not
                // changed by the gamut probes below.
                if (_HueSaturationCSC.bCSCFeatureSupport == 1)
                {
                    dispColorInfo.HueSaturationSupported = true;
                    if (_HueSaturationCSC.stConfigParams.eCSCMode != CUI_ESC_CSC_COLOR_FORMAT_TYPE_EN.CUI_ESC_eCSC_Rgb_Yuv)
                    {
                        dispColorInfo.HueSaturationConfigRGB = true;
                    }

                    dispColorInfo.WideGamutSuported = false;
                    if (_HueSaturationCSC.bIsWGFeatureSuported == 1)
                    {
                        dispColorInfo.WideGamutSuported = true;
                    }
                }
            }

            // Both gamut flags start false, so they stay false if the wide gamut query fails.
            dispColorInfo.NarrowGamutSupported = false;
            dispColorInfo.GamutExpansionSupported = false;

            CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG supportCSC = default(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG);

            result = GetWideGamut(displayID, ref supportCSC);

            if (result == NativeMethods.NTStatus.Success)
            {
                // chromaticity
                if (ChromaticityEnabled(supportCSC))
                {
                    dispColorInfo.GamutExpansionSupported = false;
                }
                // This test follows the chromaticity check, so GamutExpansionSupported ends true
                // exactly when the wide gamut reply has bIsWGFeatureSuported equal to 1.
                if (supportCSC.bIsWGFeatureSuported == 1)
                {
                    dispColorInfo.GamutExpansionSupported = true;
                }
                else
                {
                    // The narrow gamut matrix is queried only when the wide gamut reply reports no
                    // wide gamut support.
                    CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG narrowCSC = default(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG);
                    result = GetNarrowGamut(displayID, ref narrowCSC);

                    if (result == NativeMethods.NTStatus.Success)
                    {
                        // chromaticity
                        if (ChromaticityEnabled(narrowCSC))
                        {
                            dispColorInfo.NarrowGamutSupported = false;
                        }
                        else if (narrowCSC.bIsWGFeatureSuported == 0)
                        {
                            dispColorInfo.NarrowGamutSupported = false;
                            if (narrowCSC.bIsNarrowGamutFeatureSuported == 1)
                            {
                                dispColorInfo.NarrowGamutSupported = true;
                            }
                            dispColorInfo.NarrowGamutEnabled = false;
                            if (narrowCSC.stCustomWGParams.bIsGamutExpansionEnabled == 1)
                            {
                                dispColorInfo.NarrowGamutEnabled = true;
                            }
                        }
                        else
                        {
                            dispColorInfo.NarrowGamutSupported = false;
                        }
                    }

                }
            }

            CUI_ESC_GET_SET_COLORSPACE colorSpace = default(CUI_ESC_GET_SET_COLORSPACE);

            // ColorSpaceSupported is set before the query, so it stays true even if GetColorSpace
            // fails. The xvYCC and YCbCr flags depend on a single eColorspace value, so at most
            // one of them is set.
            dispColorInfo.ColorSpaceSupported = true;
            result = GetColorSpace(displayID, ref colorSpace);

            if (result == NativeMethods.NTStatus.Success)
            {

                if (colorSpace.eColorspace == CUI_ESC_COLORSPACE_SUPPORTED.CUI_ESC_SUPPORTS_COLORSPACE_xvYCC)
                {
                    dispColorInfo.xvYCCSupport = true;
                }
                else if (colorSpace.eColorspace == CUI_ESC_COLORSPACE_SUPPORTED.CUI_ESC_SUPPORTS_COLORSPACE_YCbCr)
                {
                    dispColorInfo.YCbCrSupport = true;
                }
            }

            // LACE is probed only for embedded DisplayPort panels. The driver's LACESupported
            // value is reported only when the platform also has an ambient light sensor, so both
            // conditions must hold for the flag to be true.
            dispColorInfo.DisplayLACESupported = false;
            CUI_DISPLAY_TYPE type = DeviceIDToDisplayType((uint)displayID);
            if (type == CUI_DISPLAY_TYPE.EMBEDDED_DISPLAYPORT)
            {
                CUI_DISPLAY_LACE lace = default(CUI_DISPLAY_LACE);
                // The power manager is initialised each time, before the LACE query.
                PowerManager.InitPowerManager();
                GetDisplayLACE(displayID, ref lace);
                if (SystemInformationHandler.PlatformCapability.ALSSensorAvailable())
                {
                    dispColorInfo.DisplayLACESupported = lace.LACESupported;
                }
            }
            return dispColorInfo;
        }

        /// <summary>
        /// Reads the display's current CSC configuration, builds a new coefficient set from hue and
        /// saturation, and writes the whole configuration back. If the read fails, its status is
        /// returned and nothing is written.
        /// </summary>
        public override NativeMethods.NTStatus SetHueSaturation(DisplayColorData dispColorData)
        {
            NativeMethods.NTStatus result = NativeMethods.NTStatus.Success;
            // The array holds nine coefficients and is filled in place by ValidateAndCorrect.
            float[] hueSatMatrix = new float[9];

            CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS config = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS();
            config.ulDisplayID = dispColorData.DisplayID;
            config.bCSCFeatureSupport = 0;

            result = GetHueSaturationMatrix(ref config);
            if (result == NativeMethods.NTStatus.Success)
            {
                // isRGB uses the same rule as HueSaturationConfigRGB in GetDisplayColorsFeatures:
                // any CSC mode other than CUI_ESC_eCSC_Rgb_Yuv counts as RGB.
                bool isRGB = false;
                if (config.stConfigParams.eCSCMode != CUI_ESC_CSC_COLOR_FORMAT_TYPE_EN.CUI_ESC_eCSC_Rgb_Yuv)
                {
                    isRGB = true;
                }

                // The mode flag taken from the driver's reply is passed along with hue and
                // saturation, so the coefficients are computed for the mode the driver reported.
                ValidateAndCorrect(dispColorData.Hue, dispColorData.Saturation, isRGB, ref hueSatMatrix);

                // Only the coefficient array is replaced. The other fields read from the driver go
                // back unchanged in the set call.
                config.stConfigParams.flCSCCoefecients = hueSatMatrix;
                result = SetHueSaturationMatrix(ref config);
            }
            return result;
        }

        /// <summary>
        /// Brightness and contrast travel as the gamma ramp in ColorFeatures.GammaData. The ramp is
        /// converted to the driver layout and written directly, without reading the current driver
        /// ramp first.
        /// </summary>
        public override NativeMethods.NTStatus SetBrightnessContrast(DisplayColorData dispColorData)
        {
            CUI_ESC_SET_GAMMA_ARGS args = default(CUI_ESC_SET_GAMMA_ARGS);
            ConvertToDriverGamma(dispColorData.ColorFeatures.GammaData, ref args);
            return SetDriverGamma(dispColorData.DisplayID, args);
        }

        /// <summary>
        /// Always targets the YCbCr color space. bEnablePreference is 1 when YCbCr is requested and
        /// 0 otherwise, so the same call both turns the preference on and turns it off.
        /// </summary>
        public override NativeMethods.NTStatus SetYCbCr(DisplayColorData dispColorData)
        {
            CUI_ESC_GET_SET_COLORSPACE colorspace = new CUI_ESC_GET_SET_COLORSPACE();
            colorspace.ulDisplayUID = dispColorData.DisplayID;
            colorspace.eColorspace = CUI_ESC_COLORSPACE_SUPPORTED.CUI_ESC_SUPPORTS_COLORSPACE_YCbCr;
            colorspace.bEnablePreference = 0;
            if (dispColorData.YCbCrValue)
            {
                colorspace.bEnablePreference = 1;
            }
            return SetColorSpace(colorspace);
        }

        /// <summary>
        /// The result depends only on bEnablePreference after the call. Because the field is preset
        /// to 0, false is returned whenever the driver leaves it unchanged.
        /// </summary>
        public override bool GetYCbCr(int displayID)
        {
            bool ycbcr = false;
            CUI_ESC_GET_SET_COLORSPACE colorspace = new CUI_ESC_GET_SET_COLORSPACE();
            colorspace.ulDisplayUID = displayID;
            colorspace.eColorspace = CUI_ESC_COLORSPACE_SUPPORTED.CUI_ESC_SUPPORTS_COLORSPACE_YCbCr;
            colorspace.bEnablePreference = 0;
            NativeMethods.NTStatus status = GetColorSpace(displayID, ref colorspace);

            ycbcr = false;
            if (colorspace.bEnablePreference == 1)
            {
                ycbcr = true;
            }
            return ycbcr;
        }

        /// <summary>
        /// Queries the custom narrow gamut matrix. Returns true only when the call succeeds, the
        /// reply reports no wide gamut support and bIsGamutExpansionEnabled is 1; in all other
        /// cases it returns false.
        /// </summary>
        public override bool GetColorAccuracyValue(int displayID)
        {
            bool expanded = false;
            CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG getConfig = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG();

            getConfig.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            getConfig.ulDisplayID = displayID;
            getConfig.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomNarrowGamutMatrixType;

            NativeMethods.NTStatus status = GetNarrowGamutMatrix(ref getConfig);
            if ((status == NativeMethods.NTStatus.Success) && (getConfig.bIsWGFeatureSuported == 0))
            {
                bool isNarrowGamutSupported = false;
                if (getConfig.bIsNarrowGamutFeatureSuported == 1)
                {
                    isNarrowGamutSupported = true;
                }

                expanded = false;
                if (getConfig.stCustomWGParams.bIsGamutExpansionEnabled == 1)
                {
                    expanded = true;
                }
            }
            return expanded;
        }

        /// <summary>
        /// Performs a read-modify-write on the custom narrow gamut matrix. It reads the current
        /// parameters, switches the same structure to a set operation and writes it back. If the
        /// read fails, that status is returned and no write happens.
        /// </summary>
        public override NativeMethods.NTStatus SetColorAccuracyValue(DisplayColorData dispColorData)
        {
            CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG config = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG();
            config.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            config.ulDisplayID = dispColorData.DisplayID;
            config.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomNarrowGamutMatrixType;

            NativeMethods.NTStatus status = GetNarrowGamutMatrix(ref config);
            if (status == NativeMethods.NTStatus.Success)
            {
                // The operation type is switched on the same structure, so every field not changed
                // below is sent back as the driver returned it.
                config.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
                // bEnableGamutExpansion is always cleared. Only bEnable follows
                // ColorAccuracyValue: 1 for true and 0 for false.
                config.stCustomWGParams.bEnableGamutExpansion = 0;

                if (dispColorData.ColorAccuracyValue == true)
                {
                    config.stCustomWGParams.bEnable = 1;
                }
                else
                {
                    config.stCustomWGParams.bEnable = 0;
                }
                status = SetNarrowGamutMatrix(config);
            }
            return status;
        }

        #region Custom Resolution

        /// <summary>
        /// Writes each field of a standard custom mode as its own Debug-level log line, between
        /// start and end marker lines.
        /// </summary>
        private void DumpStandardMode(CUI_ESC_STANDARD_CUSTOM_MODE modeInfo)
        {
            LoggingServices.Instance.WriteLine<SystrayAppContext>("***** Start: Basic Custom Mode Info ***** ", LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("XRes                 = " + modeInfo.usXRes.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("YRes                 = " + modeInfo.usYRes.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Bpp Mask             = " + modeInfo.ucBppMask.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Refresh Rate         = " + modeInfo.ucRRValue.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Scan Type Mask       = " + modeInfo.ucScanTypeMask.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Timing Standard      = " + modeInfo.eTimingStd.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Under Scan Percent   = " + modeInfo.ucUnderScanPerct.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Interlaced           = " + modeInfo.bInterlaced.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("***** End: Basic Custom Mode Info ***** ", LogLevel.Debug, null);
        }

        /// <summary>
        /// Writes each timing field of a detailed custom mode as its own Debug-level log line, in
        /// the same marker format as DumpStandardMode.
        /// </summary>
        private void DumpDetailMode(CUI_ESC_DETAILED_CUSTOM_MODE modeInfo)
        {
            LoggingServices.Instance.WriteLine<SystrayAppContext>("***** Start: Advanced Custom Mode Info ***** ", LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usHActive            = " + modeInfo.usHActive.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usHFrontPorch        = " + modeInfo.usHFrontPorch.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usHBackPorch         = " + modeInfo.usHBackPorch.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usHSyncWidth         = " + modeInfo.usHSyncWidth.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usHScanRate          = " + modeInfo.usHScanRate.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("bHSyncPolarity       = " + modeInfo.bHSyncPolarity.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usVActive            = " + modeInfo.usVActive.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usVFrontPorch        = " + modeInfo.usVFrontPorch.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usVBackPorch         = " + modeInfo.usVBackPorch.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usVSyncWidth         = " + modeInfo.usVSyncWidth.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("usVScanRate          = " + modeInfo.usVScanRate.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("bVSyncPolarity       = " + modeInfo.bVSyncPolarity.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("ucBppMask            = " + modeInfo.ucBppMask.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("ucPolarityMask       = " + modeInfo.ucPolarityMask.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("Interlaced           = " + modeInfo.bInterlaced.ToString(), LogLevel.Debug, null);
            LoggingServices.Instance.WriteLine<SystrayAppContext>("***** End: Advanced Custom Mode Info ***** ", LogLevel.Debug, null);
        }

        /// <summary>
        /// Logs every custom mode the driver reports for the display. Entries whose type is neither
        /// standard nor detailed are skipped.
        /// </summary>
        public void DumpCustomModes(int displayID)
        {
            CUI_ESC_CUSTOM_MODE[] foundModes = new CUI_ESC_CUSTOM_MODE[10];

            // When modes are found, the query replaces the ten-element array with one sized to the
            // driver's count, and the returned count bounds the loop.
            uint numberOfCustModes = QueryCustomModesFromDriver(displayID, ref foundModes);
            for (int i = 0; i < numberOfCustModes; i++)
            {
                if (foundModes[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_STANDARD_CUSTOM_MODE modeInfo = foundModes[i].GetStandardMode();
                    DumpStandardMode(modeInfo);
                }
                else if (foundModes[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_DETAILED_CUSTOM_MODE modeInfo = foundModes[i].GetDetailedMode();
                    DumpDetailMode(modeInfo);
                }
            }
        }

        /// <summary>
        /// Fetches custom modes in two escape calls and returns the count held in the last parsed
        /// argument structure. When the second call succeeds, customModes has exactly that many
        /// entries.
        /// </summary>
        private uint QueryCustomModesFromDriver(int displayID, ref CUI_ESC_CUSTOM_MODE[] customModes)
        {

            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.Success;
            CUI_ESC_GET_CUSTOM_MODES_ARGS parm = new CUI_ESC_GET_CUSTOM_MODES_ARGS();
            parm.ulDisplayID = displayID;

            GFX_ESCAPE_HEADER ctrlEscape = GetDisplayHeader(CUI_COM_FUNCTIONS.SB_ESC_GET_CUSTOM_MODES);

            //First call driver to get number of Custom Modes and memory allocation
            ntStatus = DriverInterface<CUI_ESC_GET_CUSTOM_MODES_ARGS>.InvokeDriverEscape(ctrlEscape, ref parm, false);

            // The second call happens only if the first succeeds, reports at least one mode and
            // returns a zero driver code.
            if ((ntStatus == NativeMethods.NTStatus.Success) && (parm.ulNumberOfCustomModes > 0) && parm.eReturnValue == 0)
            {
                // The caller's array is replaced. Entries whose type is not recognised below keep
                // their default value.
                customModes = new CUI_ESC_CUSTOM_MODE[parm.ulNumberOfCustomModes];
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCustomMode. Num Custom Modes Found = " + parm.ulNumberOfCustomModes.ToString(), LogLevel.Information, null);
                UInt32 argSize = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(CUI_ESC_GET_CUSTOM_MODES_ARGS));
                UInt32 modeSize = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(CUI_ESC_CUSTOM_MODE));
                byte[] tempbuf = DriverInterface<CUI_ESC_GET_CUSTOM_MODES_ARGS>.GetByteArray(parm);
                RAWDATA priExEsc = new RAWDATA();
                // The buffer holds the argument structure followed by one fixed-size record per
                // mode. For three modes its size is argSize + 3 × modeSize, and mode k starts at
                // argSize + k × modeSize.
                priExEsc.dwSize = argSize + (modeSize * parm.ulNumberOfCustomModes);
                priExEsc.rawData = new byte[priExEsc.dwSize];
                // The marshalled arguments, including the display ID, are copied to the start of
                // the buffer so the second call receives the same request.
                Array.Copy(tempbuf, priExEsc.rawData, argSize);
                //Call driver again with the memory allocation and Args to get Custom modes.
                ntStatus = GetRawData(CUI_COM_FUNCTIONS.SB_ESC_GET_CUSTOM_MODES, ref priExEsc);
                if (ntStatus == NativeMethods.NTStatus.Success)
                {
                    // The header of the reply is parsed again, so ulNumberOfCustomModes from the
                    // second call sets both the loop bound and the return value.
                    Array.Copy(priExEsc.rawData, 0, tempbuf, 0, argSize);
                    parm = DriverInterface<CUI_ESC_GET_CUSTOM_MODES_ARGS>.GetStructure(tempbuf);
                    byte[] tempbuf1 = new byte[modeSize];
                    int srcIndex = (int)argSize;
                    //Loop through the custom modes structure
                    for (int i = 0; i < (int)parm.ulNumberOfCustomModes; i++)
                    {
                        // Each record is copied into a modeSize scratch buffer and marshalled into
                        // a structure.
                        Array.Copy(priExEsc.rawData, srcIndex, tempbuf1, 0, modeSize);
                        CUI_ESC_CUSTOM_MODE modes = DriverInterface<CUI_ESC_CUSTOM_MODE>.GetStructure(tempbuf1);
                        if (modes.eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE)
                        {
                            customModes[i] = modes;
                        }
                        else if (modes.eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE)
                        {
                            customModes[i] = modes;
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCustomMode. invalid Custom mode retreived from Driver", LogLevel.Debug, null);
                        }
                        // srcIndex advances by one record even for unrecognised types, so later
                        // records stay aligned.
                        srcIndex += (int)modeSize;
                    }
                }
            }
            else 
            {
                // Only nonzero driver codes are logged. In this path the returned count is
                // whatever the first call left in parm.
                if(parm.eReturnValue != 0)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCustomMode. Error Code = " + parm.eReturnValue.ToString(), LogLevel.Debug, null);
                }
            }
            return parm.ulNumberOfCustomModes;
        }

        /// <summary>
        /// Groups driver custom mode error codes into the client's categories. For example,
        /// UNSUPPORTED_REFRESH_RATE becomes ESC_UNSUPPORTED_TIMING. Any code not listed falls
        /// through to ESC_ERROR_UNKNOWN.
        /// </summary>
        private DispModeError GetDisplayError(CUI_ESC_CUSTOMMODE_ERRORCODES driverError)
        {
            DispModeError error = DispModeError.ESC_ERROR_UNKNOWN;

            switch (driverError)
            {
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_STANDARD_CUSTOM_MODE_EXISTS:
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_DETAILED_CUSTOM_MODE_EXISTS:
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_NON_CUSTOM_MATCHING_MODE_EXISTS:
                    error = DispModeError.ESC_RESOLUTION_EXIST;
                    break;
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_UNSUPPORTED_REFRESH_RATE:
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_UNSUPPORTED_TIMING:
                    error = DispModeError.ESC_UNSUPPORTED_TIMING;
                    break;
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_INVALID_PARAMETER:
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_INSUFFICIENT_MEMORY:
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_UNDEFINED_ERROR_CODE:
                    error = DispModeError.ESC_OPERATION_FAILED;
                    break;
                case CUI_ESC_CUSTOMMODE_ERRORCODES.CUI_ESC_CUSTOMMODE_NO_ERROR:
                    error = DispModeError.ESC_NO_ERROR;
                    break;
            }

            return error;
        }

        /// <summary>
        /// Wraps either a basic or an advanced custom mode in the add-mode argument structure, with
        /// a matching type tag, and sends it to the driver.
        /// </summary>
        public override DispModeError AddCustomResolution(EscapeCustomMode escapeCustomMode)
        {
            DispModeError clientErrorCode = DispModeError.ESC_ERROR_UNKNOWN;
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.Success;
            CUI_ESC_ADD_CUSTOM_MODE_ARGS customModeArgs = new CUI_ESC_ADD_CUSTOM_MODE_ARGS();
            customModeArgs.ulDisplayID = escapeCustomMode.displayID;

            if (escapeCustomMode.modeType == CustomModeType.Gen9_BasicCustomMode)
            {
                CUI_ESC_STANDARD_CUSTOM_MODE basicMode = default(CUI_ESC_STANDARD_CUSTOM_MODE);
                basicMode.Set(escapeCustomMode.gen9BasicMode);
                customModeArgs.stCustomMode.eCustomModeType = CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE;
                customModeArgs.stCustomMode.SetStandardMode(basicMode);

            }
            else if (escapeCustomMode.modeType == CustomModeType.Gen9_AdvanceCustomMode)
            {
                CUI_ESC_DETAILED_CUSTOM_MODE advMode = default(CUI_ESC_DETAILED_CUSTOM_MODE);
                advMode.Set(escapeCustomMode.gen9AdvancedMode);
                customModeArgs.stCustomMode.eCustomModeType = CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE;
                customModeArgs.stCustomMode.SetDetailedMode(advMode);
            }
            else
            {
                // Any other mode type returns ESC_BAD_PARAMETER before any driver call is made.
                LoggingServices.Instance.WriteLine<SystrayAppContext>("AddCustomResolution. Invalid Input", LogLevel.Debug, null);
                clientErrorCode = DispModeError.ESC_BAD_PARAMETER;
                return clientErrorCode;
            }

            GFX_ESCAPE_HEADER ctrlEscape = GetDisplayHeader(CUI_COM_FUNCTIONS.SB_ESC_ADD_CUSTOM_MODE);
            ntStatus = DriverInterface<CUI_ESC_ADD_CUSTOM_MODE_ARGS>.InvokeDriverEscape(ctrlEscape, ref customModeArgs, false);
            // The outcome is decided from eReturnValue in the reply. A nonzero code is logged and
            // mapped through GetDisplayError, and zero yields ESC_NO_ERROR.
            if (customModeArgs.eReturnValue != 0)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("AddCustomResolution. Error Code = " + customModeArgs.eReturnValue.ToString(), LogLevel.Debug, null);
                clientErrorCode = GetDisplayError(customModeArgs.eReturnValue);
            }
            else
            {
                clientErrorCode = DispModeError.ESC_NO_ERROR;
            }
            return clientErrorCode;
        }

        /// <summary>
        /// Collects the custom modes whose active size equals width by height. Standard modes are
        /// compared on usXRes and usYRes, detailed modes on usHActive and usVActive. Returns the
        /// number of matches.
        /// </summary>
        private int FindCustomResolutions(int displayID, ushort width, ushort height, ref CUI_ESC_CUSTOM_MODE[] foundModes)
        {
            int count = 0;
            // This one-element placeholder is replaced by QueryCustomModesFromDriver when the
            // driver reports modes.
            CUI_ESC_CUSTOM_MODE[] customModes = new CUI_ESC_CUSTOM_MODE[1];

            uint numberOfCustModes = QueryCustomModesFromDriver(displayID, ref customModes);
            for (int i = 0; i < numberOfCustModes; i++)
            {
                if (customModes[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_STANDARD_CUSTOM_MODE modeInfo = customModes[i].GetStandardMode();
                    if ((modeInfo.usXRes == width) && (modeInfo.usYRes == height))
                    {
                        // Array.Resize keeps earlier matches and grows the array by one. With no
                        // matches the caller's array is left untouched. Example: given standard
                        // 1920×1080, detailed 1280×720 and detailed 1920×1080 modes, a query for
                        // 1920 and 1080 returns 2, and foundModes has length 2.
                        Array.Resize<CUI_ESC_CUSTOM_MODE>(ref foundModes, count + 1);
                        foundModes[count].eCustomModeType = CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE;
                        foundModes[count].SetStandardMode(modeInfo);
                        count = count + 1;
                    }
                }
                else if (customModes[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_DETAILED_CUSTOM_MODE modeInfo = customModes[i].GetDetailedMode();
                    if ((modeInfo.usHActive == width) && (modeInfo.usVActive == height))
                    {
                        Array.Resize<CUI_ESC_CUSTOM_MODE>(ref foundModes, count + 1);
                        foundModes[count].eCustomModeType = CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE;
                        foundModes[count].SetDetailedMode(modeInfo);
                        count = count + 1;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Rewrites the first modeCount entries in place so that each detailed mode becomes a
        /// standard mode. Entries that are already standard, or of another type, are left as they
        /// are.
        /// </summary>
        void ConvertDetailModeToStandardMode(ref CUI_ESC_CUSTOM_MODE[] modeData, int modeCount)
        {
            for (int i = 0; i < modeCount; i++)
            {
                if (modeData[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_STANDARD_CUSTOM_MODE_TYPE)
                {
                    continue;
                }
                if (modeData[i].eCustomModeType == CUI_ESC_CUSTOM_MODE_TYPE.CUI_ESC_DETAILED_CUSTOM_MODE_TYPE)
                {
                    CUI_ESC_DETAILED_CUSTOM_MODE advMode = modeData[i].GetDetailedMode();
                    CUI_ESC_STANDARD_CUSTOM_MODE basicMode = new CUI_ESC_STANDARD_CUSTOM_MODE();

                    basicMode.ucBppMask = advMode.ucBppMask;
                    basicMode.usXRes = advMode.usHActive;
                    basicMode.usYRes = advMode.usVActive;
                    // The refresh value is usVScanRate divided by 100 using integer division, then
                    // cast to a byte. For example, 6000 gives 60 and 5994 gives 59.
                    basicMode.ucRRValue = (byte)(advMode.usVScanRate / 100);
                    basicMode.ucScanTypeMask = advMode.ucScanTypeMask;

                    // The entry is cleared before the standard mode is stored, so it is rebuilt
                    // from the converted values alone.
                    modeData[i].Clear();
                    modeData[i].SetStandardMode(basicMode);
                }
            }
        }
        #endregion
    }
}
