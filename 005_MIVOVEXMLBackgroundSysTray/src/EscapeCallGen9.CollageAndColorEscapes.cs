/*
 * Builds and sends display driver escapes for collage (multi-display tiling) control and for color
 * and gamma settings, and does the matrix math behind hue and saturation. Nearly every method
 * follows one pattern: fill the argument struct, build a header with GetDisplayHeader for one
 * CUI_COM_FUNCTIONS code, then call DriverInterface<T>.InvokeDriverEscape, which reads back into
 * the same struct by ref. The collage helpers chain their results: GetCUITopology produces a
 * CUI_ESC_TOPOLOGY, and ValidateAndAdviseConfig and GetRRConvert consume it. The hue and
 * saturation helpers only compute a nine-entry coefficient array and never call the driver.
 */
using System;
using System.Runtime.InteropServices;

using MIVOVEX.DataAccessLibrary;
using ML.CommonLibrary.Logging;
using MIVOVEX.ML.BackgroundSysTray.Display;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public partial class EscapeCallGen9 : EscapeCall
    {
        /// <summary>
        /// Turns collage on or off with a SET operation. Escape failure returns that status
        /// unchanged; on success, a not-supported or invalid-rotation driver error becomes
        /// InvalidParameters, and any other ulErr value still returns Success.
        /// </summary>
        unsafe public override NativeMethods.NTStatus SetCollageStatus(bool bEnable)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS pEnableOrDisable = new CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS();
            pEnableOrDisable.eOperation = CUI_ESC_ENABLE_DISABLE_COLLAGE_OP.CUI_ESC_COLLAGE_SET;
            // The driver expects a numeric flag, so true is sent as 1 and false stays 0.
            pEnableOrDisable.bCollage = 0;
            if (bEnable)
            {
                pEnableOrDisable.bCollage = 1;
            }
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_ENABLE_DISABLE_COLLAGE);
            status = DriverInterface<CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS>.InvokeDriverEscape(objEscHeader, ref pEnableOrDisable);
            if (status != NativeMethods.NTStatus.Success)
                return status;
            // ulErr is read only after a successful escape, since the driver fills it only when
            // the call went through.
            if (pEnableOrDisable.ulErr == EscapeError.ERROR_COLLAGE_NOT_SUPPPORTED || pEnableOrDisable.ulErr == EscapeError.ERROR_INVALID_ROTATION_ANGLE)
                status = NativeMethods.NTStatus.InvalidParameters;

            return status;
        }

        /// <summary>
        /// Asks for support with a GET operation, whose bCollage input is left at 0. Escape failure
        /// reports false.
        /// </summary>
        unsafe public override bool IsCollageSupported()
        {
            bool bIsSupported = false;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS isEnableOrDisable = new CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS();
            isEnableOrDisable.eOperation = CUI_ESC_ENABLE_DISABLE_COLLAGE_OP.CUI_ESC_COLLAGE_GET;
            isEnableOrDisable.bCollage = 0;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_ENABLE_DISABLE_COLLAGE);
            status = DriverInterface<CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS>.InvokeDriverEscape(objEscHeader, ref isEnableOrDisable);
            if (status != NativeMethods.NTStatus.Success)
                return false;

            // Only the not-supported error means false, so any other ulErr value, including other
            // error codes, counts as supported.
            if (isEnableOrDisable.ulErr == EscapeError.ERROR_COLLAGE_NOT_SUPPPORTED)
                bIsSupported = false;
            else
                bIsSupported = true;
            return bIsSupported;
        }

        /// <summary>
        /// Converts a CollageTopology into the driver topology layout. The current configuration is
        /// queried first, only to copy each target's mode info. If that query fails, the result
        /// holds just the empty three-entry path array with a default collage type and zero paths.
        /// Zero horizontal tiles selects vertical collage; otherwise zero vertical tiles selects
        /// horizontal. If both counts are nonzero, neither branch runs. If both are zero, the
        /// vertical branch runs with zero paths.
        /// </summary>
        CUI_ESC_TOPOLOGY GetCUITopology(CollageTopology topology)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_TOPOLOGY cuiTopology = new CUI_ESC_TOPOLOGY();
            CUI_ESC_QUERY_CURRENT_CONFIG_ARGS isCurrentConfig = new CUI_ESC_QUERY_CURRENT_CONFIG_ARGS();
            // This query supplies the mode info that the loops below copy onto each path, matched
            // by target ID.
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_QUERY_CURRENT_CONFIG);
            status = DriverInterface<CUI_ESC_QUERY_CURRENT_CONFIG_ARGS>.InvokeDriverEscape(objEscHeader, ref isCurrentConfig);

            // Convert the  Collage topology information to CUI topology
            cuiTopology.stPathInfo = new CUI_ESC_PATH_INFO[3];
            // The path array has three slots, so the tile count must be at most three. Each tile
            // location must also be a valid index into CollageChildInfo.
            if (status == NativeMethods.NTStatus.Success)
            {
                // Vertical alignment
                if (topology.TotalNumberOfHTiles == 0)
                {
                    // Path index is the tile order, and the target comes from the child found at
                    // that tile's location. Example: if child 0 has VTileLocation 1 and child 1
                    // has VTileLocation 0, path 0 gets child 1's TargetID and source ID 1.
                    cuiTopology.eCollageConfig = CUI_ESC_COLLAGE_TYPE.VERTICAL_COLLAGE;
                    cuiTopology.ulNumOfPaths = (uint)topology.TotalNumberOfVTiles;
                    for (int index = 0; index < topology.TotalNumberOfVTiles; index++)
                    {
                        // Set the source ID as location of the tile in the composite, so that we can fetch this id for validate or advise
                        // and apply config calls
                        int vouterlocation = topology.CollageChildInfo[index].VTileLocation;

                        // Since source ID is the location of the tile, this is declared as location 
                        cuiTopology.stPathInfo[index].ulTargetId = (uint)(topology.CollageChildInfo[vouterlocation].TargetID);

                        // The source ID carries the tile location and not a real source, and the
                        // pinned mode type asks the driver to keep the copied mode.
                        cuiTopology.stPathInfo[index].ulSourceId = (uint)(vouterlocation);
                        cuiTopology.stPathInfo[index].eModeInfoType = CUI_ESC_MODE_INFO_TYPE.MODE_PINNED;

                        // Copy the mode info 
                        foreach (CUI_ESC_PATH_INFO tempPathInfo in isCurrentConfig.stTopology.stPathInfo)
                        {
                            // If the current config holds the same target more than once, the last
                            // match wins. If the target has no match, the mode info keeps its
                            // default value.
                            if (cuiTopology.stPathInfo[index].ulTargetId == tempPathInfo.ulTargetId)
                            {
                                cuiTopology.stPathInfo[index].stModeInfo = tempPathInfo.stModeInfo;
                            }
                        }
                    }
                }
                // Horizontal Alignment
                else if (topology.TotalNumberOfVTiles == 0)
                {
                    // This branch mirrors the vertical one, using HTileLocation and horizontal
                    // collage type instead.
                    cuiTopology.eCollageConfig = CUI_ESC_COLLAGE_TYPE.HORIZONTAL_COLLAGE;
                    cuiTopology.ulNumOfPaths = (uint)topology.TotalNumberOfHTiles;
                    for (int index = 0; index < topology.TotalNumberOfHTiles; index++)
                    {
                        // Set the source ID as location of the tile in the composite, so that we can fetch this id for validate or advise
                        // and apply config calls
                        int vouterlocation = topology.CollageChildInfo[index].HTileLocation;

                        // Since source ID is the location of the tile, this is declared as location 
                        cuiTopology.stPathInfo[index].ulTargetId = (uint)(topology.CollageChildInfo[vouterlocation].TargetID);

                        cuiTopology.stPathInfo[index].ulSourceId = (uint)(vouterlocation);

                        cuiTopology.stPathInfo[index].eModeInfoType = CUI_ESC_MODE_INFO_TYPE.MODE_PINNED;

                        // Copy the mode info 
                        foreach (CUI_ESC_PATH_INFO tempPathInfo in isCurrentConfig.stTopology.stPathInfo)
                        {
                            if (cuiTopology.stPathInfo[index].ulTargetId == tempPathInfo.ulTargetId)
                            {
                                cuiTopology.stPathInfo[index].stModeInfo = tempPathInfo.stModeInfo;
                            }
                        }
                    }
                }
            }
            return cuiTopology;
        }

        /// <summary>
        /// Sends the topology to the driver for rational refresh-rate conversion, then rebuilds
        /// targetModeTimings sized to the path count the driver returns. Only entries with nonzero
        /// vertical sync numerator and denominator are used, and each is counted by index. So the
        /// nth usable entry pairs with path n: if entry 0 is zero and entry 1 is valid, entry 1
        /// fills slot 0.
        /// </summary>
        unsafe NativeMethods.NTStatus GetRRConvert(CUI_ESC_TOPOLOGY cuiTopology, ref CollageModeTimingInfo[] targetModeTimings)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_CONVERT_RR_RATIONAL_ARGS pRationalArgs = new CUI_ESC_CONVERT_RR_RATIONAL_ARGS();
            pRationalArgs.stTopology = cuiTopology;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_CONVERT_RR_RATIONAL);
            status = DriverInterface<CUI_ESC_CONVERT_RR_RATIONAL_ARGS>.InvokeDriverEscape(objEscHeader, ref pRationalArgs);
            if (status != NativeMethods.NTStatus.Success)
                return status;
            // Copy information only if the number of paths match
            targetModeTimings = new CollageModeTimingInfo[pRationalArgs.stTopology.ulNumOfPaths];
            // index counts only the usable rate entries, not every entry in stRR_RationalInfo.
            int index = 0;
            foreach (CUI_ESC_RR_RATIONAL_INFO tempInfo in pRationalArgs.stRR_RationalInfo)
            {
                // A zero numerator or denominator would give an undefined rate, so such entries
                // are skipped and do not advance index.
                if ((tempInfo.ulVSyncNumerator != 0) && (tempInfo.ulVSyncDenominator != 0))
                {
                    DCVideoSignalInfo signalInfo = new DCVideoSignalInfo();
                    signalInfo.vSyncFreq.numerator = (uint)tempInfo.ulVSyncNumerator;
                    signalInfo.vSyncFreq.denominator = (uint)tempInfo.ulVSyncDenominator;
                    signalInfo.hSyncFreq.numerator = (uint)tempInfo.ulHSyncNumerator;
                    signalInfo.hSyncFreq.denominator = (uint)tempInfo.ulHSyncDenominator;
                    signalInfo.pixelRate = (uint)tempInfo.ulPixelRate;
                    signalInfo.activeSize.cx = (uint)tempInfo.ulHActive;
                    signalInfo.activeSize.cy = (uint)tempInfo.ulVActive;
                    signalInfo.totalSize.cx = (uint)tempInfo.ulHTotal;
                    signalInfo.totalSize.cy = (uint)tempInfo.ulVTotal;

                    signalInfo.ScanLineOrdering = DCScanLineOrdering.Progressive;
                    signalInfo.videoStandard = D3DmdtVideoSignalStandard.Other;

                    // Usable entries beyond the returned path count have no slot, so they are
                    // logged and dropped instead of written.
                    if (index < pRationalArgs.stTopology.ulNumOfPaths)
                    {
                        targetModeTimings[index].SourceID = pRationalArgs.stTopology.stPathInfo[index].ulSourceId;
                        targetModeTimings[index].TargetID = pRationalArgs.stTopology.stPathInfo[index].ulTargetId;
                        targetModeTimings[index].TargetTimingInfo = signalInfo;
                        targetModeTimings[index].SourceModeInfo.Width = pRationalArgs.stTopology.stPathInfo[index].stModeInfo.usSourceX;
                        targetModeTimings[index].SourceModeInfo.Height = pRationalArgs.stTopology.stPathInfo[index].stModeInfo.usSourceY;
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetCollageTiming. Number of Paths are invalid.", global::ML.CommonLibrary.Logging.LogLevel.Error);
                    }
                    index++;
                }
            }
            return status;
        }

        /// <summary>
        /// Fetches the valid display configs for horizontal dual-view collage in two escapes. The
        /// first escape returns only the count of valid configs. That count sizes a buffer made of
        /// the args header followed by one CUI_ESC_DISP_CFG per config. GetRawData then fills the
        /// buffer, and the header is parsed back before the entries are walked.
        /// </summary>
        unsafe NativeMethods.NTStatus GetValidConfig(CUI_ESC_TOPOLOGY cuiTopology, ref CollageModeTimingInfo[] targetModeTimings)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_GET_VALID_CONFIGS_ARGS validConfigsFwd = new CUI_ESC_GET_VALID_CONFIGS_ARGS();
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_VALID_CONFIGS);
            // The specific config is set before the first call, so the driver counts configs for
            // this mode only.
            validConfigsFwd.ulSpecificConfig = COM_DEVICE_MODE.COM_DDMODE_DUALVIEW_HOR_COLLAGE;
            status = DriverInterface<CUI_ESC_GET_VALID_CONFIGS_ARGS>.InvokeDriverEscape(objEscHeader, ref validConfigsFwd);
            if (status == NativeMethods.NTStatus.Success)
            {
                uint CUI_ESC_GET_VALID_CONFIGS_ARGS_SIZE = (uint)Marshal.SizeOf(typeof(CUI_ESC_GET_VALID_CONFIGS_ARGS));
                uint CUI_ESC_DISP_CFG_SIZE = (uint)Marshal.SizeOf(typeof(CUI_ESC_DISP_CFG));
                // Example: with a 100-byte header, 40-byte entries and 3 configs, the buffer is
                // 100 + 40 × 3 = 220 bytes.
                uint TotalSize = CUI_ESC_GET_VALID_CONFIGS_ARGS_SIZE + CUI_ESC_DISP_CFG_SIZE * validConfigsFwd.ulNumOfValidConfigs;

                RAWDATA pRawData = new RAWDATA();
                pRawData.dwSize = TotalSize;
                pRawData.rawData = new byte[pRawData.dwSize];

                byte[] validConfigByteArray = DriverInterface<CUI_ESC_GET_VALID_CONFIGS_ARGS>.GetByteArray(validConfigsFwd);
                // The request header must be at the start of the raw buffer so the driver sees the
                // same config request in the second call.
                Array.Copy(validConfigByteArray, 0, pRawData.rawData, 0, CUI_ESC_GET_VALID_CONFIGS_ARGS_SIZE);

                // Fetch Validconfigs
                status = GetRawData(CUI_COM_FUNCTIONS.COM_ESC_GET_VALID_CONFIGS, ref pRawData);
                // The header is reparsed from the returned bytes because the driver may update it,
                // including the config count used by the loop.
                if (status == NativeMethods.NTStatus.Success)
                {
                    // Copy back the data
                    Array.Copy(pRawData.rawData, 0, validConfigByteArray, 0, CUI_ESC_GET_VALID_CONFIGS_ARGS_SIZE);
                    // Get the Structure
                    validConfigsFwd = DriverInterface<CUI_ESC_GET_VALID_CONFIGS_ARGS>.GetStructure(validConfigByteArray);

                    // One reused scratch buffer of exactly one entry's size is overwritten for
                    // each config.
                    byte[] byteArrayExtConfigList = new byte[CUI_ESC_DISP_CFG_SIZE];
                    // Entry n begins right after the header at header size + n × entry size. In
                    // the example above, entry 2 is at 100 + 2 × 40 = 180.
                    for (uint index = 0; index < validConfigsFwd.ulNumOfValidConfigs; index++)
                    {
                        // This offset points to the current config entry.
                        uint offset = CUI_ESC_GET_VALID_CONFIGS_ARGS_SIZE + index * CUI_ESC_DISP_CFG_SIZE;

                        // Copy only the CUI_ESC_DISP_CFG_SIZE bytes of this entry
                        Array.Copy(pRawData.rawData, offset, byteArrayExtConfigList, 0, CUI_ESC_DISP_CFG_SIZE);

                        // Form the structure
                        CUI_ESC_DISP_CFG configInfo = DriverInterface<CUI_ESC_DISP_CFG>.GetStructure(byteArrayExtConfigList);
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Runs validation in two stages, config then mode. When a validate call fails or reports
        /// an error, the matching advise call is tried. The config stage's status is overwritten by
        /// the mode stage, so only the mode result is returned. The caller's topology is replaced
        /// only when that final call succeeds with no error.
        /// </summary>
        unsafe NativeMethods.NTStatus ValidateAndAdviseConfig(ref CUI_ESC_TOPOLOGY cuiTopology)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_VAL_ADV_CFG_MODE_ARGS configAdvIn = new CUI_ESC_VAL_ADV_CFG_MODE_ARGS();
            // Three error slots match the three-entry path array.
            configAdvIn.ulValidatePathError = new uint[3];
            configAdvIn.stTopology = cuiTopology;
            configAdvIn.stTopology.eCollageConfig = cuiTopology.eCollageConfig;
            GFX_ESCAPE_HEADER objEscHeader;
            // Source IDs hold tile locations from GetCUITopology, so they are zeroed before the
            // driver sees the paths.
            for (int index = 0; index < cuiTopology.ulNumOfPaths; index++)
            {
                configAdvIn.stTopology.stPathInfo[index].ulSourceId = 0;
            }

            objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_VALIDATE_OR_ADVISE_CONFIG_OR_MODE);
            configAdvIn.Operation = CUI_ESC_VAL_ADV_CFG_MODE_OPERATION.CUI_ESC_VALIDATE_CFG;
            status = DriverInterface<CUI_ESC_VAL_ADV_CFG_MODE_ARGS>.InvokeDriverEscape(objEscHeader, ref configAdvIn);
            // Advice runs on the topology as the validate call left it in configAdvIn.
            if ((status != NativeMethods.NTStatus.Success) || (configAdvIn.ulError != COM_NO_ERROR))
            {
                configAdvIn.Operation = CUI_ESC_VAL_ADV_CFG_MODE_OPERATION.CUI_ESC_ADVISE_CFG;
                status = DriverInterface<CUI_ESC_VAL_ADV_CFG_MODE_ARGS>.InvokeDriverEscape(objEscHeader, ref configAdvIn);
            }
            // Mode validation always runs next, on whatever topology the config stage produced.
            configAdvIn.Operation = CUI_ESC_VAL_ADV_CFG_MODE_OPERATION.CUI_ESC_VALIDATE_MODE;
            status = DriverInterface<CUI_ESC_VAL_ADV_CFG_MODE_ARGS>.InvokeDriverEscape(objEscHeader, ref configAdvIn);
            if ((status != NativeMethods.NTStatus.Success) || (configAdvIn.ulError != COM_NO_ERROR))
            {
                configAdvIn.Operation = CUI_ESC_VAL_ADV_CFG_MODE_OPERATION.CUI_ESC_ADVISE_MODE;
                status = DriverInterface<CUI_ESC_VAL_ADV_CFG_MODE_ARGS>.InvokeDriverEscape(objEscHeader, ref configAdvIn);
            }
            // Hand back the validated or advised topology
            if (status == NativeMethods.NTStatus.Success && configAdvIn.ulError == COM_NO_ERROR)
            {
                // Both success and COM_NO_ERROR are required, so a driver-level error leaves the
                // caller's topology as it was.
                cuiTopology = configAdvIn.stTopology;
            }
            return status;
        }

        /// <summary>
        /// Multiplies two 3×3 matrices into result, which must already be 3×3. result must not be
        /// either input, because earlier entries would be overwritten while still being read.
        /// </summary>
        private void matrixmult_3x3(float[,] matrix1, float[,] matrix2, ref float[,] result)
        {
            for (int i = 0; i < 3; ++i)
                for (int j = 0; j < 3; ++j)
                {
                    // Each entry is row i of matrix1 dotted with column j of matrix2.
                    result[i, j] = matrix1[i, 0] * matrix2[0, j] +
                    matrix1[i, 1] * matrix2[1, j] +
                    matrix1[i, 2] * matrix2[2, j];
                }
        }

        /// <summary>
        /// Computes the 3×3 determinant by cofactor expansion along the first column.
        /// </summary>
        private float mat_Determinant(float[,] s)
        {
            return s[0, 0] * (s[1, 1] * s[2, 2] - s[2, 1] * s[1, 2])
            - s[1, 0] * (s[0, 1] * s[2, 2] - s[2, 1] * s[0, 2])
            + s[2, 0] * (s[0, 1] * s[1, 2] - s[1, 1] * s[0, 2]);
        }

        /// <summary>
        /// Builds a 3×3 color matrix that rotates the two chroma axes by fHue degrees and scales
        /// them by 1 + fSaturation/100, then writes it row by row into CoEff, which needs at least
        /// nine entries. The first row and column stay identity, so luma is not changed in YUV
        /// mode.
        /// </summary>
        void ApplyHueSaturationCorrection(float fHue, float fSaturation, bool bRGB, ref float[] CoEff)
        {
            int i, j;
            float degree = fHue;
            float s = fSaturation;
            // Degrees are converted to radians for Math.Cos and Math.Sin. Example: 90 degrees
            // gives cos 0 and sin 1, so the hue matrix rows become (1,0,0), (0,0,-1), (0,1,0).
            float radaian = degree * (float)(Math.PI / 180);

            float cosofd = (float)Math.Cos(radaian);
            float sinofd = (float)Math.Sin(radaian);

            float[,] matrix1 = new float[3, 3];
            float[,] matrix2 = new float[3, 3];
            float[,] matrixforHue = new float[3, 3]
            {
                {1.0f, 0.0f, 0.0f},
                {0.0f, cosofd, -1 * sinofd},
                {0.0f, sinofd, cosofd},
            };

            // Example: saturation 50 gives a scale of 1.5, saturation -100 gives 0, which removes
            // chroma, and 0 gives 1, which leaves it unchanged.
            float fTemp = 1 + (s / 100.0f);
            float[,] matrixforSat = new float[3, 3]
            {
                {1.0f, 0.0f, 0.0f},
                {0.0f, fTemp, 0.0f},
                {0.0f, 0.0f, fTemp},
            };

            // For RGB output, the product is YUV_To_RGB × Sat × Hue × RGB_To_YUV. Applied to an
            // RGB vector, this converts to YUV, rotates hue, scales saturation and converts back
            // to RGB.
            if (bRGB)
            {
                matrixmult_3x3(YUV_To_RGB_709, matrixforSat, ref matrix1);
                matrixmult_3x3(matrix1, matrixforHue, ref matrix2);
                matrixmult_3x3(matrix2, RGB_To_YUV_709, ref matrix1);
            }
            else
            {
                // In YUV mode the combined matrix is saturation times hue, with no color-space
                // conversion.
                matrixmult_3x3(matrixforSat, matrixforHue, ref matrix1);
            }
            // Row-major order puts matrix1[i, j] at CoEff[3i + j], so the diagonal lands at 0, 4
            // and 8.
            int index = 0;
            for (i = 0; i < 3; i++)
            {
                for (j = 0; j < 3; j++)
                {
                    CoEff[index++] = matrix1[i, j];
                }
            }
        }

        /// <summary>
        /// Skips the trigonometry for the neutral setting, where hue is exactly 0 or 360 and
        /// saturation is exactly 0. In all other cases it builds the full matrix.
        /// </summary>
        private void ValidateAndCorrect(float fHue, float fSaturation, bool bRGB, ref float[] CoEff)
        {
            {
                // The check uses exact float equality, so a hue such as 359.999 still takes the
                // full path.
                if (fHue.Equals(0.0f) || fHue.Equals(360.0f))
                    if (fSaturation.Equals(0.0f))
                    {
                        // Only the diagonal is written here, so the other six entries must already
                        // be zero for CoEff to be identity.
                        CoEff[0] = CoEff[4] = CoEff[8] = 1.0f;
                        return;
                    }

            }
            ApplyHueSaturationCorrection(fHue, fSaturation, bRGB, ref CoEff);
        }

        /// <summary>
        /// Fills the caller's struct with the driver's default gamma data and returns the escape
        /// status unchanged.
        /// </summary>
        unsafe NativeMethods.NTStatus GetDefaultColor(ref CUI_ESC_GET_DEFAULT_GAMMA_ARGS colorDefault)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_DEFAULT_GAMMA);
            status = DriverInterface<CUI_ESC_GET_DEFAULT_GAMMA_ARGS>.InvokeDriverEscape(objEscHeader, ref colorDefault);
            return status;
        }

        /// <summary>
        /// This overload takes the wide gamut args type but requests the custom wide gamut matrix,
        /// not the hue and saturation type. It sets the matrix type and GET operation on the
        /// caller's struct, which the escape then fills.
        /// </summary>
        unsafe NativeMethods.NTStatus GetHueSaturationMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// Same as the getter above, but with the SET operation, so the caller must have filled the
        /// coefficients before calling.
        /// </summary>
        unsafe NativeMethods.NTStatus SetHueSaturationMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// This overload uses the plain args type, which carries the hue and saturation matrix
        /// type, and reads it with a GET escape.
        /// </summary>
        unsafe NativeMethods.NTStatus GetHueSaturationMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eHueAndSaturationMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        unsafe NativeMethods.NTStatus SetHueSaturationMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eHueAndSaturationMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// Reads the custom wide gamut matrix, and sends the same request as the wide gamut
        /// overload of GetHueSaturationMatrix.
        /// </summary>
        unsafe NativeMethods.NTStatus GetWideGamutMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        unsafe NativeMethods.NTStatus SetWideGamutMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// Reads the custom narrow gamut matrix into the caller's struct.
        /// </summary>
        unsafe NativeMethods.NTStatus GetNarrowGamutMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomNarrowGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// CSCArgs is passed by value, so the type and operation set here and anything the driver
        /// writes back stay in this method's copy.
        /// </summary>
        unsafe NativeMethods.NTStatus SetNarrowGamutMatrix(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomNarrowGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// Reads the custom gamut LUT matrix into the caller's struct through a GET escape.
        /// </summary>
        unsafe NativeMethods.NTStatus GetCustomGamutLUTMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomGamutLUTMatrix;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// Sends the same narrow gamut GET request as GetNarrowGamutMatrix.
        /// </summary>
        unsafe NativeMethods.NTStatus GetCustomNGMatrix(ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomNarrowGamutMatrixType;
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_GET_CSC_PARAMETERS;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_CSC_COEFFICIENTS);
            status = DriverInterface<CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG>.InvokeDriverEscape(objEscHeader, ref CSCArgs);
            return status;
        }

        /// <summary>
        /// Reads the color space of one display. It sets the display ID, the GET operation and a
        /// zero preference flag, then logs escape failure before returning the status.
        /// </summary>
        unsafe NativeMethods.NTStatus GetColorSpace(int displayID, ref CUI_ESC_GET_SET_COLORSPACE colorSpace)
        {
            colorSpace.ulDisplayUID = displayID;
            colorSpace.OpType = CUI_ESC_OPERATION_TYPE.CUI_ESC_COLORSPACE_OPTYPE_GET;
            colorSpace.bEnablePreference = 0;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_COLORSPACE);
            NativeMethods.NTStatus status = DriverInterface<CUI_ESC_GET_SET_COLORSPACE>.InvokeDriverEscape(objEscHeader, ref colorSpace);
            if (status != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetColorSpace. Driver Escape Failed.", global::ML.CommonLibrary.Logging.LogLevel.Error);
            }
            return status;
        }

        /// <summary>
        /// Applies a color space with the SET operation. The caller must fill the display ID and
        /// the other fields, and the struct is passed by value, so driver output is not returned.
        /// </summary>
        unsafe NativeMethods.NTStatus SetColorSpace(CUI_ESC_GET_SET_COLORSPACE colorSpace)
        {

            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SET_COLORSPACE);
            colorSpace.OpType = CUI_ESC_OPERATION_TYPE.CUI_ESC_COLORSPACE_OPTYPE_SET;
            NativeMethods.NTStatus status = DriverInterface<CUI_ESC_GET_SET_COLORSPACE>.InvokeDriverEscape(objEscHeader, ref colorSpace);
            if (status != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"SetColorSpace. Driver Escape Failed.", global::ML.CommonLibrary.Logging.LogLevel.Error);
            }
            return status;
        }

        /// <summary>
        /// Reads the last applied gamma for one device as a relative LUT into the caller's struct,
        /// and logs escape failure.
        /// </summary>
        unsafe public NativeMethods.NTStatus GetDriverGamma(int deviceID, ref CUI_ESC_SET_GAMMA_ARGS dispGamma)
        {
            dispGamma.ulDeviceUID = deviceID;
            dispGamma.eLUTType = CUI_ESC_GAMMA_LUT_TYPE.CUI_ESC_LUT_TYPE_RELATIVE;
            GFX_ESCAPE_HEADER objEscHeader = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_LAST_APPLIED_GAMMA);
            NativeMethods.NTStatus status = DriverInterface<CUI_ESC_SET_GAMMA_ARGS>.InvokeDriverEscape(objEscHeader, ref dispGamma);
            if (status != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetDriverGamma. Driver Escape Failed.", global::ML.CommonLibrary.Logging.LogLevel.Error);
            }
            return status;
        }
    }
}
