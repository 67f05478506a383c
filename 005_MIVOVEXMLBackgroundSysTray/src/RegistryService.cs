/*
 * Reads and writes graphics-driver settings and app settings in the Windows registry along two
 * paths. The native path asks SetupAPI for the present devices of a device class, opens each
 * device's driver key and keeps the first one that holds a marker value. The caller then reads
 * that key with RegQueryValueEx and closes the handle. The managed path uses RegistryKey on the
 * 64-bit view, with subpaths built by GetSubKeyValue under one of two roots. An HKLM write whose
 * key cannot be opened is passed to SetDriverRegistry, which sends it through an escape interface.
 * Driver_CUI_Info uses both paths, and the class keeps no state beyond its constants.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model;
using ML.CommonLibrary.Model.System;
using Microsoft.Win32;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Static helpers for the display adapter's driver registry keys (reached through SetupAPI) and
    /// for the app's own settings under Software\Intel\Display\MIVOVEX or igfxcui. Every public method
    /// logs exceptions and returns a default instead of throwing.
    /// </summary>
    public static class RegistryService
    {
        /// <summary>
        /// Used both as the StringBuilder capacity and as the size passed to RegQueryValueEx when
        /// reading DriverStorePathForMDF.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// Both roots end in a backslash, so GetSubKeyValue can append subFolder directly. An empty
        /// subFolder addresses the root key itself.
        /// </summary>
        private const string REGPATH = @"Software\Intel\Display\MIVOVEX\";
        private const string REGPATH_CUI = @"Software\Intel\Display\igfxcui\";

        /// <summary>
        /// Checks only the first device that the present display-class set enumerates. Returns true
        /// when that device's driver key has an "Inst" value of any content, and false on any
        /// failure or exception.
        /// </summary>
        public static bool KeyUnderPrimaryAdapter()
        {
            bool hasPrimaryDisplay = false;
            IntPtr hwndSetup = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            try
            {
                // DIGCF_PRESENT limits the set to devices currently attached, so an adapter that
                // was removed is never index 0.
                hwndSetup = NativeMethods.SetupDiGetClassDevs(ref NativeMethods.classGUIDDisplay, 0, IntPtr.Zero, NativeMethods.DIGCF_PRESENT);

                // The handle is compared, as a 64-bit number, against the invalid-handle constant
                // that SetupDiGetClassDevs returns on failure.
                if (hwndSetup.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
                {
                    var spDevInfoData = new SP_DEVINFO_DATA();
                    // SetupDiEnumDeviceInfo requires cbSize to hold the structure size before the
                    // call, or enumeration fails.
                    spDevInfoData.cbSize = Marshal.SizeOf(spDevInfoData);

                    // Index 0 only; the loop used in GetHKRHandle is not applied here.
                    if (NativeMethods.SetupDiEnumDeviceInfo(hwndSetup, 0, ref spDevInfoData))
                    {
                        hKey = NativeMethods.SetupDiOpenDevRegKey(hwndSetup, ref spDevInfoData, NativeMethods.DICS_FLAG_GLOBAL,
                                                                  0, NativeMethods.DIREG_DRV, NativeMethods.KEY_READ);
                        // A zero handle means the driver key was not opened, and the result then
                        // stays false.
                        if (hKey != IntPtr.Zero)
                        {
                            int dataType = 4; // 4 = DWORD
                            int retDataSize = 4;
                            IntPtr retData = IntPtr.Zero;

                            // With no buffer only the size is read; success means the value exists.
                            var error = NativeMethods.RegQueryValueEx(hKey, "Inst", 0, ref dataType, retData, ref retDataSize);
                            if (error == NativeMethods.WinError.ERROR_SUCCESS)
                            {
                                hasPrimaryDisplay = true;
                            }
                            // The registry key is closed before the device info list is destroyed
                            // on the normal path.
                            NativeMethods.RegCloseKey(hKey);
                        }
                    }
                    NativeMethods.SetupDiDestroyDeviceInfoList(hwndSetup);
                }
            }
            catch (Exception e)
            {
                // The catch releases whichever of the two handles had been obtained, so nothing
                // leaks when a native call throws part-way.
                if (hKey != IntPtr.Zero)
                    NativeMethods.RegCloseKey(hKey);
                if (hwndSetup != IntPtr.Zero)
                    NativeMethods.SetupDiDestroyDeviceInfoList(hwndSetup);
                hwndSetup = IntPtr.Zero;
                hKey = IntPtr.Zero;
                // After logging, execution falls through to return false.
                LoggingServices.Instance.WriteLine<SystrayAppContext>("KeyUnderPrimaryAdapter. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            return hasPrimaryDisplay;
        }

        /// <summary>
        /// Walks the present display-class devices at index 0, 1, 2 and so on, and opens each
        /// driver key with read or read/write access. Returns the first key whose
        /// "DriverStorePathForMDF" query succeeds. Keys that don't match are closed and reset to
        /// zero, so a set with no match returns IntPtr.Zero. The caller owns the returned handle
        /// and must RegCloseKey it. This method has no catch.
        /// </summary>
        public static IntPtr GetHKRHandle(bool bWrite)  // used for Write and Read both
        {
            IntPtr hKey = IntPtr.Zero;
            Guid buid_classGUIDDisplay = NativeMethods.classGUIDDisplay;
            uint iAccessFlag = NativeMethods.KEY_READ;

            if (bWrite)  //used only during Write.
                iAccessFlag = 0x2001F; // KEY_READ | KEY_WRITE

            IntPtr hwndSetup = NativeMethods.SetupDiGetClassDevs(ref (buid_classGUIDDisplay), 0, IntPtr.Zero, NativeMethods.DIGCF_PRESENT);
            if (hwndSetup.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
            {
                var spDevInfoData = new SP_DEVINFO_DATA();
                spDevInfoData.cbSize = Marshal.SizeOf(spDevInfoData);

                uint m = 0;
                // The loop ends when SetupDiEnumDeviceInfo returns false, which happens once m
                // passes the last device.
                while (NativeMethods.SetupDiEnumDeviceInfo(hwndSetup, m, ref spDevInfoData))
                {
                    hKey = NativeMethods.SetupDiOpenDevRegKey(hwndSetup, ref spDevInfoData, NativeMethods.DICS_FLAG_GLOBAL,
                                                                     0, NativeMethods.DIREG_DRV, iAccessFlag);
                    // When the open fails, hKey keeps the invalid-handle value and the loop moves
                    // on. If that was the last device, the invalid value is what gets returned, so
                    // callers compare against INVALID_HANDLE_VALUE.
                    if (hKey.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
                    {

                        int dataType = 0;
                        int retDataSize = 2048;
                        StringBuilder retData = new StringBuilder(2048);
                        // The string read here is discarded; only whether the query succeeds
                        // decides if this device's key is kept.
                        var error = NativeMethods.RegQueryValueEx(hKey, "DriverStorePathForMDF", 0, ref dataType, retData, ref retDataSize);
                        if (error == NativeMethods.WinError.ERROR_SUCCESS && retData != null)
                        {
                            // Leaving the loop with the key still open hands it to the caller.
                            break;
                        }
                        else
                        {
                            NativeMethods.RegCloseKey(hKey);
                            hKey = IntPtr.Zero; // this key is not needed
                        }
                    }
                    else
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetHKRHandle: Unable to open RegKey.", LogLevel.Information, null);

                    m++;
                }
                // Destroying the device info list does not close the registry handle being
                // returned; that handle is closed separately by the caller.
                NativeMethods.SetupDiDestroyDeviceInfoList(hwndSetup);
            }
            return hKey;
        }

        /// <summary>
        /// Same search as GetHKRHandle, but over the classGUIDSWC device class, keeping the first
        /// driver key that has an "Inst" value. The same ownership rule applies: the caller closes
        /// the returned handle, and IntPtr.Zero means no device matched.
        /// </summary>
        public static IntPtr GetCUIHKRHandle(bool bWrite)  // used for Write and Read both
        {
            IntPtr hKey = IntPtr.Zero;
            Guid buid_classGUIDDisplay = NativeMethods.classGUIDSWC;
            uint iAccessFlag = NativeMethods.KEY_READ;

            if (bWrite)  //used only during Write.
                iAccessFlag = 0x2001F; // KEY_READ | KEY_WRITE

            IntPtr hwndSetup = NativeMethods.SetupDiGetClassDevs(ref buid_classGUIDDisplay, 0, IntPtr.Zero, NativeMethods.DIGCF_PRESENT);
            if (hwndSetup.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
            {
                var spDevInfoData = new SP_DEVINFO_DATA();
                spDevInfoData.cbSize = Marshal.SizeOf(spDevInfoData);

                uint m = 0;
                while (NativeMethods.SetupDiEnumDeviceInfo(hwndSetup, m, ref spDevInfoData))
                {
                    hKey = NativeMethods.SetupDiOpenDevRegKey(hwndSetup, ref spDevInfoData, NativeMethods.DICS_FLAG_GLOBAL,
                                                                     0, NativeMethods.DIREG_DRV, iAccessFlag);
                    if (hKey.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
                    {

                        int dataType = 0;
                        int retDataSize = 2048;
                        StringBuilder retData = new StringBuilder(2048);
                        var error = NativeMethods.RegQueryValueEx(hKey, "Inst", 0, ref dataType, retData, ref retDataSize);
                        if (error == NativeMethods.WinError.ERROR_SUCCESS && retData != null)
                        {
                            break;
                        }
                        else
                        {
                            NativeMethods.RegCloseKey(hKey);
                            hKey = IntPtr.Zero; // this key is not needed
                        }
                    }
                    else
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetHKRHandle: Unable to open RegKey.", LogLevel.Information, null);

                    m++;
                }
                NativeMethods.SetupDiDestroyDeviceInfoList(hwndSetup);
            }
            return hKey;
        }

        /// <summary>
        /// Returns the DriverStorePathForMDF string from the key GetHKRHandle finds, normalised by
        /// Path.GetFullPath. Returns string.Empty when no key is found, the read fails, or the path
        /// is rejected.
        /// </summary>
        public static string GetDriverInstallPath()
        {
            string installPath = string.Empty;
            IntPtr keyInstallInfo = GetHKRHandle(false);

            // A zero handle from GetHKRHandle also passes this check. The query on it does not
            // return success, so the path stays empty.
            if (keyInstallInfo.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
            {
                try
                {
                    StringBuilder RxBuff = new StringBuilder(MAX_PATH);
                    int nSize = MAX_PATH;
                    // GetHashCode of an enum value is its underlying number, here 1 (REG_SZ).
                    // RegQueryValueEx overwrites it with the actual type.
                    int retDataType = RegistryValueKind.String.GetHashCode();
                    var error = NativeMethods.RegQueryValueEx(keyInstallInfo, "DriverStorePathForMDF", 0, ref retDataType, RxBuff, ref nSize);
                    if (error == NativeMethods.WinError.ERROR_SUCCESS && RxBuff != null)
                    {
                        try
                        {
                            // GetFullPath resolves relative segments, so "C:\a\..\b" becomes
                            // "C:\b". It throws on malformed paths, and the inner catch then
                            // leaves installPath empty.
                            installPath = Path.GetFullPath(RxBuff.ToString());
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath Driver Install Path :" + RxBuff, LogLevel.Information, null);
                        }
                        catch (Exception e)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                        }
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                }
                finally
                {
                    // The finally closes the key on every exit from the try, whether the read
                    // succeeded, failed or threw.
                    if (keyInstallInfo != IntPtr.Zero)
                        NativeMethods.RegCloseKey(keyInstallInfo);
                    keyInstallInfo = IntPtr.Zero;
                }
            }
            return installPath;
        }

        /// <summary>
        /// Returns the ShowGaming DWORD from the key GetHKRHandle finds. -1 means the value could
        /// not be read, so a stored 0 stays distinguishable from "absent".
        /// </summary>
        public static int GetShowGamingInfo()
        {
            int showGaming = -1;
            IntPtr keyInstallInfo = GetHKRHandle(false);

            IntPtr pBuffer = IntPtr.Zero;
            if (keyInstallInfo.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE)
            {
                try
                {
                    int dataType = 4;
                    int nSize = 4;
                    // A 4-byte unmanaged buffer receives the DWORD and is freed in the finally
                    // below.
                    pBuffer = Marshal.AllocHGlobal(nSize);
                    var error = NativeMethods.RegQueryValueEx(keyInstallInfo, "ShowGaming", 0, ref dataType, pBuffer, ref nSize);
                    if (error == NativeMethods.WinError.ERROR_SUCCESS && pBuffer != IntPtr.Zero)
                    {
                        try
                        {
                            // ReadInt32 takes the four bytes in machine order, so a stored 1
                            // yields 1.
                            showGaming = Marshal.ReadInt32(pBuffer);
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("GetShowGamingInfo. Gaming Value :" + showGaming, LogLevel.Information, null);
                        }
                        catch (Exception e)
                        {
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                        }
                    }
                }
                catch (Exception e)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                }
                finally
                {
                    if (keyInstallInfo != IntPtr.Zero)
                        NativeMethods.RegCloseKey(keyInstallInfo);
                    if (pBuffer != IntPtr.Zero)
                        Marshal.FreeHGlobal(pBuffer);
                    keyInstallInfo = IntPtr.Zero;
                }
            }
            return showGaming;
        }

        /// <summary>
        /// Reads one value from the adapter's driver key (the key GetHKRHandle finds): a String
        /// value as string, a DWord value as int. Throws when the value cannot be read, so callers
        /// keep their own default.
        /// </summary>
        public static T GetRegDriverInfo<T>(string valueName, RegistryValueKind kind)
        {
            // GetHKRHandle is not checked here, so a missing key shows up as a failed query and
            // the exception below. Example: GetRegDriverInfo<int>("ShowGaming",
            // RegistryValueKind.DWord) returns the DWORD. The same call with T = long throws
            // InvalidCastException, because a boxed int only unboxes to int.
            IntPtr keyInstallInfo = GetHKRHandle(false);
            IntPtr pBuffer = IntPtr.Zero;
            try
            {
                int dataType = (int)kind;
                bool bRead;
                object value;
                // Only DWord reads into the integer buffer. Every other kind, Binary included, is
                // read into a 2048-character string buffer.
                if (kind == RegistryValueKind.DWord)
                {
                    int nSize = 4;
                    pBuffer = Marshal.AllocHGlobal(nSize);
                    bRead = NativeMethods.RegQueryValueEx(keyInstallInfo, valueName, 0, ref dataType, pBuffer, ref nSize) == NativeMethods.WinError.ERROR_SUCCESS;
                    // The buffer is read even when the query failed; that value is then dropped by
                    // the throw below.
                    value = Marshal.ReadInt32(pBuffer);
                }
                else
                {
                    StringBuilder RxBuff = new StringBuilder(2048);
                    int nSize = RxBuff.Capacity;
                    bRead = NativeMethods.RegQueryValueEx(keyInstallInfo, valueName, 0, ref dataType, RxBuff, ref nSize) == NativeMethods.WinError.ERROR_SUCCESS;
                    value = RxBuff.ToString();
                }
                if (!bRead)
                {
                    throw new InvalidOperationException("GetRegDriverInfo. Cannot read " + valueName);
                }
                // T must be exactly int for DWord and string otherwise, or the cast throws
                // InvalidCastException.
                return (T)value;
            }
            finally
            {
                // The finally runs after both the return and the throw, so the key and the buffer
                // are released either way.
                if (keyInstallInfo != IntPtr.Zero)
                    NativeMethods.RegCloseKey(keyInstallInfo);
                if (pBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(pBuffer);
            }
        }

        /// <summary>
        /// Fills flags that describe the installed driver and control panel. The "Version" string
        /// from the key GetCUIHKRHandle finds drives them: major ≥ 3 marks version info present;
        /// major 2 sets IsDCHDriver; anything lower sets CanLaunchStoreAppForDC when minor &gt; 3,
        /// otherwise IsDCDriver. A nonzero third or fourth part sets IsNewBackendAvailable.
        /// HasNonStoreCUI comes from a non-empty InstPath in that key or in HKLM igfxcui. When
        /// IsUWDDriver is false, no other flag is touched.
        /// </summary>
        public static DriverCUIInfo Driver_CUI_Info()
        {
            DriverCUIInfo driverCUIInfo = new DriverCUIInfo();
            // Set only for a major version ≥ 3. It decides whether the InstPath check in the
            // driver key is skipped.
            bool bVersionInfoPresent = false;

            // For driver agnostic. Should work when there is no Driver (CUI. EC etc)
            // Check if HW supports UWD. 
            const string g_DCHUWindowsRegKeyValueName = "DCHUVen";
            const string g_RegistryDriverServicePath = @"SYSTEM\CurrentControlSet\Services\igfx";
            // bFullPath makes the path absolute under HKLM instead of relative to the MIVOVEX root.
            // Only whether the value exists matters, not its content.
            var uwd = ReadHKLM(g_RegistryDriverServicePath, g_DCHUWindowsRegKeyValueName, false, true);
            // Any non-null value counts, including an empty string or a zero DWORD.
            if (uwd != null)
               driverCUIInfo.IsUWDDriver = true;
            else
                driverCUIInfo.IsUWDDriver = false;

            if (driverCUIInfo.IsUWDDriver)
            {
                // now check the files and stuff
                IntPtr keyInstallInfo = GetCUIHKRHandle(false);
                // Both the invalid-handle value and zero are rejected, because GetCUIHKRHandle can
                // return either when nothing matches.
                if (keyInstallInfo.ToInt64() != NativeMethods.INVALID_HANDLE_VALUE && keyInstallInfo != IntPtr.Zero)
                {
                    try
                    {
                        StringBuilder dataRX = new StringBuilder(2048);
                        int nSize = dataRX.Capacity;
                        int retDataType = RegistryValueKind.String.GetHashCode();
                        var error = NativeMethods.RegQueryValueEx(keyInstallInfo, "Version", 0, ref retDataType, dataRX, ref nSize);
                        if (error == NativeMethods.WinError.ERROR_SUCCESS && dataRX != null)
                        {
                            try
                            {
                                string[] splitVersion = dataRX.ToString().Split('.');
                                int verStoreInfo = 0;
                                // If the first part is not a number, no version flag is set and
                                // bVersionInfoPresent stays false, so the InstPath check follows.
                                if (Int32.TryParse(splitVersion[0], out verStoreInfo))
                                {
                                    if (verStoreInfo >= 3)
                                    {
                                        // HasNonStoreCUI is cleared here, but the HKLM fallback
                                        // after this block can still set it to true.
                                        driverCUIInfo.HasNonStoreCUI = false;
                                        bVersionInfoPresent = true;
                                    }
                                    else if (verStoreInfo >= 2)
                                    {
                                        driverCUIInfo.IsDCHDriver = true; // DCH driver older than 256.3 dont have Version key. Hence logic to make out.
                                    }
                                    else // 1.
                                    {
                                        int verIsStore = 0;
                                        if (Int32.TryParse(splitVersion[1], out verIsStore) && verIsStore > 3)
                                        {
                                            driverCUIInfo.CanLaunchStoreAppForDC = true;
                                        }
                                        else
                                        {
                                            driverCUIInfo.IsDCDriver = true;
                                        }
                                    }
                                    // 18.x.x.x of newer BE are available in only IGCL driver. 
                                    int isIGCLBE1 = 0;
                                    if (Int32.TryParse(splitVersion[2], out isIGCLBE1) && isIGCLBE1 != 0)
                                    {
                                        driverCUIInfo.IsNewBackendAvailable = true;
                                    }
                                    else
                                    {
                                        int isIGCLBE2 = 0;
                                        if (Int32.TryParse(splitVersion[3], out isIGCLBE2) && isIGCLBE2 != 0)
                                        {
                                            driverCUIInfo.IsNewBackendAvailable = true;
                                        }
                                    }
                                }
                                //  driverCUIInfo is default false.
                            }
                            catch (Exception e)
                            {
                                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Version. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                            }
                        }
                        // Runs when Version was absent, failed to parse, or had a major version
                        // below 3.
                        if (!bVersionInfoPresent) // If InstPath is present means non-store CUI is there.
                        {
                            StringBuilder RxBuff1 = new StringBuilder(2048);
                            int nSize1 = RxBuff1.Capacity;
                            var error1 = NativeMethods.RegQueryValueEx(keyInstallInfo, "InstPath", 0, ref retDataType, RxBuff1, ref nSize1);
                            // Length > 0 keeps an empty InstPath string from counting as an
                            // installed control panel.
                            if (error1 == NativeMethods.WinError.ERROR_SUCCESS && RxBuff1 != null && RxBuff1.Length > 0)
                            {
                                try
                                {
                                    driverCUIInfo.HasNonStoreCUI = true;
                                }
                                catch (Exception e)
                                {
                                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Instpath. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDriverInstallPath. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                    }
                    finally
                    {
                        if (keyInstallInfo != IntPtr.Zero)
                            NativeMethods.RegCloseKey(keyInstallInfo);
                        keyInstallInfo = IntPtr.Zero;
                    }
                }

                // if it is not found through .. Version and InstPath check HKLM\Software\Intel\Display\igfxcui
                if (!driverCUIInfo.HasNonStoreCUI)
                {
                    const string g_RegistryInstKeyName = "InstPath";
                    // An empty subFolder with cuiRoot true reads InstPath directly under the
                    // REGPATH_CUI root in HKLM.
                    var storeCUIInfo = ReadHKLM(string.Empty, g_RegistryInstKeyName, true);
                    if (storeCUIInfo != null)
                        driverCUIInfo.HasNonStoreCUI = true;
                }
            }

            return driverCUIInfo;
        }

        /// <summary>
        /// Writes 1 or 0 as a DWORD to the current user's VideoSettings key. Opening with write
        /// access creates the key if it is missing. Errors are logged, and nothing is reported to
        /// the caller.
        /// </summary>
        public static void EnableAutoEnhancePlayback(bool bEnable)
        {
            RegistryKey craRegKey = null;
            try
            {
                string strRegPath = @"Software\Microsoft\Windows\CurrentVersion\VideoSettings";
                string strKeyName = "EnableAutoEnhanceDuringPlayback";
                int iValue = bEnable ? 1 : 0;
                craRegKey = RegistryService.OpenBaseRegistryKey(RegistryHive.CurrentUser, strRegPath, true);

                if (craRegKey != null)
                {
                    craRegKey.SetValue(strKeyName, iValue, RegistryValueKind.DWord);
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("EnableAutoEnhancePlayback. Done", LogLevel.Debug, null);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("EnableAutoEnhancePlayback. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            finally
            {
                if (craRegKey != null)
                {
                    craRegKey.Close();
                }
            }
        }

        /// <summary>
        /// Returns true only when the stored value is exactly 1, so 0 or 2 give false. A missing
        /// value makes GetValue return null, and unboxing that to int throws; a non-DWORD type
        /// throws InvalidCastException. Both cases are caught and give false. The key is opened for
        /// writing, so this read also creates it when it is missing.
        /// </summary>
        public static bool IsAutoVideoProcessingEnabled()
        {
            bool isEnabled = false;
            RegistryKey craRegKey = null;
            try
            {
                string strRegPath = @"Software\Microsoft\Windows\CurrentVersion\VideoSettings";
                string strKeyName = "EnableAutoEnhanceDuringPlayback";
                craRegKey = RegistryService.OpenBaseRegistryKey(RegistryHive.CurrentUser, strRegPath, true);

                if (craRegKey != null)
                {
                    int value = (int)craRegKey.GetValue(strKeyName);
                    if (value == 1)
                    {
                        isEnabled = true;
                    }
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("IsAutoVideoProcessingEnabled: Done", LogLevel.Debug, null);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("IsAutoVideoProcessingEnabled. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            finally
            {
                if (craRegKey != null)
                {
                    craRegKey.Close();
                }
            }

            return isEnabled;
        }

        /// <summary>
        /// The path is relative to REGPATH, or to REGPATH_CUI when cuiRoot is true; with bFullPath
        /// it is a full path under HKCU. Returns null when the key or the value is missing, or on error.
        /// </summary>
        public static object ReadHKCU(string subFolder, string keyName, bool cuiRoot = false, bool bFullPath = false)
        {
            object value = null;
            try
            {
                // ReadRegistry already catches its own errors, so this catch only sees failures
                // outside it, such as logging.
                value = ReadRegistry(RegistryHive.CurrentUser, subFolder, keyName, cuiRoot, bFullPath);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ReadHKCU. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            return value;
        }

        /// <summary>
        /// Same as ReadHKCU, for HKEY_LOCAL_MACHINE in the 64-bit view.
        /// </summary>
        public static object ReadHKLM(string subFolder, string keyName, bool cuiRoot = false, bool bFullPath = false)
        {
            object retVal = null;
            try
            {
                retVal = ReadRegistry(RegistryHive.LocalMachine, subFolder, keyName, cuiRoot, bFullPath);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("RKeyHKLM. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            return retVal;
        }

        /// <summary>
        /// Creates the key under the chosen root if needed and stores value as kind. A value that
        /// doesn't fit kind makes SetValue throw; WriteRegistry catches and logs that.
        /// </summary>
        public static void WriteHKCU(string subFolder, string keyName, object value, RegistryValueKind kind, bool cuiRoot = false)
        {
            try
            {
                WriteRegistry(RegistryHive.CurrentUser, subFolder, keyName, value, kind, cuiRoot);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("WriteHKCU. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// When HKLM access is denied, OpenBaseRegistryKey logs and returns null. WriteRegistry
        /// then hands the value to SetDriverRegistry, which accepts only the "3D" and "MediaKeys"
        /// folders.
        /// </summary>
        public static void WriteHKLM(string subFolder, string keyName, object value, RegistryValueKind kind, bool cuiRoot = false)
        {
            try
            {
                WriteRegistry(RegistryHive.LocalMachine, subFolder, keyName, value, kind, cuiRoot);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("WriteHKLM. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Opens with write access, so deleting from a key that does not exist creates that key
        /// first. The single-argument DeleteValue throws ArgumentException for a missing value,
        /// which is caught and logged here.
        /// </summary>
        public static void DeleteRegistry(RegistryHive hive, string subFolder, string keyName, bool cuiRoot = false)
        {
            RegistryKey craRegKey = null;
            try
            {
                string strRegPath = GetSubKeyValue(subFolder, cuiRoot);
                craRegKey = OpenBaseRegistryKey(hive, strRegPath, true);

                if (craRegKey != null)
                {
                    craRegKey.DeleteValue(keyName);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DeleteRegistry. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            finally
            {
                if (craRegKey != null)
                {
                    craRegKey.Close();
                }
            }
        }

        /// <summary>
        /// Thin wrappers around DeleteRegistry; DeleteRegistry already logs its own errors.
        /// </summary>
        public static void DeleteHKCU(string subFolder, string keyName, bool cuiRoot = false)
        {
            try
            {
                DeleteRegistry(RegistryHive.CurrentUser, subFolder, keyName, cuiRoot);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DeleteHKCU. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        public static void DeleteHKLM(string subFolder, string keyName, bool cuiRoot = false)
        {
            try
            {
                DeleteRegistry(RegistryHive.LocalMachine, subFolder, keyName, cuiRoot);
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("DeleteHKLM. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
        }

        /// <summary>
        /// subFolder is a full path from the hive root, not relative to REGPATH. Succeeds only when
        /// the value exists with exactly the requested kind. The value is then converted with
        /// invariant culture, so a DWord 5 read as string gives "5" and read as bool gives true. A
        /// missing value makes GetValueKind throw, which is logged and gives false. Only the lookup
        /// and the conversion sit inside the try; errors opening the hive or subkey reach the
        /// caller.
        /// </summary>
        public static bool GetRegistryValue<T>(RegistryHive hive, string subFolder, string key, RegistryValueKind kind, out T data)
        {
            bool success = false;
            data = default(T);
            // An empty machine name opens the local hive. Unlike OpenBaseRegistryKey, no registry
            // view is forced here.
            using (var root = RegistryKey.OpenRemoteBaseKey(hive, string.Empty))
            {
                if (root != null)
                {
                    using (RegistryKey subkey = root.OpenSubKey(subFolder, RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        if (subkey != null)
                        {
                            try
                            {
                                var valueKind = subkey.GetValueKind(key);
                                if (valueKind == kind)
                                {
                                    var value = subkey.GetValue(key, null);
                                    if (value != null)
                                    {
                                        data = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                                        success = true;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetRegistryValue. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Writes under the root chosen by cuiRoot. When the key can't be opened or created in
        /// HKLM, the value goes to SetDriverRegistry instead. In HKCU it is simply dropped.
        /// </summary>
        private static void WriteRegistry(RegistryHive hive, string subFolder, string keyName, object value, RegistryValueKind kind, bool cuiRoot = false)
        {
            RegistryKey craRegKey = null;
            try
            {
                string strRegPath = GetSubKeyValue(subFolder, cuiRoot);
                craRegKey = OpenBaseRegistryKey(hive, strRegPath, true);

                if (craRegKey != null)
                {
                    craRegKey.SetValue(keyName, value, kind);
                }
                else if (hive == RegistryHive.LocalMachine)
                {
                    SetDriverRegistry(subFolder, keyName, value, kind);

                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("WriteRegistry. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            finally
            {
                if (craRegKey != null)
                {
                    craRegKey.Close();
                }
            }
        }

        /// <summary>
        /// Example: ("3D", false) gives Software\Intel\Display\MIVOVEX\3D.
        /// </summary>
        private static string GetSubKeyValue(string subFolder, bool cuiRoot)
        {
            // subFolder is appended without adding a separator; an empty subFolder gives the root
            // path ending in a backslash.
            return (cuiRoot == false) ? REGPATH + subFolder : REGPATH_CUI + subFolder;
        }

        /// <summary>
        /// Forces the 64-bit view, so a 32-bit process reaches the same keys as a 64-bit one. For a
        /// write, CreateSubKey creates missing keys; for a read, OpenSubKey returns null when the
        /// key is absent. The returned subkey keeps its own handle after the base key is disposed,
        /// and the caller must close it. Any exception, such as denied access, is logged and gives
        /// null.
        /// </summary>
        private static RegistryKey OpenBaseRegistryKey(RegistryHive hive, string subFolderPath, bool bWrite = false)
        {
            try
            {
                using (var hklm = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                {
                    if (hklm != null)
                    {
                        return bWrite ? hklm.CreateSubKey(subFolderPath, RegistryKeyPermissionCheck.ReadWriteSubTree) : hklm.OpenSubKey(subFolderPath, RegistryKeyPermissionCheck.ReadSubTree);
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("OpenBaseRegistryKey. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            return null;
        }

        /// <summary>
        /// Opens the key read-only. GetValue with a null default returns null for a missing value;
        /// otherwise the value keeps its registry type, for example int for DWORD or byte[] for
        /// binary. bFullPath bypasses both roots.
        /// </summary>
        private static object ReadRegistry(RegistryHive hive, string subFolder, string keyName, bool cuiRoot = false, bool bFullPath = false)
        {
            object retObject = null;
            RegistryKey craRegKey = null;
            try
            {
                string strRegPath = bFullPath? subFolder : GetSubKeyValue(subFolder, cuiRoot);
                craRegKey = OpenBaseRegistryKey(hive, strRegPath);

                if (craRegKey != null)
                {
                    retObject = craRegKey.GetValue(keyName, null);
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("ReadRegistry. Exception:" + e.Message + e.InnerException + subFolder + keyName, LogLevel.Error, null);
            }
            finally
            {
                if (craRegKey != null)
                {
                    craRegKey.Close();
                }
            }
            return retObject;
        }

        /// <summary>
        /// Maps a subfolder name to an escape location. The string match is case-sensitive, so
        /// "mediakeys" falls to the default. CUI_ESC_MAX_LOC serves as the "no mapping" result that
        /// SetDriverRegistry checks.
        /// </summary>
        private static MIVOVEXRegLocation GetRegistryLocation(string subFolder)
        {
            MIVOVEXRegLocation location = MIVOVEXRegLocation.CUI_ESC_MAX_LOC;
            switch (subFolder)
            {
                case "3D":
                    location = MIVOVEXRegLocation.CUI_ESC_D3D;
                    break;
                case "MediaKeys":
                    location = MIVOVEXRegLocation.CUI_ESC_MEDIA;
                    break;
                default:
                    location = MIVOVEXRegLocation.CUI_ESC_MAX_LOC;
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDriverRegistry. Invalid Registry Sub Key" + subFolder, LogLevel.Error, null);
                    break;
            }
            return location;
        }

        /// <summary>
        /// Sends a write through the escape interface for the two mapped folders. Binary values
        /// carry their byte length as Size, and DWord values carry 4. Other kinds are only logged,
        /// and unmapped folders are ignored silently after GetRegistryLocation logs them.
        /// </summary>
        private static void SetDriverRegistry(string subFolder, string keyName, object value, RegistryValueKind kind)
        {
            try
            {
                MIVOVEXRegAccess regAccess = new MIVOVEXRegAccess();
                regAccess.Location = GetRegistryLocation(subFolder);
                if (regAccess.Location != MIVOVEXRegLocation.CUI_ESC_MAX_LOC)
                {
                    var escapeInterface = EscapeCall.GetEscapeInterface();
                    regAccess.ValueName = keyName;
                    switch (kind)
                    {
                        case RegistryValueKind.Binary:
                            // A value that is not a byte[] makes this cast throw; the outer catch
                            // logs it.
                            byte[] retValue = (byte[])value;
                            regAccess.Size = (uint)(retValue.Length);
                            escapeInterface.SetRegistryBinary(regAccess, retValue);
                            break;
                        case RegistryValueKind.DWord:
                            regAccess.Size = 4;
                            // Convert.ToUInt32 turns the string "7" into 7, but throws
                            // OverflowException for a negative int such as -1. That exception is
                            // caught and logged below.
                            uint iVal = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                            escapeInterface.SetRegistryDWORD(regAccess, iVal);
                            break;
                        default:
                            LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDriverRegistry. Invalid Registry Value Kind" + subFolder + keyName, LogLevel.Error, null);
                            break;
                    }

                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("SetDriverRegistry. Exception:" + e.Message + e.InnerException + subFolder + keyName, LogLevel.Error, null);
            }
        }
    }
}
