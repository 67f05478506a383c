/*
 * Collects hardware and operating-system details, mostly through WMI queries, into one
 * PlatformInfo object that is cached on the instance and returned to callers. GetPlatformInfo is
 * the main path: on its first successful run it resets the graphics dictionary and calls the
 * private Set* helpers in a fixed order. Each helper writes its fields straight onto the shared
 * _platformInfo. The graphics loop then adds API versions and device IDs to the entries that
 * SetGFXDeviceVars put in the dictionary, so that helper must run before the loop. The other
 * public methods read the platform ID, the core family and a registry setting without touching the
 * cache, and the static method forwards a system-change notice to the app.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Text;

using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;

using MIVOVEX.ML.BackgroundSysTray.ServiceModel.PlatformInfo;

using MIVOVEX.ML.BackgroundSysTray.Display;

namespace MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler
{
    /// <summary>
    /// Each instance keeps its own snapshot, so a new instance repeats every WMI query on its first
    /// GetPlatformInfo call.
    /// </summary>
    public class PlatformInformation
    {
        #region Member Variables

        /// <summary>
        /// Holds the last value returned by GetPlatformID and stays empty until that method is
        /// called.
        /// </summary>
        public string m_PlatformID = string.Empty;
        /// <summary>
        /// When true, the next GetPlatformInfo call rebuilds the snapshot. It is cleared only after
        /// a full collection finishes without an exception, and nothing in this class sets it back
        /// to true, so after one success every later call returns the stored object unchanged.
        /// </summary>
        private bool m_bDirty = true;
        /// <summary>
        /// The same instance is returned by every GetPlatformInfo call, so all callers share it and
        /// see each other's view of it rather than separate copies.
        /// </summary>
        private PlatformInfo _platformInfo = new PlatformInfo();
        #endregion

        #region Static Functions
        /// <summary>
        /// Because this is async void, callers cannot await it or see its failures. Any exception
        /// from the send is caught here and only logged at Error level, together with the inner
        /// exception.
        /// </summary>
        public static async void UpdateSystemChange()
        {
            try
            {
                await SystrayAppContext.Instance.SendDataToMIVOVEXApp("UpdateSystem", "SystemChange");
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ProcessDisplayChange. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        #endregion

        #region Public API methods.
        /// <summary>
        /// Get platform ID
        /// </summary>
        /// <returns>Platform id</returns>
        public string GetPlatformID()
        {
            // A new manager is created on every call. The field below keeps only the latest
            // result, and GetPlatformInfo does not read it.
            var systemInfo = new OneApp.ZALSAREL.CoreLibrary.SystemInformation.SystemInfoManager();
            m_PlatformID = systemInfo.GetPlatformID();
            return m_PlatformID;
        }

        /// <summary>
        /// GetPlatformInfo
        /// Get active System Information
        /// </summary>
        public PlatformInfo GetPlatformInfo(PlatformPayload payload)
        {
            // This is the cache check: once a rebuild has succeeded, the WMI work below is skipped
            // and the existing snapshot is returned.
            if (m_bDirty)
            {
                try
                {
                    // The throw is caught by this method's own catch block, so a null payload
                    // never reaches the caller as an exception. The caller gets the current,
                    // possibly empty snapshot, and m_bDirty stays true.
                    if (payload == null)
                    {
                        LoggingServices.Instance.WriteLine<PlatformInfo>("GetPlatformInfo. Null", LogLevel.Error, null);
                        throw new ArgumentNullException("payload");
                    }
                    // The localized labels are appended verbatim after the numbers, separated by a
                    // space, for example "15.89" + " " + label.
                    string localizedGB = payload.LocalizedGB;
                    string localizedMB = payload.LocalizedMB;
                    string localizedMHz = payload.LocalizedMHz;
                    string appFolder = payload.AppFolder;
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. Initiating", LogLevel.Verbose, null);
                    _platformInfo.CoreFamily = PlatformCapability.GetCoreFamily();
                    // The dictionary is recreated on each rebuild so that adapters from an earlier
                    // failed run do not linger. This must happen before SetGFXDeviceVars, which
                    // fills it.
                    _platformInfo.GraphicsInfo = new Dictionary<string, GraphicsPayloadInfo>();
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. Gen - " + _platformInfo.CoreFamily.ToString(), LogLevel.Debug, null);

                    // The Set* helpers catch and log most of their own failures, so one failing
                    // WMI class usually leaves the fields from the other helpers filled in.
                    SetProcessorVars(localizedMHz);
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. Processor info done", LogLevel.Verbose, null);

                    SetOSVars(localizedGB);
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. OS info done", LogLevel.Verbose, null);

                    SetHardDiskName(localizedGB);
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. Hard disk info done", LogLevel.Verbose, null);

                    SetComputerInfo(localizedGB);
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. computer info done", LogLevel.Verbose, null);

                    SetGFXDeviceVars(localizedMB);
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. Graphics info done", LogLevel.Verbose, null);

                    SetDesktopMonitor(payload.LocalizedDisplayName);
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. monitor info done", LogLevel.Verbose, null);
                    // The board manufacturer and serial number are read last among the helpers,
                    // after the monitor name, and this step is not followed by a log line.
                    SetBaseBoardVars();
                    //OpenGL / OpenCl support version and DX version supported
                    foreach (KeyValuePair<string, GraphicsPayloadInfo> kvp in _platformInfo.GraphicsInfo)
                    {
                        // A null appFolder skips the whole per-adapter block. The API version and
                        // ID fields then keep whatever defaults GraphicsPayloadInfo gives them,
                        // instead of the empty strings set in the else branch.
                        if (appFolder != null)
                        {
                            // The match is case-insensitive because the key is upper-cased with
                            // the invariant culture. Setting properties through the indexer
                            // changes only the stored objects, not the dictionary's keys, so the
                            // enumeration stays valid; adding or removing keys inside this loop
                            // would throw InvalidOperationException.
                            if (kvp.Key.ToUpperInvariant().Contains("INTEL"))
                            {
                                // None of these version helpers take the adapter key, so if two
                                // adapters match, both get identical values.
                                _platformInfo.GraphicsInfo[kvp.Key].GfxDirectXVersion = DirectX.GetVersion(appFolder);
                                _platformInfo.GraphicsInfo[kvp.Key].GfxShaderVersion = DirectX.GetShaderVersion();
                                _platformInfo.GraphicsInfo[kvp.Key].GfxOpenGLVersion = OpenGL.GetVersion();
                                _platformInfo.GraphicsInfo[kvp.Key].GfxOpenCLVersion = OneApp.ZALSAREL.CoreLibrary.SystemInformation.OpenCL.GetVersion();
                                _platformInfo.GraphicsInfo[kvp.Key].GfxVulkanVersion = OneApp.ZALSAREL.CoreLibrary.SystemInformation.Vulkan.GetVersion();
                                LoggingServices.Instance.WriteLine<PlatformInformation>("DX:      " + _platformInfo.GraphicsInfo[kvp.Key].GfxDirectXVersion, LogLevel.Debug, null);
                                LoggingServices.Instance.WriteLine<PlatformInformation>("Shader:  " + _platformInfo.GraphicsInfo[kvp.Key].GfxShaderVersion, LogLevel.Debug, null);
                                LoggingServices.Instance.WriteLine<PlatformInformation>("Open GL: " + _platformInfo.GraphicsInfo[kvp.Key].GfxOpenGLVersion, LogLevel.Debug, null);
                                LoggingServices.Instance.WriteLine<PlatformInformation>("Open CL: " + _platformInfo.GraphicsInfo[kvp.Key].GfxOpenCLVersion, LogLevel.Debug, null);
                                LoggingServices.Instance.WriteLine<PlatformInformation>("Vulkan : " + _platformInfo.GraphicsInfo[kvp.Key].GfxVulkanVersion, LogLevel.Debug, null);

                                // The vendor, device and revision IDs also come from argument-less
                                // helpers, so they describe one device no matter which matching
                                // key is being filled.
                                _platformInfo.GraphicsInfo[kvp.Key].GfxVendorID = DisplayManager.GetIntelVendorID();
                                _platformInfo.GraphicsInfo[kvp.Key].GfxDeviceID = DisplayManager.GetIntelDeviceID();
                                _platformInfo.GraphicsInfo[kvp.Key].GfxRevisionID = DisplayManager.GetIntelRevisionID();

                                LoggingServices.Instance.WriteLine<PlatformInformation>("Device:  " + _platformInfo.GraphicsInfo[kvp.Key].GfxDeviceID, LogLevel.Debug, null);
                                LoggingServices.Instance.WriteLine<PlatformInformation>("Vendor:  " + _platformInfo.GraphicsInfo[kvp.Key].GfxVendorID, LogLevel.Debug, null);
                                LoggingServices.Instance.WriteLine<PlatformInformation>("Revison:  " + _platformInfo.GraphicsInfo[kvp.Key].GfxRevisionID, LogLevel.Debug, null);

                                _platformInfo.GraphicsInfo[kvp.Key].GfxGOPVersion = PlatformCapability.GetGOPVersion();
                                _platformInfo.GraphicsInfo[kvp.Key].MaxSupportedPipes = PlatformCapability.GetMaxSupportedPipes();
                            }
                            else
                            {
                                // Adapters that do not match get explicit empty strings, so
                                // consumers see blanks rather than unset values.
                                _platformInfo.GraphicsInfo[kvp.Key].GfxDirectXVersion = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxShaderVersion = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxOpenGLVersion = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxOpenCLVersion = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxVulkanVersion = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxVendorID = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxDeviceID = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxRevisionID = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].GfxGOPVersion = string.Empty;
                                _platformInfo.GraphicsInfo[kvp.Key].MaxSupportedPipes = string.Empty;
                            }
                        }
                    }

                    // This flag comes from a capability helper, not from the name match above.
                    _platformInfo.HasIntelAdapter = PlatformCapability.IsIntelAdapterPresent();
                    // This line is reached only when every step above returned without throwing.
                    m_bDirty = false;
                }
                catch (Exception e)
                {
                    // The failure is logged at Verbose level only. The caller still receives the
                    // partly filled snapshot, and because m_bDirty stays true, the next call
                    // reruns every query.
                    LoggingServices.Instance.WriteLine<PlatformInformation>("GetPlatformInfo. " + e.Message + e.InnerException, LogLevel.Verbose, null);
                }
            }

            // The same reference is returned on every call, whether it is freshly built, cached or
            // only partly filled after a failure.
            return _platformInfo;
        }

        /// <summary>
        /// GetCoreFamilyInfo
        /// Get core family information
        /// </summary>
        public CoreFamilyInfo GetCoreFamilyInfo()
        {
            // A new service is created on each call and nothing is cached, so each call repeats
            // whatever work the service does.
            IPlatformInfoService pService = new PlatformInfoService();
            return pService.GetCoreFamilyInfo();
        }

        /// <summary>
        /// GetCorporateUserSetting
        /// Get Corporate User Setting
        /// </summary>
        public CorporateUserSettingPayload GetCorporateUserSetting()
        {
            CorporateUserSettingPayload settingPayload = new CorporateUserSettingPayload();

            // Unknown is also what the caller gets when the registry read throws, since the catch
            // block leaves this value in place.
            settingPayload.IsGamingEnabled = UserModesEnum.Unknown;
            // bFromSystemInfo is false and is never changed, so the registry read always runs. The
            // -1 marks "no value read yet".
            bool bFromSystemInfo = false;
            int nStateSystemSetting = -1;

            try
            {
                if (!bFromSystemInfo)
                {
                    nStateSystemSetting = RegistryService.GetRegDriverInfo<int>("ShowGaming", Microsoft.Win32.RegistryValueKind.DWord);
                }

                // The mapping works like this: -1 gives Unknown, 1 gives Enabled, and any other
                // value, such as 0 or 2, gives Disabled.
                if (nStateSystemSetting == -1)
                {
                    settingPayload.IsGamingEnabled = UserModesEnum.Unknown;
                }
                else
                {
                    settingPayload.IsGamingEnabled = ((nStateSystemSetting == 1) ? UserModesEnum.Enabled : UserModesEnum.Disabled);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetCorporateUserSetting. " + e.Message + e.InnerException, LogLevel.Verbose, null);
            }
            return settingPayload;
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Treats each ushort as one UTF-16 code unit: it counts the elements, copies twice that
        /// many bytes, decodes them as little-endian Unicode and removes every NUL, not only
        /// trailing ones. For example, {0x48, 0x69, 0, 0} becomes "Hi".
        /// </summary>
        private static string IntToString(ushort[] stringArray)
        {
            ushort length = 0;
            foreach (ushort temp in stringArray)
            {
                length++;
            }

            // Two bytes per element means the copy covers the whole array and nothing beyond it.
            byte[] buffer = new byte[length * 2];
            Buffer.BlockCopy(stringArray, 0, buffer, 0, buffer.Length);

            string retString = Encoding.Unicode.GetString(buffer);
            string decodedString = retString.Replace("\u0000", string.Empty);
            return decodedString;
        }

        /// <summary>
        /// Lists the PackageName of each Win32_Product instance. A failure is logged and ends the
        /// loop, returning whatever was collected before it.
        /// </summary>
        private List<string> GetInstalledProducts()
        {
            List<string> InstalledProducts = new List<string>();
            try
            {
                ManagementObjectCollection coll = null;
                // The searcher is disposed when this block ends, but the collection it returned is
                // used afterwards and disposed separately below.
                using (ManagementObjectSearcher mosFaxProducts = new ManagementObjectSearcher("Select * from Win32_Product"))
                {
                    if (mosFaxProducts != null)
                    {
                        coll = mosFaxProducts.Get();
                    }
                }

                if (coll != null)
                {
                    using (coll)
                    {
                        foreach (ManagementObject mo in coll)
                        {
                            // A null PackageName makes ToString throw; the catch block then
                            // returns the names added so far.
                            InstalledProducts.Add(mo["PackageName"].ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("GetInstalledProducts failed.", LogLevel.Error, null);
            }

            return InstalledProducts;
        }

        /// <summary>
        /// Returns true only when the word, lower-cased with the invariant culture, contains none
        /// of the listed substrings and is not exactly "2". For example, "ABC-123" gives true,
        /// "Core(TM)" gives false, and "2x" gives true while "2" gives false.
        /// </summary>
        private bool CheckUnwantedStrings(string sWord)
        {
            return (!sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("intel")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("core")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("core(tm)")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("core(tm)2")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("quad")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("atom")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("celeron")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("cpu")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("pentium")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("processor")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("duo")
                    && !sWord.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains("ghz")
                    && !sWord.Equals("2", StringComparison.Ordinal));
        }

        /// <summary>
        /// GetMgmtObjProperty
        /// </summary>
        private object GetMgmtObjProperty(string objClass, string propName)
        {
            // The query is built by joining strings, so objClass must be a bare WMI class name.
            // Every instance is visited and the last one's property wins. The result is an empty
            // string when there are no instances or the query fails, and null when the property
            // itself is null.
            using (ManagementObjectSearcher mosVendor = new ManagementObjectSearcher("SELECT * FROM " + objClass))
            {
                object propValue = string.Empty;
                try
                {
                    foreach (ManagementObject mo in mosVendor.Get())
                    {
                        propValue = mo[propName];
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Get Mgmt Obj Propety failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
                return propValue;
            }
        }

        /// <summary>
        /// Fills the OS name, version and memory text. If there are several instances, the last one
        /// wins, and a missing property throws and leaves the later fields untouched.
        /// </summary>
        private void SetOSVars(string localizedGB)
        {
            ManagementObjectCollection coll = null;
            using (ManagementObjectSearcher mosOs = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            {
                try
                {
                    ManagementObjectCollection collection = mosOs.Get();
                    // The query runs inside the searcher's using block, while the collection is
                    // enumerated after the searcher has been disposed.
                    coll = collection;
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Get mos OS Vars Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
            }
            if (coll != null)
            {
                try
                {
                    foreach (ManagementObject mo in coll)
                    {
                        _platformInfo.OSName = mo["Caption"].ToString();
                        _platformInfo.OSVersion = mo["Version"].ToString();
                        // The unboxing cast requires the value to be a boxed UInt64, which is how
                        // WMI reports TotalVisibleMemorySize, in kilobytes. A different type
                        // throws InvalidCastException, which the catch below handles.
                        UInt64 memory = (UInt64)mo["TotalVisibleMemorySize"];
                        // Dividing kilobytes twice by 1024 gives gigabytes, rounded to two places.
                        // For example, 16,663,552 KB becomes 15.89, so the text reads "15.89 <GB
                        // label> DDR4".
                        double physMem = Math.Round((double)(memory / 1024.0 / 1024.0), 2);
                        // GetRAMType runs another WMI query each time this loop body runs.
                        _platformInfo.SysMemory = physMem.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + localizedGB + " " + GetRAMType();
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Set OS Vars Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
                finally
                {
                    // The collection is disposed even when reading a property throws partway
                    // through the loop.
                    coll.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills the processor name, core count, speed and manufacturer. On a machine with several
        /// processors, the last instance overwrites the earlier ones. MaxClockSpeed is in MHz and
        /// gets the localized label, for example "2112 &lt;MHz label&gt;".
        /// </summary>
        private void SetProcessorVars(string localizedMHz)
        {
            ManagementObjectCollection coll = null;
            using (ManagementObjectSearcher mosCpu = new ManagementObjectSearcher("SELECT * FROM Win32_Processor"))
            {
                try
                {
                    ManagementObjectCollection collection = mosCpu.Get();
                    coll = collection;
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Get mos Processor Vars Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
            }
            if (coll != null)
            {
                try
                {
                    foreach (ManagementObject mo in coll)
                    {
                        // If any of these properties is null, ToString throws, and the fields
                        // after it keep their earlier values.
                        _platformInfo.SysProcessor = mo["Name"].ToString();
                        _platformInfo.SysProcessorCoreCount = mo["NumberOfCores"].ToString();
                        _platformInfo.SysProcessorSpeed = mo["MaxClockSpeed"].ToString() + " " + localizedMHz;
                        _platformInfo.SysProcessorMfgr = mo["Manufacturer"].ToString();
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Set Processor Vars Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
                finally
                {
                    coll.Dispose();
                }
            }
        }
        /// <summary>
        /// Reads the board manufacturer and serial number, with the last instance winning. A null
        /// property stops the loop through the catch block below.
        /// </summary>
        private void SetBaseBoardVars()
        {
            ManagementObjectCollection coll = null;
            using (ManagementObjectSearcher mosBaseBoard = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard"))
            {
                try
                {
                    ManagementObjectCollection collection = mosBaseBoard.Get();
                    coll = collection;
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Get mos BaseBoard Vars Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
            }
            if (coll != null)
            {
                try
                {
                    foreach (ManagementObject mo in coll)
                    {
                        _platformInfo.BoardManufacturer = mo["Manufacturer"].ToString();
                        _platformInfo.BoardSerialNumber = mo["SerialNumber"].ToString();
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("SetBaseBoardVars Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
                finally
                {
                    coll.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps PCSystemType to a text label and sets the mobile flag. If the query finds nothing,
        /// the helper returns an empty string, Convert.ToUInt32 throws FormatException, and both
        /// fields keep their previous values. A null value converts to 0 and gives "Unknown".
        /// </summary>
        private void SetComputerInfo(string localizedGB)
        {
            try
            {
                uint pcSysType = (uint)Convert.ToUInt32(GetMgmtObjProperty("Win32_ComputerSystem", "PCSystemType"), CultureInfo.InvariantCulture);
                // The flag is cleared before the switch so that only the Mobile case (2) leaves it
                // true.
                _platformInfo.SysIsMobile = false;

                // The codes 0 to 4 get named types, and any larger code, for example 8, gets
                // "Other".
                switch (pcSysType)
                {
                    case 0:
                        _platformInfo.SysType = "Unknown";
                        break;
                    case 1:
                        _platformInfo.SysType = "Desktop";
                        break;
                    case 2:
                        _platformInfo.SysType = "Mobile";
                        _platformInfo.SysIsMobile = true;
                        break;
                    case 3:
                        _platformInfo.SysType = "Workstation";
                        break;
                    case 4:
                        _platformInfo.SysType = "Server";
                        break;
                    default:
                        _platformInfo.SysType = "Other";
                        break;
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("Set Computer Info Failed. " + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Builds one text line per disk drive that has a caption: the first 8 characters of the
        /// caption, the size in whole gigabytes and the localized label. With more than one drive,
        /// each line is numbered.
        /// </summary>
        private void SetHardDiskName(string localizedGB)
        {
            var sbCaption = new StringBuilder();
            var sbTemp = new StringBuilder();
            int nValue = 0;

            // The text is reset first so that a failure leaves it empty rather than holding a
            // previous run's list.
            _platformInfo.SysHardDisk = string.Empty;
            using (ManagementObjectSearcher numDrives = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
            {
                if (numDrives != null)
                {
                    try
                    {
                        foreach (ManagementObject moQuery in numDrives.Get())
                        {
                            UInt64 nDiskSize = 0;
                            sbCaption.Clear();
                            sbTemp.Clear();

                            // A null entry ends the method early, keeping the drives already
                            // listed.
                            if (moQuery == null)
                            {
                                return;
                            }

                            // GetPropertyValue throws ManagementException when the class has no
                            // such property. The catch block then clears the whole list.
                            if (moQuery.GetPropertyValue("Caption") != null)
                            {
                                sbCaption.Append(moQuery["Caption"].ToString());
                            }

                            if (moQuery.GetPropertyValue("Size") != null)
                            {
                                nDiskSize = (UInt64)moQuery["Size"];
                                // Integer division truncates. For example, 500,107,862,016 bytes
                                // divided by 1,073,741,824 gives 465, not 465.76.
                                nDiskSize /= (1024 * 1024 * 1024); // GB
                            }
                            else
                            {
                                nDiskSize = 0;
                            }

                            // Drives with an empty caption are skipped and do not advance the
                            // numbering.
                            if (!string.IsNullOrEmpty(sbCaption.ToString()))
                            {
                                if (sbCaption.ToString().Length > 8)
                                {
                                    sbTemp.Append(sbCaption.ToString().Substring(0, 8));
                                }
                                else
                                {
                                    sbTemp.Append(sbCaption.ToString());
                                }

                                // Worked example with three drives A, B and C. After A the text is
                                // "A 465 GB". At B it becomes "1: A 465 GB" + newline + "2: B 931
                                // GB". At C a newline and "3: C ..." are appended.
                                if (nValue > 0)
                                {
                                    if (nValue == 1)
                                    {
                                        _platformInfo.SysHardDisk = nValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + ": " + _platformInfo.SysHardDisk + System.Environment.NewLine;
                                    }
                                    else
                                    {
                                        _platformInfo.SysHardDisk += System.Environment.NewLine;
                                    }

                                    _platformInfo.SysHardDisk += (nValue + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + ": " + sbTemp.ToString() + " " + nDiskSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + localizedGB;
                                }
                                else
                                {
                                    _platformInfo.SysHardDisk = sbTemp.ToString() + " " + nDiskSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + localizedGB;
                                }

                                nValue++;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _platformInfo.SysHardDisk = string.Empty;
                        LoggingServices.Instance.WriteLine<PlatformInformation>("Set Hard Disk names Failed. " + e.Message + e.InnerException, LogLevel.Error, null);
                    }
                    finally
                    {
                        numDrives.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Any exception from the monitor lookup is logged at Verbose level, and DispMonitor keeps
        /// its previous value.
        /// </summary>
        private void SetDesktopMonitor(string localizedBuiltInName)
        {
            try
            {
                _platformInfo.DispMonitor = DisplayManager.GetMonitorNameString(localizedBuiltInName);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("SetDesktopMonitor. " + e.Message + e.InnerException, LogLevel.Verbose, null);
            }
        }

        /// <summary>
        /// Adds one GraphicsPayloadInfo per Win32_VideoController instance, keyed by adapter name.
        /// Each entry holds the name, driver version, driver date and memory text. Adapters that
        /// match the vendor check get half of system memory as their memory size instead. Finally
        /// the driver escape interface is queried.
        /// </summary>
        private void SetGFXDeviceVars(string localizedMB)
        {
            DateTime dtDriverDate = default(DateTime);
            ManagementObjectCollection coll = null;
            var sbValue = new StringBuilder();
            var sbVersion = new StringBuilder();
            var sbTemp = new StringBuilder();
            // dtTemp is not reset for each adapter. An adapter whose date read fails therefore
            // shows the previous adapter's date, or today's date if it is the first.
            DateTime dtTemp = DateTime.Today;

            using (ManagementObjectSearcher mosGraphics = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
            {
                try
                {
                    ManagementObjectCollection collection = mosGraphics.Get();
                    coll = collection;
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<PlatformInformation>("Get mos Win32_VideoController Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                }
            }
            if (coll != null)
            {
                int nIndex = 0;

                foreach (ManagementObject mo in coll)
                {
                    sbValue.Clear();
                    sbVersion.Clear();
                    sbTemp.Clear();

                    GraphicsPayloadInfo temp = new GraphicsPayloadInfo();

                    // The name, version, date and RAM are read in order, so the first failure
                    // skips the rest of them while keeping what was already appended.
                    try
                    {
                        sbValue.Append(mo["Name"].ToString());
                        sbVersion.Append(mo["DriverVersion"].ToString());
                        dtDriverDate = System.Management.ManagementDateTimeConverter.ToDateTime(mo["DriverDate"].ToString());
                        uint nSize = 0;
                        if (mo["AdapterRam"] != null)
                        {
                            // AdapterRAM is reported in bytes as a UInt32. For example,
                            // 2,147,483,648 divided by 1024 twice gives "2048 <MB label>".
                            nSize = (UInt32)mo["AdapterRam"];
                        }
                        nSize = nSize / 1024 / 1024;
                        sbTemp.Append(nSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + localizedMB);
                        // The date goes through an invariant-culture string and back, and is later
                        // shown with ToShortDateString in the current culture.
                        dtTemp = DateTime.Parse(dtDriverDate.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
                        nIndex++;
                    }
                    catch (Exception)
                    {
                        LoggingServices.Instance.WriteLine<PlatformInformation>("Set GFX Device Vars Failed.", LogLevel.Error, null);
                    }

                    try
                    {
                        // This match is case-sensitive, unlike the upper-cased check in
                        // GetPlatformInfo. For matching adapters, the AdapterRAM text is replaced
                        // by half of total visible memory.
                        if (sbValue.ToString().Contains("Intel"))
                        {
                            sbTemp.Clear();
                            using (ManagementObjectSearcher mosOs = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
                            {
                                ManagementObjectCollection collcetion = null;
                                UInt64 nTotalMemory = 0;
                                try
                                {
                                    try
                                    {
                                        collcetion = mosOs.Get();
                                    }
                                    catch (Exception e)
                                    {
                                        LoggingServices.Instance.WriteLine<PlatformInformation>("Get mos Win32_OperatingSystem Failed. " + e.InnerException + e.Message, LogLevel.Error, null);
                                    }
                                }
                                finally
                                {
                                    // The searcher is disposed right after the query, and the
                                    // collection is enumerated afterwards.
                                    mosOs.Dispose();
                                }
                                if (collcetion != null)
                                {
                                    foreach (ManagementObject moQuery in collcetion)
                                    {
                                        // The value is in kilobytes, and the last OS instance
                                        // wins.
                                        nTotalMemory = (System.Convert.ToUInt64(moQuery["TotalVisibleMemorySize"], System.Globalization.CultureInfo.InvariantCulture));
                                    }
                                }
                                // Kilobytes divided by 1024 gives megabytes, and halving follows.
                                // For example, 16,663,552 KB becomes 16,273 MB and then "8136 <MB
                                // label>". If the OS query failed, the text is "0 <MB label>".
                                UInt64 memory = nTotalMemory / 1024 / 2;
                                sbTemp.Append(memory.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + localizedMB);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        LoggingServices.Instance.WriteLine<PlatformInformation>("Invlaid Gfx Name.", LogLevel.Error, null);
                    }
                    temp.GfxName = sbValue.ToString();
                    temp.GfxDriverVersion = sbVersion.ToString();
                    temp.GfxMemorySize = sbTemp.ToString();
                    temp.GfxDriverDate = dtTemp.ToShortDateString();

                    // The key is the adapter name, so two adapters with the same name end up as
                    // one entry, holding the later one.
                    _platformInfo.GraphicsInfo[sbValue.ToString()] = temp;
                }
                coll.Dispose();
            }
            // This runs even when the video-controller query failed and no entries were added.
            GetDriverVersions(localizedMB);
        }

        /// <summary>
        /// Asks the driver escape interface to fill a MIVOVEXSystemInformation structure and
        /// returns its FeatureList. It returns 0 when the interface cannot be obtained or the call
        /// throws.
        /// </summary>
        private uint GetDriverVersions(string localizedMB)
        {
            try
            {
                EscapeCall driverinterface;
                driverinterface = EscapeCall.GetEscapeInterface();
                MIVOVEXSystemInformation info = new MIVOVEXSystemInformation();
                // The structure is passed by ref so that the driver call can fill it in place.
                driverinterface.GetSystemInformation(ref info);

                return info.FeatureList;
            }
            catch (Exception)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("Getting Driver version failed.", LogLevel.Error, null);
                return 0;
            }
        }
        /// <summary>
        /// Reads the MemoryType of the last Win32_PhysicalMemory module and turns the numeric code
        /// into a text label.
        /// </summary>
        private string GetRAMType()
        {
            int memoryType = 0;
            int nClock = 0;
            using (ManagementObjectSearcher mosPhysMem = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory"))
            {
                if (mosPhysMem != null)
                {
                    try
                    {
                        foreach (ManagementObject moQuery in mosPhysMem.Get())
                        {
                            // Convert.ToInt32 turns a null value into 0. A failure also leaves the
                            // code at 0, and 0 falls to the default case below.
                            memoryType = System.Convert.ToInt32(moQuery["MemoryType"], System.Globalization.CultureInfo.InvariantCulture);
                            nClock = System.Convert.ToInt32(moQuery["Speed"], System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception)
                    {
                        LoggingServices.Instance.WriteLine<PlatformInformation>("GetRAMType failed.", LogLevel.Error, null);
                    }
                    finally
                    {
                        mosPhysMem.Dispose();
                    }
                }
            }

            string type = string.Empty;
            // For example, 24 gives "DDR3" and 26 gives "DDR4". Codes not listed, including 0,
            // give an empty string, which leaves SysMemory ending in a trailing space after the GB
            // label.
            switch (memoryType)
            {
                case 2:
                    type = "DRAM";
                    break;
                case 3:
                    type = "Synchronous DRAM";
                    break;
                case 4:
                    type = "Cache DRAM";
                    break;
                case 5:
                    type = "EDO";
                    break;
                case 6:
                    type = "EDRAM";
                    break;
                case 7:
                    type = "VRAM";
                    break;
                case 8:
                    type = "SRAM";
                    break;
                case 9:
                    type = "RAM";
                    break;
                case 10:
                    type = "ROM";
                    break;
                case 11:
                    type = "Flash";
                    break;
                case 12:
                    type = "EEPROM";
                    break;
                case 13:
                    type = "FEPROM";
                    break;
                case 14:
                    type = "EPROM";
                    break;
                case 15:
                    type = "CDRAM";
                    break;
                case 16:
                    type = "3DRAM";
                    break;
                case 17:
                    type = "SDRAM";
                    break;
                case 18:
                    type = "SGRAM";
                    break;
                case 19:
                    type = "RDRAM";
                    break;
                case 20:
                    type = "DDR";
                    break;
                case 21:
                    type = "DDR2";
                    break;
                case 22:
                    type = "DDR2 FB-DIMM";
                    break;
                case 23:
                    type = "Undefined 23";
                    break;
                case 24:
                    type = "DDR3";
                    break;
                case 25:
                    type = "FBD2";
                    break;
                case 26:
                    type = "DDR4";
                    break;
                default:
                    type = string.Empty;
                    break;
            }

            return type;
        }
        #endregion
    }
}
