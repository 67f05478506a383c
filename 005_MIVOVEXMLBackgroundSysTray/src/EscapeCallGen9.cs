/*
 * Talks to the display driver through escape calls: each public method fills an argument struct,
 * builds a header naming the driver function, sends both through DriverInterface, and copies the
 * returned fields into the program's own model types. Every header comes from GetDisplayHeader
 * with the same major code and version pair, and DetectHardware accepts the driver only when it
 * reports that same pair. Mode and timing queries first read the current topology, then send a
 * changed copy of it back, so they issue several escapes per call. The adaptive sync members do no
 * driver work and report the feature as unsupported.
 */
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Display;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{
    public partial class EscapeCallGen9 : EscapeCall
    {
        /// <summary>
        /// Action codes for the registry escapes: GET_REG_VALUE is used by the two Get methods and
        /// SET_REG_VALUE by the two Set methods.
        /// </summary>
        private const int GET_REG_VALUE = 1;
        private const int SET_REG_VALUE = 16;
        private const int SET_MEDIA_DWORD_VALUE = 256;
        private const ushort INVALID_ESCAPE_VERSION = 65535;
        /// <summary>
        /// Written into every header by GetDisplayHeader. DetectHardware compares the driver's
        /// reply against the literal values 2 and 1, which match these two constants.
        /// </summary>
        private const ushort CUI_ESCAPE_VERSION = 2;
        private const ushort CUI_ESCAPE_FILE_VERSION = 1;
        private const int CUI_ESC_ERROR_VRR_NO_ERROR = 1;
        private const int MAT_SIZE = 3;
        private CUI_ESC_GET_SET_CSC_COEFFICIENTS_ARGS _HueSaturationCSC;
        public const int CUI_ESC_GBD_DATA_SIZE = 28;
        public const int CUI_ESC_MAX_GAMMA_ELEMENTS = 1024;
        public const int CSC_MATRIX_COEFFICIENTS = 9;
        public const int CUI_ESC_NUM_CSC_COEFFICIENTS = 9;
        public const int CUI_ESC_NUM_GE_LUT_COEFFICIENTS = 17;
        public const int GAMUT_EXPANSION_MIN = 1;
        public const int GAMUT_EXPANSION_MAX = 5;
        public const int COLOR_ACCURACY_DEFAULT = 1;
        public const int MAIN_GAMUT_EXPANSION_LEVEL_DEFAULT = 5;
        private const int MAXCustomWGMatrixArraySize = 36;
        public const int CUI_ESC_MAX_PATHS = 3;
        public const int CUI_ESC_MAX_VIEWS = 8;
        private const int CUI_ESC_MAX_DISPLAYS = 32;
        private const int CUI_ESC_MAX_DPSTATES = 10;
        private const int StandardModeSize = 12;
        private const int DetailedModeSize = 23;
        private const int DefaultColorInfo = 14;
        private EscapeCallGen9.PowerFeatures supportedFeatures;
        private const int MAX_DPSTATES = 10;

        /// <summary>
        /// Sends the version escape into the m_escapeVersion field. A failed escape returns its own
        /// status unchanged. A successful escape still returns InvalidDisplayAdapter unless the
        /// escape version is 2 and the file version is 1.
        /// </summary>
        public override NativeMethods.NTStatus DetectHardware()
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidParameters;
            ntStatus = this.GetEscapeVersion(ref this.m_escapeVersion);
            if (ntStatus == NativeMethods.NTStatus.Success)
            {
                // Success is reported only when both the escape version and the file version
                // match. Any other version is reported as an invalid adapter.
                if (2 == this.m_escapeVersion.EscapeVersion && 1 == (int)this.m_escapeVersion.FileVersion)
                {
                    // Only the accepted version pair is logged. A mismatch is reported through the
                    // status alone.
                    LoggingServices.Instance.WriteLine<SystrayAppContext>(string.Format("{0}: {1} {2}.", "DetectHardware", "Found Legacy Driver", "Gen 9 hardware"), LogLevel.MESSAGE, (Exception)null);
                }
                else
                {
                    ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
                }
            }
            return ntStatus;
        }
        /// <summary>
        /// Every escape here uses major code 1 and the fixed version pair. Only the minor code
        /// changes, and it is the numeric value of the requested function.
        /// </summary>
        private GFX_ESCAPE_HEADER GetDisplayHeader(CUI_COM_FUNCTIONS escapeFunc)
        {
            GFX_ESCAPE_HEADER gfxEscapeHeader = new GFX_ESCAPE_HEADER()
            {
                ulMajorEscapeCode = 1U,
                usEscapeVersion = CUI_ESCAPE_VERSION,
                usFileVersion = CUI_ESCAPE_FILE_VERSION,
                uiMinorEscapeCode = (uint)escapeFunc
            };
            return gfxEscapeHeader;
        }
        private GFX_ESCAPE_HEADER GetDisplayHeader1(CUI_COM_FUNCTIONS escapeFunc)
        {
            GFX_ESCAPE_HEADER gfxEscapeHeader = new GFX_ESCAPE_HEADER()
            {
                ulMajorEscapeCode = 1U,
                usEscapeVersion = CUI_ESCAPE_VERSION,
                usFileVersion = CUI_ESCAPE_FILE_VERSION,
                uiMinorEscapeCode = (uint)escapeFunc
            };
            return gfxEscapeHeader;
        }
        /// <summary>
        /// Fills the caller's system information from a single system-info escape. Nothing is
        /// copied unless the escape succeeds, so on failure the caller's struct keeps its earlier
        /// contents.
        /// </summary>
        public override NativeMethods.NTStatus GetSystemInformation(ref MIVOVEXSystemInformation mivovexSystemInfo)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.CommandFailed;
            try
            {
                CUI_ESC_GET_SYSTEM_INFO_ARGS tPerfSysInfoArgs = new CUI_ESC_GET_SYSTEM_INFO_ARGS();
                GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_SYSTEM_INFO);
                ntStatus = DriverInterface<CUI_ESC_GET_SYSTEM_INFO_ARGS>.InvokeDriverEscape(displayHeader, ref tPerfSysInfoArgs, false);
                if (ntStatus == NativeMethods.NTStatus.Success)
                {
                    mivovexSystemInfo.DVMTMemSize.ulInUseVidMemSize = tPerfSysInfoArgs.dvmtMemSize.ulInUseVidMemSize;
                    mivovexSystemInfo.DVMTMemSize.ulMaxVidMemSize = tPerfSysInfoArgs.dvmtMemSize.ulMaxVidMemSize;
                    mivovexSystemInfo.DVMTMemSize.ulMinVidMemSize = tPerfSysInfoArgs.dvmtMemSize.ulMinVidMemSize;
                    mivovexSystemInfo.DVMTMemSize.ulSystemMemTotal = tPerfSysInfoArgs.dvmtMemSize.ulSystemMemTotal;
                    mivovexSystemInfo.FeatureList = tPerfSysInfoArgs.ulskuFeatureList;
                    mivovexSystemInfo.OSInfo.WDDMVer = tPerfSysInfoArgs.stOSInfo.ulWDDMVer;
                    // Any driver value other than exactly 1 leaves VMS support false.
                    mivovexSystemInfo.OSInfo.VMSSupport = false;
                    if (tPerfSysInfoArgs.stOSInfo.bVMSSupport == 1)
                    {
                        mivovexSystemInfo.OSInfo.VMSSupport = true;
                    }

                    // A VBIOS build number is decoded as ASCII with a "V" prefix. Any other
                    // version type is decoded as UTF-16 with a "G" prefix.
                    if (tPerfSysInfoArgs.stBiosGopInfo.versionType == CUI_ESC_GOP_VERSION_TYPE.Vbios)
                    {
                        mivovexSystemInfo.GOPVersion = "V" + System.Text.Encoding.ASCII.GetString(tPerfSysInfoArgs.stBiosGopInfo.ucBuildNum);
                        // The search runs on the prefixed string. For example, ASCII bytes
                        // '1','.','2',0 give "V1.2\0…", the NUL is at index 4, and Substring(0, 4)
                        // returns "V1.2".
                        int index = mivovexSystemInfo.GOPVersion.IndexOf('\0');
                        if (index != -1)
                        {
                            mivovexSystemInfo.GOPVersion = mivovexSystemInfo.GOPVersion.Substring(0, index);
                        }
                        else
                        {
                            // If the decoded buffer contains no NUL, the whole text is replaced
                            // with "VInvalid" rather than kept.
                            mivovexSystemInfo.GOPVersion = "VInvalid";
                        }
                    }
                    else
                    {
                        // Unicode here means UTF-16 little-endian, so each pair of build-number
                        // bytes becomes one character before the NUL search.
                        mivovexSystemInfo.GOPVersion = "G" + System.Text.Encoding.Unicode.GetString(tPerfSysInfoArgs.stBiosGopInfo.ucBuildNum);
                        int index = mivovexSystemInfo.GOPVersion.IndexOf('\0');
                        if (index != -1)
                        {
                            mivovexSystemInfo.GOPVersion = mivovexSystemInfo.GOPVersion.Substring(0, index);
                        }
                        else
                        {
                            mivovexSystemInfo.GOPVersion = "GInvalid";
                        }
                    }

                    // These enum values are cast through int into the program's own enums, so the
                    // numeric values must line up between the driver types and the model types.
                    mivovexSystemInfo.MivovexPlatformInfo.PlatformType = (PLATFORM_TYPE)((int)tPerfSysInfoArgs.stChipSetInfo.ePlatformType);
                    mivovexSystemInfo.MivovexPlatformInfo.ProductFamily = (GFX_PRODUCT_FAMILY)((int)tPerfSysInfoArgs.stChipSetInfo.eChipsetFamily);
                    mivovexSystemInfo.MivovexPlatformInfo.CPUType = (INTEL_CPUTYPE)((int)tPerfSysInfoArgs.stCPUInfo.eCPU_ID);
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and then rethrown as a plain Exception whose message
                // joins the original message and the inner exception text. The original exception
                // type is not kept.
                LoggingServices.Instance.WriteLine<SystrayAppContext>(("GetSystemInformation. Exception:" + ex.Message + ex.InnerException), LogLevel.ERROR);
                throw new Exception(ex.Message + ex.InnerException);
            }
            return ntStatus;
        }
        /// <summary>
        /// Reads one DWORD value through the driver's registry escape. retValue is copied out
        /// whatever status comes back.
        /// </summary>
        public override NativeMethods.NTStatus GetRegistryDWORD(MIVOVEXRegAccess regDword, ref uint retValue)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_REGISTRY_DWORD_ARGS escapeRegistryDwordArgs = new CUI_ESC_REGISTRY_DWORD_ARGS()
            {
                Action = GET_REG_VALUE,
                pwszValueName = regDword.ValueName,
                eLocation = (CUI_ESC_REG_LOC)regDword.Location
            };
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_CUI_REGISTRY_DWORD);
            ntStatus = DriverInterface<CUI_ESC_REGISTRY_DWORD_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                       ref escapeRegistryDwordArgs,
                                                                                       false);
            retValue = (uint)escapeRegistryDwordArgs.dwValue;
            return ntStatus;
        }
        /// <summary>
        /// The requested Size is passed to the driver, and the returned buffer is handed back as it
        /// is, whatever the status.
        /// </summary>
        public override NativeMethods.NTStatus GetRegistryBinary(MIVOVEXRegAccess regBinary, ref byte[] retValue)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_REGISTRY_BINARY_ARGS escapeRegistryBinaryArgs = new CUI_ESC_REGISTRY_BINARY_ARGS()
            {
                Action = GET_REG_VALUE,
                pwszValueName = regBinary.ValueName,
                eLocation = (CUI_ESC_REG_LOC)regBinary.Location,
                dwSize = regBinary.Size
            };
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_CUI_REGISTRY_BINARY);
            ntStatus = DriverInterface<CUI_ESC_REGISTRY_BINARY_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                        ref escapeRegistryBinaryArgs,
                                                                                        false);
            retValue = escapeRegistryBinaryArgs.buffer;
            return ntStatus;
        }
        public override NativeMethods.NTStatus SetRegistryDWORD(MIVOVEXRegAccess regDword, uint value)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_REGISTRY_DWORD_ARGS escapeRegistryDwordArgs = new CUI_ESC_REGISTRY_DWORD_ARGS()
            {
                Action = SET_REG_VALUE,
                pwszValueName = regDword.ValueName,
                eLocation = (CUI_ESC_REG_LOC)regDword.Location,
                dwValue = value
            };
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_CUI_REGISTRY_DWORD);
            ntStatus = DriverInterface<CUI_ESC_REGISTRY_DWORD_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                       ref escapeRegistryDwordArgs,
                                                                                       false);
            return ntStatus;
        }
        /// <summary>
        /// Copies the first Size bytes of value into a fixed 2048-byte buffer before the escape.
        /// Array.Copy throws if Size is larger than 2048 or if value holds fewer than Size bytes.
        /// </summary>
        public override NativeMethods.NTStatus SetRegistryBinary(MIVOVEXRegAccess regBinary, byte[] value)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_REGISTRY_BINARY_ARGS escapeRegistryBinaryArgs = new CUI_ESC_REGISTRY_BINARY_ARGS()
            {
                Action = SET_REG_VALUE,
                pwszValueName = regBinary.ValueName,
                eLocation = (CUI_ESC_REG_LOC)regBinary.Location,
                dwSize = regBinary.Size,
                buffer = new byte[2048]
            };
            Array.Copy(value, escapeRegistryBinaryArgs.buffer, (long)regBinary.Size);
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_CUI_REGISTRY_BINARY);
            ntStatus = DriverInterface<CUI_ESC_REGISTRY_BINARY_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                        ref escapeRegistryBinaryArgs,
                                                                                        false);
            return ntStatus;
        }
        /// <summary>
        /// Asks for one EDID block of the given display. edid is replaced with the driver's
        /// EdidData array even when the escape fails.
        /// </summary>
        public override NativeMethods.NTStatus GetEDID(int displayID, uint blockNum, ref byte[] edid)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_GET_EDID_ARGS tEscGetEdidArgs = new CUI_ESC_GET_EDID_ARGS()
            {
                ulDisplayUID = displayID,
                ulEdidBlockNum = blockNum
            };
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_EDID);
            ntStatus = DriverInterface<CUI_ESC_GET_EDID_ARGS>.InvokeDriverEscape(displayHeader, ref tEscGetEdidArgs, false);
            edid = tEscGetEdidArgs.EdidData;
            return ntStatus;
        }
        /// <summary>
        /// numDevice is written only on success, so after a failure it keeps whatever value the
        /// caller passed in.
        /// </summary>
        public override NativeMethods.NTStatus DetectDisplays(ref uint numDevice)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            CUI_ESC_DETECT_DEVICE_ARGS cuiEscDetectDeviceArgs = new CUI_ESC_DETECT_DEVICE_ARGS()
            {
                ulescDetectDeviceFlags = CUI_ESC_ERROR_VRR_NO_ERROR
            };
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_DETECT_DEVICE);
            ntStatus = DriverInterface<CUI_ESC_DETECT_DEVICE_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                      ref cuiEscDetectDeviceArgs,
                                                                                      false);

            if (NativeMethods.NTStatus.Success == ntStatus)
            {
                numDevice = cuiEscDetectDeviceArgs.DispList.nDisplays;
            }

            return ntStatus;
        }
        /// <summary>
        /// Used by DetectHardware. The version struct is filled in place through the ref parameter.
        /// </summary>
        private NativeMethods.NTStatus GetEscapeVersion(ref CUI_ESC_GET_VERSION_ARGS version)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_GET_VERSION);
            ntStatus = DriverInterface<CUI_ESC_GET_VERSION_ARGS>.InvokeDriverEscape(displayHeader, ref version, false);
            return ntStatus;
        }
        /// <summary>
        /// Sends a caller-built byte buffer instead of a fixed struct. This is the only escape here
        /// that passes true as the third argument, and QueryModeTable uses it for its
        /// variable-length mode list.
        /// </summary>
        private NativeMethods.NTStatus GetRawData(CUI_COM_FUNCTIONS escapeFunction, ref RAWDATA rawData)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(escapeFunction);
            ntStatus = DriverInterface<RAWDATA>.InvokeDriverEscape(displayHeader, ref rawData, true);
            return ntStatus;
        }
        /// <summary>
        /// Builds the mode list for driverModeTable.displayID in two passes per matching path. The
        /// first escape only asks for the number of modes. The second sends a raw buffer sized for
        /// that many mode records and parses each record in turn. Every exception is logged and
        /// swallowed, and the method returns the last status reached.
        /// </summary>
        public override NativeMethods.NTStatus QueryModeTable(ref DriverModeTable driverModeTable)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
            try
            {
                CUI_ESC_QUERY_CURRENT_CONFIG_ARGS queryCurrentConfigArgs = new CUI_ESC_QUERY_CURRENT_CONFIG_ARGS();
                GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_QUERY_CURRENT_CONFIG);
                ntStatus = DriverInterface<CUI_ESC_QUERY_CURRENT_CONFIG_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                                 ref queryCurrentConfigArgs,
                                                                                                 false);
                // If the current topology cannot be read, that status is returned and no path is
                // searched.
                if (ntStatus != NativeMethods.NTStatus.Success)
                {
                    return ntStatus;
                }
                // Reset so that a topology with no path for the requested display reports
                // InvalidDisplayAdapter.
                ntStatus = NativeMethods.NTStatus.InvalidDisplayAdapter;
                uint numOfPaths = queryCurrentConfigArgs.stTopology.ulNumOfPaths;
                // The loop does not stop at the first match. If more than one path targets the
                // display, each match rebuilds ModeTable and the last one wins.
                for (uint i = 0U; i < numOfPaths; ++i)
                {
                    if ((long)driverModeTable.displayID != (long)queryCurrentConfigArgs.stTopology.stPathInfo[(int)i].ulTargetId)
                    {
                        continue;
                    }
                    CUI_ESC_QUERY_MODE_TABLE_ARGS queryModeTableArgs = new CUI_ESC_QUERY_MODE_TABLE_ARGS
                    {
                        stCuiTopology = queryCurrentConfigArgs.stTopology
                    };
                    // The path's original mode-info type is saved here before the path is switched
                    // to a count-only query.
                    CUI_ESC_MODE_INFO_TYPE modeInfoType = queryModeTableArgs.stCuiTopology.stPathInfo[(int)i].eModeInfoType;
                    queryModeTableArgs.stCuiTopology.stPathInfo[(int)i].eModeInfoType =
                        CUI_ESC_MODE_INFO_TYPE.MODE_LIST_NUM_ONLY_QUERIED;
                    displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_QUERY_MODE_TABLE);
                    ntStatus = DriverInterface<CUI_ESC_QUERY_MODE_TABLE_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                                 ref queryModeTableArgs,
                                                                                                 false);
                    // With zero modes, or a failed count query, nothing is allocated and
                    // driverModeTable.ModeTable is left untouched.
                    if (ntStatus == NativeMethods.NTStatus.Success && queryModeTableArgs.ulNumOfModes > 0U)
                    {
                        // The second pass asks for full mode details, using the count returned by
                        // the first pass.
                        queryModeTableArgs.stCuiTopology.stPathInfo[(int)i].eModeInfoType =
                            CUI_ESC_MODE_INFO_TYPE.MODE_LIST_DETAILS_QUERIED;
                        uint count1 =
                            (uint)Marshal.SizeOf(typeof(CUI_ESC_QUERY_MODE_TABLE_ARGS));
                        uint num2 =
                            (uint)Marshal.SizeOf(typeof(CUI_ESC_MODE_INFO));
                        byte[] byteArray =
                            DriverInterface<CUI_ESC_QUERY_MODE_TABLE_ARGS>.GetByteArray(
                            queryModeTableArgs);
                        // The buffer holds the serialized args struct followed by one
                        // CUI_ESC_MODE_INFO per mode. For example, if the struct is 1000 bytes, a
                        // mode record is 40 bytes and there are 3 modes, dwSize is 1000 + 40 × 3 =
                        // 1120.
                        RAWDATA rawData = new RAWDATA()
                        {
                            dwSize = count1 + num2 * queryModeTableArgs.ulNumOfModes
                        };
                        rawData.rawData = new byte[(int)rawData.dwSize];
                        // Only the header-sized prefix is filled in. The driver writes the mode
                        // records after it.
                        Array.Copy(byteArray, 0L, rawData.rawData, 0L, (long)count1);
                        ntStatus = this.GetRawData(CUI_COM_FUNCTIONS.COM_ESC_QUERY_MODE_TABLE, ref rawData);
                        if (ntStatus == NativeMethods.NTStatus.Success)
                        {
                            // Reads the header back out of the driver's reply, so ulNumOfModes
                            // reflects what the driver actually wrote.
                            Array.Copy(rawData.rawData, 0L, byteArray, 0L, (long)count1);
                            queryModeTableArgs = DriverInterface<CUI_ESC_QUERY_MODE_TABLE_ARGS>.GetStructure(byteArray);
                            byte[] instance = new byte[(int)num2];
                            driverModeTable.ModeTable = new List<MIVOVEX.ML.BackgroundSysTray.Display.DriverModeInfo>();
                            for (uint index = 0U; index < queryModeTableArgs.ulNumOfModes; ++index)
                            {
                                // Offset of record index. In the example above, index 2 starts at
                                // 1000 + 2 × 40 = 1080.
                                uint count2 = count1 + index * num2;
                                Array.Copy(rawData.rawData, (long)count2, instance, 0L, (long)num2);
                                CUI_ESC_MODE_INFO structure = DriverInterface<CUI_ESC_MODE_INFO>.GetStructure(instance);
                                MIVOVEX.ML.BackgroundSysTray.Display.DriverModeInfo driverModeInfo = new MIVOVEX.ML.BackgroundSysTray.Display.DriverModeInfo();
                                driverModeInfo.usSourceX = structure.usSourceX;
                                driverModeInfo.usSourceY = structure.usSourceY;
                                driverModeInfo.usRefreshRate = structure.usRefreshRate;
                                driverModeInfo.usCompensation = structure.stCompensationCaps.usCompensation;
                                driverModeInfo.bHasTimingInfo = false;
                                driverModeInfo.bInterlaced = false;
                                if (structure.eScanLineOrder == CUI_ESC_SCAN_LINE_ORDER.INTERLACED)
                                {
                                    driverModeInfo.bInterlaced = true;
                                }
                                // Each mode triggers two more escapes inside GetTargetTiming, so
                                // the total cost grows with the number of modes.
                                DCVideoSignalInfo?
                                    targetTiming = GetTargetTiming(i, driverModeInfo);
                                if (targetTiming.HasValue)
                                {
                                    driverModeInfo.bHasTimingInfo = true;
                                    driverModeInfo.timingInfo = targetTiming.Value;
                                }
                                driverModeTable.ModeTable.Add(driverModeInfo);
                            }
                            // Runs only after a successful detail query. It writes the saved
                            // mode-info type back into the path entry held in
                            // queryCurrentConfigArgs.
                            queryCurrentConfigArgs.stTopology.stPathInfo[(int)i].eModeInfoType = modeInfoType;
                        }
                        else
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>(
                           ("QueryModeTable - Unable to query driver mode"), LogLevel.ERROR);
                        }
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>(
                            ("QueryModeTable - No modes found for the display"), LogLevel.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>(("QueryModeTable. Exception:" + ex.Message + ex.InnerException), LogLevel.ERROR);
            }
            return ntStatus;
        }
        /// <summary>
        /// Reads the current topology, marks every path for a scaling query, then asks the driver
        /// to fill in compensation data for the topology. The status of that compensation escape is
        /// not consulted before the paths are read.
        /// </summary>
        public override global::ML.CommonLibrary.Model.Display.CustomScaling GetCustomScaling(int displayID)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.NotImplemented;
            global::ML.CommonLibrary.Model.Display.CustomScaling customScaling = new global::ML.CommonLibrary.Model.Display.CustomScaling();
            CUI_ESC_QUERY_CURRENT_CONFIG_ARGS queryCurrentConfigArgs = new CUI_ESC_QUERY_CURRENT_CONFIG_ARGS();
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_QUERY_CURRENT_CONFIG);
            ntStatus = DriverInterface<CUI_ESC_QUERY_CURRENT_CONFIG_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                             ref queryCurrentConfigArgs,
                                                                                             false);
            uint numOfPaths = queryCurrentConfigArgs.stTopology.ulNumOfPaths;
            // If the first query fails, or there are no paths, the method falls through to the
            // unsupported result below.
            if ((ntStatus == NativeMethods.NTStatus.Success) && (numOfPaths > 0U))
            {
                for (uint index = 0U; index < numOfPaths; ++index)
                {
                    queryCurrentConfigArgs.stTopology.stPathInfo[(int)index].eModeInfoType = CUI_ESC_MODE_INFO_TYPE.MODE_INFO_SCALING_QUERIED;
                }
                displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_QUERY_COMPENSATION_IN_TOPOLOGY);
                ntStatus = DriverInterface<CUI_ESC_QUERY_CURRENT_CONFIG_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                                 ref queryCurrentConfigArgs,
                                                                                                 false);
                for (int index = 0; (long)index < (long)numOfPaths; ++index)
                {
                    // The first path whose target ID equals displayID decides the result. Its
                    // custom X and Y values are returned whether or not custom scaling is active.
                    if ((long)queryCurrentConfigArgs.stTopology.stPathInfo[index].ulTargetId == (long)displayID)
                    {
                        customScaling.bSupported = true;
                        customScaling.displayID = displayID;
                        customScaling.customScalingX = queryCurrentConfigArgs.stTopology.stPathInfo[index].stModeInfo.stCurrentCompensation.CustomCompX.ulCurrentCustomScaling;
                        customScaling.customScalingY = queryCurrentConfigArgs.stTopology.stPathInfo[index].stModeInfo.stCurrentCompensation.CustomCompY.ulCurrentCustomScaling;
                        // bEnabled is set true only when the current compensation is CUSTOM.
                        // Otherwise it keeps the value it had when customScaling was constructed.
                        if (queryCurrentConfigArgs.stTopology.stPathInfo[index].stModeInfo.stCurrentCompensation.usCompensation == (ushort)CUI_ESC_SCALING_TYPE.CUSTOM)
                        {
                            customScaling.bEnabled = true;
                        }
                        return customScaling;
                    }
                }
            }
            // Reached when the query fails, there are no paths, or no path targets displayID. The
            // result reports unsupported, zero scaling and disabled.
            customScaling.bSupported = false;
            customScaling.displayID = displayID;
            customScaling.customScalingX = 0U;
            customScaling.customScalingY = 0U;
            customScaling.bEnabled = false;
            return customScaling;
        }
        /// <summary>
        /// A null scaling is logged and then rejected with ArgumentNullException before any escape
        /// is sent.
        /// </summary>
        public override NativeMethods.NTStatus SetCustomScaling(global::ML.CommonLibrary.Model.Display.CustomScaling scaling
                                                              , global::ML.CommonLibrary.Model.Display.ScalingOps scalingOps)
        {
            if (scaling == null)
            {
                LoggingServices.Instance.WriteLine<NativeMethods.NTStatus>("SetCustomScaling. Null", LogLevel.ERROR);
                throw new ArgumentNullException("scaling");
            }
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_SET_CUSTOM_SCALING_ARGS customScalingArgs = new CUI_ESC_SET_CUSTOM_SCALING_ARGS
            {
                ulDisplayUID = scaling.displayID
            };
            // Set applies the caller's X and Y values, Clear disables custom scaling, and any
            // other op value sends Enable without setting X or Y.
            if (scalingOps == global::ML.CommonLibrary.Model.Display.ScalingOps.Set)
            {
                customScalingArgs.eCustomScalingOpType = CUI_ESC_CUSTOM_SCALING_OP_TYPE.CUI_ESC_CUSTOM_SCALING_APPLY;
                customScalingArgs.ulCustomScalingX = scaling.customScalingX;
                customScalingArgs.ulCustomScalingY = scaling.customScalingY;
            }
            else if (scalingOps == global::ML.CommonLibrary.Model.Display.ScalingOps.Clear)
            {
                customScalingArgs.eCustomScalingOpType = CUI_ESC_CUSTOM_SCALING_OP_TYPE.CUI_ESC_CUSTOM_SCALING_DISABLE;
            }
            else
            {
                customScalingArgs.eCustomScalingOpType = CUI_ESC_CUSTOM_SCALING_OP_TYPE.CUI_ESC_CUSTOM_SCALING_ENABLE;
            }
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.SB_ESC_SET_CUSTOM_SCALING);
            ntStatus = DriverInterface<CUI_ESC_SET_CUSTOM_SCALING_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                           ref customScalingArgs,
                                                                                           false);
            return ntStatus;
        }
        /// <summary>
        /// Get Target timing info
        /// </summary>
        /// <param name="pathIndex">Path Index</param>
        /// <param name="driverMode">Driver Mode</param>
        /// <returns>DCVideoSignalInfo</returns>
        private DCVideoSignalInfo? GetTargetTiming(uint pathIndex,
                                                   MIVOVEX.ML.BackgroundSysTray.Display.DriverModeInfo driverMode)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.NotImplemented;
            CUI_ESC_QUERY_CURRENT_CONFIG_ARGS queryCurrentConfigArgs = new CUI_ESC_QUERY_CURRENT_CONFIG_ARGS();
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_QUERY_CURRENT_CONFIG);
            ntStatus = DriverInterface<CUI_ESC_QUERY_CURRENT_CONFIG_ARGS>.InvokeDriverEscape(displayHeader,
                                                                                             ref queryCurrentConfigArgs,
                                                                                             false);
            if (ntStatus == NativeMethods.NTStatus.Success)
            {
                CUI_ESC_CONVERT_RR_RATIONAL_ARGS rationalArgs = new CUI_ESC_CONVERT_RR_RATIONAL_ARGS()
                {
                    stTopology = queryCurrentConfigArgs.stTopology
                };
                rationalArgs.stTopology.stPathInfo[(int)pathIndex].stModeInfo.usSourceX = driverMode.usSourceX;
                rationalArgs.stTopology.stPathInfo[(int)pathIndex].stModeInfo.usSourceY = driverMode.usSourceY;
                rationalArgs.stTopology.stPathInfo[(int)pathIndex].stModeInfo.usRefreshRate = driverMode.usRefreshRate;
                rationalArgs.stTopology.stPathInfo[(int)pathIndex].stModeInfo.stCurrentCompensation.usCompensation = driverMode.usCompensation;
                // The scan order is set to progressive first and changed to interlaced only when
                // the candidate mode is interlaced, so any earlier value in the path is
                // overwritten.
                rationalArgs.stTopology.stPathInfo[(int)pathIndex].stModeInfo.eScanLineOrder = CUI_ESC_SCAN_LINE_ORDER.PROGRESSIVE;
                if (driverMode.bInterlaced)
                {
                    rationalArgs.stTopology.stPathInfo[(int)pathIndex].stModeInfo.eScanLineOrder = CUI_ESC_SCAN_LINE_ORDER.INTERLACED;
                }
                displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_CONVERT_RR_RATIONAL);
                ntStatus = DriverInterface<CUI_ESC_CONVERT_RR_RATIONAL_ARGS>.InvokeDriverEscape(displayHeader, ref rationalArgs, false);
                // Timing is returned only when the vertical sync numerator and denominator are
                // both non-zero. Otherwise the caller gets null and marks the mode as having no
                // timing info.
                if ( rationalArgs.stRR_RationalInfo[(int)pathIndex].ulVSyncNumerator != 0 && rationalArgs.stRR_RationalInfo[(int)pathIndex].ulVSyncDenominator != 0)
                {
                    DCVideoSignalInfo targetModeInfo = new DCVideoSignalInfo();
                    targetModeInfo.vSyncFreq.numerator = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulVSyncNumerator;
                    targetModeInfo.vSyncFreq.denominator = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulVSyncDenominator;
                    targetModeInfo.hSyncFreq.numerator = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulHSyncNumerator;
                    targetModeInfo.hSyncFreq.denominator = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulHSyncDenominator;
                    targetModeInfo.pixelRate = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulPixelRate;
                    targetModeInfo.activeSize.cx = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulHActive;
                    targetModeInfo.activeSize.cy = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulVActive;
                    targetModeInfo.totalSize.cx = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulHTotal;
                    targetModeInfo.totalSize.cy = rationalArgs.stRR_RationalInfo[(int)pathIndex].ulVTotal;
                    return (targetModeInfo);
                }
            }
            // Also reached when the topology query fails.
            return (null);
        }
        /// <summary>
        /// None of the adaptive sync members below contact the driver. They always report no
        /// adaptive sync display and return NotSupported.
        /// </summary>
        public override bool AdaptiveSyncDisplayPresent(int uDisplayID = -1)
        {
            return false;
        }
        public override NativeMethods.NTStatus GetAdaptiveSyncInfo(int displayID, ref global::ML.CommonLibrary.Model.Display.AdaptiveSync vrrInfo)
        {
            // Both flags are cleared so that a caller reading vrrInfo despite the status still
            // sees the feature as off.
            vrrInfo.Supported = false;
            vrrInfo.VRREnable = false;
            return NativeMethods.NTStatus.NotSupported;
        }
        public override NativeMethods.NTStatus SetAdaptiveSync(int displayID, bool bEnable)
        {
            return NativeMethods.NTStatus.NotSupported;
        }
        public override NativeMethods.NTStatus SetAdaptiveSyncLowFPS(int displayID, bool bEnable)
        {
            return NativeMethods.NTStatus.NotSupported;
        }
        public override NativeMethods.NTStatus SetAdaptiveSyncHighFPS(int displayID, bool bEnable)
        {
            return NativeMethods.NTStatus.NotSupported;
        }
        public override NativeMethods.NTStatus GetCollageTimings(CollageTopology topology, ref CollageModeTimingInfo[] targetModeTimings)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            // The caller's collage topology is converted into the driver's topology layout before
            // it is validated.
            CUI_ESC_TOPOLOGY driverTopology = GetCUITopology(topology);
            
            // GetRRConvert runs only when ValidateAndAdviseConfig succeeds, and gets the topology
            // that validation may have adjusted.
            status = ValidateAndAdviseConfig(ref driverTopology);
            if (status == NativeMethods.NTStatus.Success)
            {
                status = GetRRConvert(driverTopology, ref targetModeTimings);
            }

            return status;
        }
        /// <summary>
        /// Get Driver Collage Status
        /// </summary>
        /// <param name="bEnable">ref param to update driver state</param>
        /// <returns>escape status</returns>
        public override NativeMethods.NTStatus GetCollageStatus(ref bool bEnable)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.InvalidDisplayAdapter;
            // bCollage starts at 0, so if the driver does not write it back the collage is
            // reported as disabled.
            CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS argCollage = new CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS()
            {
                eOperation = CUI_ESC_ENABLE_DISABLE_COLLAGE_OP.CUI_ESC_COLLAGE_GET,
                bCollage = 0,
            };
            GFX_ESCAPE_HEADER displayHeader = this.GetDisplayHeader(CUI_COM_FUNCTIONS.COM_ESC_ENABLE_DISABLE_COLLAGE);
            status = DriverInterface<CUI_ESC_ENABLE_DISABLE_COLLAGE_ARGS>.InvokeDriverEscape(displayHeader, ref argCollage, false);
            // bEnable is true only for exactly 1, and it is assigned whatever status the escape
            // returns.
            bEnable = argCollage.bCollage == 1;
            return status;
        }
    }
}
