/*
 * Color routines of EscapeCallGen9 exchange gamma ramps and color-space-conversion (CSC) matrices
 * with the driver through escape requests, and compute the matrices that are sent. Most flows
 * follow one pattern: a Get call fills an argument record from the driver, helpers write its
 * coefficient table and gamut-expansion LUT weights, and a SetWideGamutMatrix or
 * SetHueSaturationMatrix call sends it back. Wide-gamut coefficients come from the panel's red,
 * green, blue and white chromaticity. These are turned into an RGB-to-XYZ matrix, inverted, and
 * combined with XYZ_709SOURCEGAMUT, the YUV matrices and, in one path, the hue/saturation matrix
 * held in _HueSaturationCSC. Gamma ramps are converted between the MIVOVEX_Gamma model and the
 * driver record, and LACE support is looked up only for two embedded display types.
 */
using System;
using System.Linq;
using MIVOVEX.ML.BackgroundSysTray;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public partial class EscapeCallGen9 : EscapeCall
    {
        /// <summary>
        /// Sends a gamma ramp to the driver with the COM_ESC_SET_GAMMA escape and returns the
        /// driver's status unchanged; a failure is also logged. The ramp itself must already be in
        /// dispGamma, for example as built by ConvertToDriverGamma.
        /// </summary>
        public NativeMethods.NTStatus SetDriverGamma(int deviceID, CUI_ESC_SET_GAMMA_ARGS dispGamma)
        {
            dispGamma.ulDeviceUID = deviceID;
            // Any LUT type the caller put in the record is overwritten here, so every ramp sent
            // through this method is marked relative.
            dispGamma.eLUTType = CUI_ESC_GAMMA_LUT_TYPE.CUI_ESC_LUT_TYPE_RELATIVE;
            GFX_ESCAPE_HEADER hdr = GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_SET_GAMMA);
            // The record is passed by ref so the escape can write back into it. The status
            // returned here is exactly what the method returns.
            NativeMethods.NTStatus ntStatus = DriverInterface<CUI_ESC_SET_GAMMA_ARGS>.InvokeDriverEscape(hdr, ref dispGamma, false);
            if (ntStatus != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDriverGamma. Driver Escape Failed."
                                                                       , LogLevel.Error);
            }
            return ntStatus;
        }
        /// <summary>
        /// Reads the current wide-gamut CSC record for one display through GetWideGamutMatrix. Only
        /// the display ID and the support flag are set beforehand. A failure is logged and passed
        /// back as the status, leaving the record's contents to whatever the read produced.
        /// </summary>
        private NativeMethods.NTStatus GetWideGamut(int displayID, ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG WideGamutCSC)
        {
            WideGamutCSC.ulDisplayID = displayID;
            WideGamutCSC.bIsWGFeatureSuported = 0;
            NativeMethods.NTStatus ntStatus = GetWideGamutMatrix(ref WideGamutCSC);
            if (ntStatus != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetWideGamut. Driver Escape Failed."
                                                                       , LogLevel.Error);
            }
            return ntStatus;
        }
        /// <summary>
        /// Same sequence as GetWideGamut, but the read goes through GetNarrowGamutMatrix into the
        /// same wide-gamut record type.
        /// </summary>
        private NativeMethods.NTStatus GetNarrowGamut(int displayID, ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG NarrowGamutCSC)
        {
            NarrowGamutCSC.ulDisplayID = displayID;
            NarrowGamutCSC.bIsWGFeatureSuported = 0;
            NativeMethods.NTStatus ntStatus = GetNarrowGamutMatrix(ref NarrowGamutCSC);
            if (ntStatus != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetNarrowGamut. Driver Escape Failed."
                                                                       , LogLevel.Error);
            }
            return ntStatus;
        }
        /// <summary>
        /// Same sequence for the plain hue/saturation CSC record, whose support flag is
        /// bCSCFeatureSupport instead of bIsWGFeatureSuported.
        /// </summary>
        private NativeMethods.NTStatus GetHueSaturation(int displayID, ref CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS HueSaturationCSC)
        {
            HueSaturationCSC.ulDisplayID = displayID;
            HueSaturationCSC.bCSCFeatureSupport = 0;
            NativeMethods.NTStatus ntStatus = GetHueSaturationMatrix(ref HueSaturationCSC);
            if (ntStatus != NativeMethods.NTStatus.Success)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetHueSaturation. Driver Escape Failed."
                                                                       , LogLevel.Error);
            }
            return ntStatus;
        }
        /// <summary>
        /// Marks the record as a custom wide-gamut matrix for the desktop with the block enabled,
        /// then sends it at once. The returned status is discarded, so a failed escape here does
        /// not stop a caller such as SetHueSaturationWG.
        /// </summary>
        private void EnableCSCBlocks(int displayID, CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType;
            CSCArgs.stCustomWGParams.eFlag = CUI_ESC_CSC_CUSTOM_FLAG_EN.CUI_ESC_eEnCustomCSCForDesktop;
            CSCArgs.ulDisplayID = displayID;
            CSCArgs.stCustomWGParams.bEnable = 1;
            _ = SetWideGamutMatrix(ref CSCArgs);
        }
        /// <summary>
        /// Prepares the record as a gamut LUT request with gamut expansion off but the custom block
        /// on. Unlike EnableCSCBlocks it sends nothing; in SetHueSaturationWG the
        /// SetWideGamutMatrix that follows carries these fields to the driver.
        /// </summary>
        private void DisableGEunit(int displayID, CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomGamutLUTMatrix;
            CSCArgs.stCustomWGParams.eFlag = CUI_ESC_CSC_CUSTOM_FLAG_EN.CUI_ESC_eEnCustomCSCForDesktop;
            CSCArgs.ulDisplayID = displayID;
            CSCArgs.stCustomWGParams.bEnableGamutExpansion = 0;
            CSCArgs.stCustomWGParams.bEnable = 1;
        }

        /// <summary>
        /// Prepares an RGB-to-RGB hue/saturation CSC request with the given coefficients; nothing
        /// is sent here.
        /// </summary>
        private void EnableHueSatCSC(int displayID, CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS CSCArgs, float[] CoEff)
        {
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eHueAndSaturationMatrixType;
            CSCArgs.ulDisplayID = displayID;
            CSCArgs.stConfigParams.eCSCMode = CUI_ESC_CSC_COLOR_FORMAT_TYPE_EN.CUI_ESC_eCSC_Rgb_Rgb;
            CSCArgs.bCSCFeatureSupport = 1;
            // Copies exactly nine floats, so CoEff and flCSCCoefecients must each hold at least
            // nine entries or Array.Copy throws.
            Array.Copy(CoEff, CSCArgs.stConfigParams.flCSCCoefecients, 9);
        }
        /// <summary>
        /// Sends the wide-gamut coefficients only when the record read from the driver reports the
        /// block disabled (bEnable == 0); otherwise nothing is sent. bEnable is left as read, and
        /// the escape status is discarded.
        /// </summary>
        private void EnableWGCSCBlocks(int displayID, CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            if (CSCArgs.stCustomWGParams.bEnable == 0)
            {
                CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;
                CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType;
                CSCArgs.ulDisplayID = displayID;
                _ = SetWideGamutMatrix(ref CSCArgs);
            }
        }

        /// <summary>
        /// Stores a chromaticity point with z = 1 − x − y, so the three components sum to 1. For
        /// example, x = 0.64 and y = 0.33 give z = 0.03.
        /// </summary>
        private void Fill_coordinate(COORDINATE r, float xx, float yy)
        {
            r.x = xx;
            r.y = yy;
            r.z = 1.0f - xx - yy;
        }

        /// <summary>
        /// Inverts a 3x3 matrix into d as the transposed cofactor matrix times 1/determinant. For
        /// example, diagonal (2, 4, 5) has determinant 40, giving d[0,0] = 20/40 = 0.5, d[1,1] =
        /// 10/40 = 0.25 and d[2,2] = 8/40 = 0.2. The input a is only read.
        /// </summary>
        private void Mat_Invert3x3(float[,] a, float[,] d)
        {
            float det = mat_Determinant(a);
            // A singular matrix does not throw. Its determinant becomes 1e-9, so the cofactors are
            // scaled by 1e9. Only an exact zero is caught; a tiny nonzero determinant is used as
            // is.
            if (det.Equals(0.0f))
            {
                det = 1.0E-09f;
            }
            det = 1.0f / det;
            // Each d[i,j] is the cofactor of a[j,i], the 2x2 minor left after removing row j and
            // column i, with the sign alternating by position.
            d[0, 0] = det * (a[2, 2] * a[1, 1] - a[2, 1] * a[1, 2]);
            d[0, 1] = det * (-(a[2, 2] * a[0, 1] - a[2, 1] * a[0, 2]));
            d[0, 2] = det * (a[1, 2] * a[0, 1] - a[1, 1] * a[0, 2]);
            d[1, 0] = det * (-(a[2, 2] * a[1, 0] - a[2, 0] * a[1, 2]));
            d[1, 1] = det * (a[2, 2] * a[0, 0] - a[2, 0] * a[0, 2]);
            d[1, 2] = det * (-(a[1, 2] * a[0, 0] - a[1, 0] * a[0, 2]));
            d[2, 0] = det * (a[2, 1] * a[1, 0] - a[2, 0] * a[1, 1]);
            d[2, 1] = det * (-(a[2, 1] * a[0, 0] - a[2, 0] * a[0, 1]));
            d[2, 2] = det * (a[1, 1] * a[0, 0] - a[1, 0] * a[0, 1]);
        }

        /// <summary>
        /// Builds the matrix that maps linear RGB of the given primaries to XYZ, scaled so that RGB
        /// (1,1,1) gives the white point with Y = 1, and optionally its inverse. The caller
        /// supplies both 3x3 output arrays.
        /// </summary>
        private void ComputeRGB_XYZTransformation(COORDINATE red, COORDINATE green, COORDINATE blue, COORDINATE white, float[,] RGB_To_XYZ, float[,] XYZ_To_RGB)
        {
            // Cramer's rule on the 2x2 system S_r·(red − blue) + S_g·(green − blue) = white − blue
            // in x,y. This finds weights whose mix of the primaries lands on the white point. If
            // the primaries are collinear, denom is 0 and the float divisions below give infinity
            // or NaN instead of throwing.
            float denom = (red.x - blue.x) * (green.y - blue.y) - (red.y - blue.y) * (green.x - blue.x);
            float S_rN = (white.x - blue.x) * (green.y - blue.y) - (white.y - blue.y) * (green.x - blue.x);
            float S_gN = (red.x - blue.x) * (white.y - blue.y) - (red.y - blue.y) * (white.x - blue.x);
            float S_r = S_rN / denom;
            float S_g = S_gN / denom;
            // Setting S_b this way makes the three weights sum to 1. Worked example: primaries
            // (0.64, 0.33), (0.30, 0.60) and (0.15, 0.06) with white (0.3127, 0.3290) give denom ≈
            // 0.2241, S_r ≈ 0.212, S_g ≈ 0.392 and S_b ≈ 0.396.
            float S_b = 1.0f - S_r - S_g;

            // Column j is primary j's (x, y, z) times S_j / white.y. The middle row therefore sums
            // to 1. In the example, [1,0] ≈ 0.212 · 0.33 / 0.329 ≈ 0.213, and the Y row sums to
            // about 1.0.
            RGB_To_XYZ[0, 0] = (float)(S_r * red.x / white.y);
            RGB_To_XYZ[0, 1] = (float)(S_g * green.x / white.y);
            RGB_To_XYZ[0, 2] = (float)(S_b * blue.x / white.y);
            RGB_To_XYZ[1, 0] = (float)(S_r * red.y / white.y);
            RGB_To_XYZ[1, 1] = (float)(S_g * green.y / white.y);
            RGB_To_XYZ[1, 2] = (float)(S_b * blue.y / white.y);
            RGB_To_XYZ[2, 0] = (float)(S_r * red.z / white.y);
            RGB_To_XYZ[2, 1] = (float)(S_g * green.z / white.y);
            RGB_To_XYZ[2, 2] = (float)(S_b * blue.z / white.y);

            // Passing null for XYZ_To_RGB skips the inversion and leaves only the forward matrix
            // filled.
            if (XYZ_To_RGB != null)
            {
                Mat_Invert3x3(RGB_To_XYZ, XYZ_To_RGB);
            }
        }

        /// <summary>
        /// Builds the wide-gamut coefficient table from the panel's chromaticity. Slot 0 and slot 9
        /// both get the same gamut-to-709 matrix, slot 27 gets it combined with the 709 YUV matrix,
        /// and slot 18 with the 601 YUV matrix. Each block is CSC_MATRIX_COEFFICIENTS floats,
        /// copied row by row out of the 3x3 arrays.
        /// </summary>
        private void CalculateCSCCoeffs(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            float[,] RGB709_TO_XYZ = new float[3, 3];
            float[,] XYZ_TO_RGB709 = new float[3, 3];
            float[,] RGBGamut_TO_RGB709Source = new float[3, 3];
            float[,] RGBGamutTo709_YUV = new float[3, 3];
            float[,] RGBGamutTo601_YUV = new float[3, 3];


            COORDINATE RGB709_Red = new COORDINATE();
            COORDINATE RGB709_Green = new COORDINATE();
            COORDINATE RGB709_Blue = new COORDINATE();
            COORDINATE RGB709_White = new COORDINATE();

            // Each scaled chromaticity value is divided by CUI_ESC_MAX_GAMMA_ELEMENTS to get the x
            // and y used in the matrix math.
            Fill_coordinate(RGB709_Red, (CSCArgs.stCustomWGParams.stChromaticityDetails.Red.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (CSCArgs.stCustomWGParams.stChromaticityDetails.Red.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));
            Fill_coordinate(RGB709_Green, (CSCArgs.stCustomWGParams.stChromaticityDetails.Green.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (CSCArgs.stCustomWGParams.stChromaticityDetails.Green.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));
            Fill_coordinate(RGB709_Blue, (CSCArgs.stCustomWGParams.stChromaticityDetails.Blue.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (CSCArgs.stCustomWGParams.stChromaticityDetails.Blue.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));
            Fill_coordinate(RGB709_White, (CSCArgs.stCustomWGParams.stChromaticityDetails.White.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (CSCArgs.stCustomWGParams.stChromaticityDetails.White.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));

            // If any primary has x or y at or below 0, the method logs and returns with the
            // coefficient table untouched. Only the three primaries are checked; the white point
            // goes through as read.
            if (RGB709_Red.x <= 0 || RGB709_Red.y <= 0 || RGB709_Green.x <= 0 || RGB709_Green.y <= 0 || RGB709_Blue.x <= 0 || RGB709_Blue.y <= 0)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CalculateCSCCoeffs. Color is all 0.", LogLevel.Error);
                return;
            }
            ComputeRGB_XYZTransformation(RGB709_Red, RGB709_Green, RGB709_Blue, RGB709_White, RGB709_TO_XYZ, XYZ_TO_RGB709);

            // The inverted panel matrix is combined with XYZ_709SOURCEGAMUT by matrixmult_3x3 to
            // give the gamut matrix written to the table.
            matrixmult_3x3(XYZ_TO_RGB709, XYZ_709SOURCEGAMUT, ref RGBGamut_TO_RGB709Source);
            int counter = 9;
            // Buffer.BlockCopy takes byte offsets, so slot 9 starts at byte 36 and slot 27 at byte
            // 108. The 3x3 array is read in row-major order. flCSCCoefecients must reach slot 27
            // plus one full block, or BlockCopy throws.
            Buffer.BlockCopy(RGBGamut_TO_RGB709Source, 0, CSCArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));
            counter = 0;
            Buffer.BlockCopy(RGBGamut_TO_RGB709Source, 0, CSCArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));

            matrixmult_3x3(RGBGamut_TO_RGB709Source, YUV_To_RGB_709, ref RGBGamutTo709_YUV);
            counter = 27;
            Buffer.BlockCopy(RGBGamutTo709_YUV, 0, CSCArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));

            matrixmult_3x3(RGBGamut_TO_RGB709Source, YUV_To_RGB_601, ref RGBGamutTo601_YUV);
            counter = 18;
            Buffer.BlockCopy(RGBGamutTo601_YUV, 0, CSCArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));
        }

        /// <summary>
        /// Works like CalculateCSCCoeffs, but multiplies the hue/saturation coefficients into the
        /// gamut matrix before filling slots 0, 9, 18 and 27 of WGArgs. HueSaturationArgs is only
        /// read.
        /// </summary>
        private void CalculateCSCCoeffsEx(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG WGArgs, CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS HueSaturationArgs, int GamutExpansionLevel)
        {
            float[,] RGB709_TO_XYZ = new float[3, 3];
            float[,] XYZ_TO_RGB709 = new float[3, 3];
            float[,] RGBGamut_TO_RGB709Source = new float[3, 3];
            float[,] HueSatxRGBGamut_TO_RGB709Source = new float[3, 3];
            float[,] RGBGamutTo709_YUV = new float[3, 3];
            float[,] RGBGamutTo601_YUV = new float[3, 3];

            COORDINATE RGB709_Red = new COORDINATE();
            COORDINATE RGB709_Green = new COORDINATE();
            COORDINATE RGB709_Blue = new COORDINATE();
            COORDINATE RGB709_White = new COORDINATE();

            Fill_coordinate(RGB709_Red, (WGArgs.stCustomWGParams.stChromaticityDetails.Red.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (WGArgs.stCustomWGParams.stChromaticityDetails.Red.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));
            Fill_coordinate(RGB709_Green, (WGArgs.stCustomWGParams.stChromaticityDetails.Green.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (WGArgs.stCustomWGParams.stChromaticityDetails.Green.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));
            Fill_coordinate(RGB709_Blue, (WGArgs.stCustomWGParams.stChromaticityDetails.Blue.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (WGArgs.stCustomWGParams.stChromaticityDetails.Blue.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));
            Fill_coordinate(RGB709_White, (WGArgs.stCustomWGParams.stChromaticityDetails.White.usXScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS), (WGArgs.stCustomWGParams.stChromaticityDetails.White.usYScaledBy1024 / CUI_ESC_MAX_GAMMA_ELEMENTS));

            if (RGB709_Red.x <= 0 || RGB709_Red.y <= 0 || RGB709_Green.x <= 0 || RGB709_Green.y <= 0 || RGB709_Blue.x <= 0 || RGB709_Blue.y <= 0)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("CalculateCSCCoeffsEx. Color is all 0.", LogLevel.Error);
                return;
            }

            ComputeRGB_XYZTransformation(RGB709_Red, RGB709_Green, RGB709_Blue, RGB709_White, RGB709_TO_XYZ, XYZ_TO_RGB709);

            matrixmult_3x3(XYZ_TO_RGB709, XYZ_709SOURCEGAMUT, ref RGBGamut_TO_RGB709Source);

            int counter;
            float[,] coeffArray = new float[3, 3];
            // The first nine hue/saturation coefficients are read row-major into the 3x3 array.
            // The flat source therefore has to hold at least CSC_MATRIX_COEFFICIENTS entries.
            Buffer.BlockCopy(HueSaturationArgs.stConfigParams.flCSCCoefecients, 0, coeffArray, 0, CSC_MATRIX_COEFFICIENTS * sizeof(float));

            // Level 5 drops the panel-gamut conversion and uses the hue/saturation matrix alone.
            // Every other level, including invalid ones, uses the product.
            if (GamutExpansionLevel != 5)
            {
                matrixmult_3x3(coeffArray, RGBGamut_TO_RGB709Source, ref HueSatxRGBGamut_TO_RGB709Source);
            }
            else
            {
                // Array.Copy works on two rank-2 arrays as flat row-major sequences, so this
                // copies the whole 3x3 matrix element for element.
                Array.Copy(coeffArray, HueSatxRGBGamut_TO_RGB709Source, CSC_MATRIX_COEFFICIENTS);
            }
            counter = 9;
            Buffer.BlockCopy(HueSatxRGBGamut_TO_RGB709Source, 0, WGArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));
            counter = 0;
            Buffer.BlockCopy(HueSatxRGBGamut_TO_RGB709Source, 0, WGArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));

            // The YUV blocks are built from the combined matrix, so on level 5 they carry the
            // hue/saturation matrix without the gamut conversion.
            matrixmult_3x3(HueSatxRGBGamut_TO_RGB709Source, YUV_To_RGB_709, ref RGBGamutTo709_YUV);
            counter = 27;
            Buffer.BlockCopy(RGBGamutTo709_YUV, 0, WGArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));

            matrixmult_3x3(HueSatxRGBGamut_TO_RGB709Source, YUV_To_RGB_601, ref RGBGamutTo601_YUV);
            counter = 18;
            Buffer.BlockCopy(RGBGamutTo601_YUV, 0, WGArgs.stCustomWGParams.flCSCCoefecients, counter * sizeof(float), CSC_MATRIX_COEFFICIENTS * sizeof(float));
        }
        private void ClearLUTCoeffs(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs)
        {
            // All CUI_ESC_NUM_GE_LUT_COEFFICIENTS GE LUT weights are zeroed; the CSC coefficients
            // are left untouched.
            for (int counter = 0; counter < CUI_ESC_NUM_GE_LUT_COEFFICIENTS; counter++)
                CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = 0.0f;
        }
        /// <summary>
        /// Lowers every gamut-expansion LUT weight by one amount derived from hue and saturation,
        /// never going below 0. The amount is 32 times the larger of the hue's distance from 0°
        /// over 180 and |saturation| / 100.
        /// </summary>
        private void ChangeWeights(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs, float fHue, float fSaturation)
        {
            double deduction_for_each = fHue;
            if (fHue >= 180.0)
            {
                // Folds the hue onto its distance from 0° around the circle. For example, 270
                // becomes 90, which divides to 0.5. Hues outside 0–360 are not wrapped: a negative
                // result loses to the saturation term in Math.Max, because that term is never
                // below 0.
                deduction_for_each = 360.0 - deduction_for_each;
            }
            deduction_for_each /= 180.0;

            double saturation_factor = Math.Abs(fSaturation) / 100.0;
            double max_deduction = Math.Max(deduction_for_each, saturation_factor);
            // With hue 270 and saturation −20, the factors are 0.5 and 0.2, so each weight drops
            // by 0.5 · 32 = 16. A factor of 1 (hue 180 or saturation ±100) subtracts 32, the
            // largest weight FillLUTCoeffs writes.
            double total_deduction = max_deduction * 32.0;

            for (int counter = 0; counter < CUI_ESC_NUM_GE_LUT_COEFFICIENTS; counter++)
            {
                float fCoefficient = CSCArgs.stCustomWGParams.flGELUTCoefficients[counter];
                fCoefficient = fCoefficient - (float)total_deduction;
                // Weights that would go negative are clamped to 0. With a deduction of 16, a
                // weight of 25.6 becomes 9.6, while 6.4 becomes 0.
                if (fCoefficient < 0.0)
                {
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = 0.0f;
                }
                else
                {
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = fCoefficient;
                }
            }
        }
        /// <summary>
        /// Writes the gamut-expansion LUT weights for level 1 to 5, then marks the record as a
        /// desktop gamut LUT request with expansion and the block enabled. Entries a level does not
        /// write keep their earlier values, which are 0 when ClearLUTCoeffs ran first, as it does
        /// in both callers here.
        /// </summary>
        private void FillLUTCoeffs(int displayID, CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG CSCArgs, int gamutExpansionLevel, bool bflag)
        {
            switch (gamutExpansionLevel)
            {
                // Level 2 ramps entries 6 to 15 in steps of 3.2 up to 32 and sets entry 16 to 32.
                // Entry 16 is written by index, so the LUT array needs at least 17 entries.
                case 2:
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[6] = 3.2f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[7] = 6.4f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[8] = 9.6f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[9] = 12.8f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[10] = 16.0f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[11] = 19.2f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[12] = 22.4f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[13] = 25.6f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[14] = 28.8f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[15] = 32.0f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[16] = 32.0f;
                    break;
                // Level 3 ramps entries 6 to 9 in steps of 6.4, then holds 32 from entry 10 to the
                // end of the LUT.
                case 3:
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[6] = 6.4f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[7] = 12.8f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[8] = 19.2f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[9] = 25.6f;
                    for (int counter = 10; counter < CUI_ESC_NUM_GE_LUT_COEFFICIENTS; counter++)
                    {
                        CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = 32.0f;
                    }
                    break;
                // Level 4 lifts entries 0 to 5 to 9.6, ramps entries 6 to 9 in steps of 4.8 from
                // 14.4, then holds 32 to the end.
                case 4:
                    for (int counter = 0; counter < 6 && counter < CUI_ESC_NUM_GE_LUT_COEFFICIENTS; counter++)
                    {
                        CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = 9.6f;
                    }
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[6] = 14.4f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[7] = 19.2f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[8] = 24.0f;
                    CSCArgs.stCustomWGParams.flGELUTCoefficients[9] = 28.8f;
                    for (int counter = 10; counter < CUI_ESC_NUM_GE_LUT_COEFFICIENTS; counter++)
                    {
                        CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = 32.0f;
                    }
                    break;
                // Level 5 sets every weight to the maximum of 32.
                case 5:
                    {
                        for (int counter = 0; counter < CUI_ESC_NUM_GE_LUT_COEFFICIENTS; counter++)
                        {
                            CSCArgs.stCustomWGParams.flGELUTCoefficients[counter] = 32.0f;
                        }
                        // When bflag is false, CSC slot 9 becomes the 3x3 identity: nine zeros,
                        // then 1 at row-major positions 0, 4 and 8 of the block. Both calls in
                        // this file pass true, so from here slot 9 keeps its computed matrix.
                        if (!bflag)
                        {
                            int index = 9;
                            for (int counter = 0; counter < 9; counter++)
                            {
                                CSCArgs.stCustomWGParams.flCSCCoefecients[index + counter] = 0.0f;
                            }
                            CSCArgs.stCustomWGParams.flCSCCoefecients[index] = 1.0f;
                            CSCArgs.stCustomWGParams.flCSCCoefecients[index + 4] = 1.0f;
                            CSCArgs.stCustomWGParams.flCSCCoefecients[index + 8] = 1.0f;
                        }
                        break;
                    }
                // Level 1 writes no weights, yet the request below still enables gamut expansion
                // with whatever weights are present.
                case 1:
                    break;
                default:
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("FillLUTCoeffs. default case - due to invalid paramater.", LogLevel.Error);
                    break;
            }
            // These fields are set for every level, including 1 and an unrecognised level, which
            // is only logged.
            CSCArgs.eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS;//Set
            CSCArgs.eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomGamutLUTMatrix;
            CSCArgs.stCustomWGParams.eFlag = CUI_ESC_CSC_CUSTOM_FLAG_EN.CUI_ESC_eEnCustomCSCForDesktop;
            CSCArgs.ulDisplayID = displayID;
            CSCArgs.stCustomWGParams.bEnableGamutExpansion = 1;
            CSCArgs.stCustomWGParams.bEnable = 1;
        }

        /// <summary>
        /// The order matters. The LUT weights are cleared, the coefficient table recomputed, then
        /// the LUT weights are filled, and only then reduced. ChangeWeights subtracts from whatever
        /// FillLUTCoeffs left, so swapping those two calls changes the result.
        /// </summary>
        private void SetHueSaturationWG(global::ML.CommonLibrary.Model.Display.DisplayColorData colorData, float hue, float saturation, int gamutExpansionLevel)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.Success;
            float[] CoEffw = new float[9];

            if (colorData.ColorFeatures.WideGamutSuported)
            {
                CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG WGArgs = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG();
                // A failed read ends the method before anything is written.
                ntStatus = GetWideGamutMatrix(ref WGArgs);
                if (ntStatus != NativeMethods.NTStatus.Success)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("SetHueSaturationWG. Driver Escape Failed."
                                                                           , LogLevel.Error);
                    return;
                }

                ClearLUTCoeffs(WGArgs);
                CalculateCSCCoeffsEx(WGArgs, _HueSaturationCSC, gamutExpansionLevel);
                // This sends the first escape, carrying the recomputed coefficients as a
                // wide-gamut matrix request. The LUT request is sent later, by the final
                // SetWideGamutMatrix.
                EnableCSCBlocks(colorData.DisplayID, WGArgs);

                if (colorData.ColorFeatures.GamutExpansionSupported)
                {
                    // Here hue and saturation affect only the LUT weights. The coefficient change
                    // comes from _HueSaturationCSC in CalculateCSCCoeffsEx.
                    FillLUTCoeffs(colorData.DisplayID, WGArgs, gamutExpansionLevel, true);
                    ChangeWeights(WGArgs, hue, saturation);
                }
                else
                {
                    DisableGEunit(colorData.DisplayID, WGArgs);
                }
                // In this branch the final status is stored in ntStatus but not logged or
                // returned.
                ntStatus = SetWideGamutMatrix(ref WGArgs);
            }
            else
            {
                bool isYUVFormat = false;
                CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS HueSaturationArgs = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS
                {
                    ulDisplayID = colorData.DisplayID,
                    bCSCFeatureSupport = 0
                };
                // This first call is made with the support flag at 0. The mode it leaves in
                // HueSaturationArgs decides the flag passed to ValidateAndCorrect.
                ntStatus = SetHueSaturationMatrix(ref HueSaturationArgs);
                // The flag is true for any mode except CUI_ESC_eCSC_Rgb_Yuv.
                if (HueSaturationArgs.stConfigParams.eCSCMode != CUI_ESC_CSC_COLOR_FORMAT_TYPE_EN.CUI_ESC_eCSC_Rgb_Yuv)
                {
                    isYUVFormat = true;
                }
                // ValidateAndCorrect receives hue, saturation and the flag and writes into CoEffw.
                // EnableHueSatCSC then copies the first nine entries of CoEffw.
                ValidateAndCorrect(hue, saturation, isYUVFormat, ref CoEffw);
                EnableHueSatCSC(colorData.DisplayID, HueSaturationArgs, CoEffw);
                // Only this second call's status is kept; the first call's status is overwritten
                // without a check.
                ntStatus = SetHueSaturationMatrix(ref HueSaturationArgs);
            }
        }
        /// <summary>
        /// When wide gamut is enabled, reads the record, rebuilds the coefficients from
        /// chromaticity unless a custom CSC is active, and sends the LUT weights for the requested
        /// level. Otherwise it sends a request that switches the wide-gamut block off. A failed
        /// read sends nothing; GetWideGamut logs it.
        /// </summary>
        public void SetDisplayColorWideGamutInfo(global::ML.CommonLibrary.Model.Display.DisplayColorData colorData, int gamutExpansionLevel)
        {
            if (colorData.ColorFeatures.WideGamutEnabled)
            {
                CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG WGArgs = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG();
                var ntStatus = GetWideGamut(colorData.DisplayID, ref WGArgs);
                if (ntStatus == NativeMethods.NTStatus.Success)
                {
                    // With CustomCSC set, the coefficient table read from the driver is sent back
                    // unchanged.
                    if (!colorData.ColorFeatures.CustomCSC)
                    {
                        CalculateCSCCoeffs(WGArgs);
                    }
                    // This escape is sent before the LUT weights are cleared and refilled, so it
                    // carries the weights as the driver returned them. The final
                    // SetWideGamutMatrix carries the new weights.
                    EnableWGCSCBlocks(colorData.DisplayID, WGArgs);
                    ClearLUTCoeffs(WGArgs);
                    FillLUTCoeffs(colorData.DisplayID, WGArgs, gamutExpansionLevel, true);
                    _ = SetWideGamutMatrix(ref WGArgs);
                }
            }
            else
            {
                // The disable request is built from scratch without a read. Only the operation,
                // matrix type, display ID and bEnable = 0 are set.
                CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG WGArgs = new CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG
                {
                    eCSCOperationType = CUI_ESC_CSC_OPERATION_TYPE.CUI_ESC_SET_CSC_PARAMETERS,//Set
                    eMatrixType = CUI_ESC_CSC_MATRIX_TYPE_EN.CUI_ESC_eCustomWideGamutMatrixType,
                    ulDisplayID = colorData.DisplayID
                };
                WGArgs.stCustomWGParams.bEnable = 0;
                _ = SetWideGamutMatrix(ref WGArgs);
            }
        }

        /// <summary>
        /// Returns true only when all eight scaled chromaticity values are zero; any nonzero value
        /// gives false.
        /// </summary>
        private bool ChromaticityEnabled(CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS_WG GamutMatrix)
        {
            if (GamutMatrix.stCustomWGParams.stChromaticityDetails.Red.usXScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.Red.usYScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.Green.usXScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.Green.usYScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.Blue.usXScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.Blue.usYScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.White.usXScaledBy1024 == 0 && GamutMatrix.stCustomWGParams.stChromaticityDetails.White.usYScaledBy1024 == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The display type is the byte left after shifting the ID right by SET_REG_VALUE bits and
        /// masking with 0xFF.
        /// </summary>
        private CUI_DISPLAY_TYPE DeviceIDToDisplayType(uint deviceID)
        {
            deviceID >>= SET_REG_VALUE;
            deviceID &= 0xFF;
            // The mask keeps the value within 0 to 255, so the checked byte cast cannot throw.
            return (CUI_DISPLAY_TYPE)checked((byte)deviceID);
        }
        /// <summary>
        /// Resets both LACE flags, then sets only LACESupported, and only for embedded DisplayPort
        /// and MIPI panels. LACEEnabled always stays false here.
        /// </summary>
        private void GetDisplayLACE(int displayID, ref CUI_DISPLAY_LACE dispLACE)
        {
            dispLACE.LACESupported = false;
            dispLACE.LACEEnabled = false;

            // The checked conversion throws OverflowException for a negative displayID.
            CUI_DISPLAY_TYPE displayType = DeviceIDToDisplayType(checked((uint)displayID));

            if (displayType == CUI_DISPLAY_TYPE.EMBEDDED_DISPLAYPORT || displayType == CUI_DISPLAY_TYPE.LFP_MIPI)
            {
                dispLACE.LACESupported = LACESupported();
            }
        }

        /// <summary>
        /// Copies a driver gamma ramp into the app model. The target arrays are sized to the driver
        /// arrays, but only the first usValidEntries values are copied; the rest stay 0. A count
        /// larger than the arrays throws IndexOutOfRangeException.
        /// </summary>
        private void ConvertToMIVOVEXGamma(CUI_ESC_SET_GAMMA_ARGS driverGamma, ref global::ML.CommonLibrary.Model.Display.MIVOVEX_Gamma gamma)
        {
            gamma.Red = new uint[driverGamma.GammaData.Red.Length];
            gamma.Green = new uint[driverGamma.GammaData.Green.Length];
            gamma.Blue = new uint[driverGamma.GammaData.Blue.Length];
            gamma.usValidEntries = driverGamma.GammaData.usValidEntries;
            for (int counter = 0; counter < driverGamma.GammaData.usValidEntries; counter++)
            {
                gamma.Red[counter] = driverGamma.GammaData.Red[counter];
                gamma.Green[counter] = driverGamma.GammaData.Green[counter];
                gamma.Blue[counter] = driverGamma.GammaData.Blue[counter];
            }
        }

        /// <summary>
        /// Reverse of ConvertToMIVOVEXGamma: arrays sized to the model's arrays, the first
        /// usValidEntries values copied, and the rest left at 0.
        /// </summary>
        private void ConvertToDriverGamma(global::ML.CommonLibrary.Model.Display.MIVOVEX_Gamma gamma, ref CUI_ESC_SET_GAMMA_ARGS driverGamma)
        {
            driverGamma.GammaData.Red = new ushort[gamma.Red.Length];
            driverGamma.GammaData.Green = new ushort[gamma.Green.Length];
            driverGamma.GammaData.Blue = new ushort[gamma.Blue.Length];
            // Checked narrowing: a count or ramp value above 65535 throws OverflowException
            // instead of wrapping, and stops the conversion partway.
            driverGamma.GammaData.usValidEntries = checked((ushort)gamma.usValidEntries);
            for (int counter = 0; counter < gamma.usValidEntries; counter++)
            {
                driverGamma.GammaData.Red[counter] = checked((ushort)gamma.Red[counter]);
                driverGamma.GammaData.Green[counter] = checked((ushort)gamma.Green[counter]);
                driverGamma.GammaData.Blue[counter] = checked((ushort)gamma.Blue[counter]);
            }
        }
    }
}
