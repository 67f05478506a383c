/*
 * Reports a DirectX feature level and a matching compute shader version as invariant-culture
 * strings, caching them in static fields. GetVersion reads BuildNumber and Version from WMI's
 * Win32_OperatingSystem. A build of at least 10240 with a version shaped like 10.x.xxxxx gives
 * 12.0, and every other outcome also falls back to 12.0. GetShaderVersion maps the level stored by
 * GetVersion, so it must be called afterwards: before that it returns "0", and after it returns
 * "5.1". GetDxdiagVersion separately reads a version number from a dxdiag XML file, waiting for
 * that file to appear.
 */
using Microsoft.Win32;
using ML.CommonLibrary.Logging;
using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
namespace MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler
{
    public static class DirectX
    {
        /// <summary>
        /// Cache for GetVersion. It is filled only when the WMI check succeeds, so after a fallback
        /// it stays empty and the next call queries WMI again.
        /// </summary>
        private static string _dxVersion = string.Empty;
        /// <summary>
        /// Holds the last string returned by GetShaderVersion and is overwritten on each call.
        /// </summary>
        private static string _csVersion = string.Empty;
        /// <summary>
        /// Numeric level shared with GetShaderVersion. After GetVersion it is always 12.0, because
        /// both the success branch and the fallback end there.
        /// </summary>
        private static double _ddxVersion = 0;
        
        //DirectX level indicators
        private const double DX_VERSION_10_0 = 10.0;
        private const double DX_VERSION_10_1 = 10.1;
        private const double DX_VERSION_11_0 = 11.0;
        private const double DX_VERSION_11_1 = 11.1;
        private const double DX_VERSION_11_2 = 11.2;
        private const double DX_VERSION_12_0 = 12.0;
        //Hardware Indicators
        private const double CS_VERSION_INVALID = 0.0;
        // Don't happen to know
        private const double CS_VERSION_4_X = 4.1;
        // Hardware is DX10/10.1 class
        private const double CS_VERSION_5 = 5.0;
        // Hardware is DX11 class
        private const double CS_VERSION_5_X = 5.1;
        // Hardware is DX12 class  
        private const string WIN10_RTM = "10240";
        /// <summary>
        /// Name of the dxdiag output file, used as a relative path unless an app-data folder is
        /// passed.
        /// </summary>
        private const string DxdiagFileName = "gcpdxver.xml";

        public static string GetVersion(string appDataLocation)
        {
            bool dxException = false;
            // A cached result skips the WMI query entirely.
            if (!string.IsNullOrEmpty(_dxVersion))
                return _dxVersion;
            _ddxVersion = GetDirectXVersionFromOSVersion();
            // Exact equality with 0.0 works because the helper returns the constants unchanged.
            // For example, build 9600 with version 6.3.9600 yields 0.0, so the level becomes 12.0
            // and "12" is returned without being cached.
            if (_ddxVersion.Equals(CS_VERSION_INVALID))
            {
                    dxException = true;
                    _ddxVersion = DX_VERSION_12_0;
                
            }
            if (!dxException)
            {
                _dxVersion = _ddxVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // Returns from the numeric field rather than the cache, so the fallback value is
            // reported too. Invariant culture keeps the decimal point independent of the user's
            // locale.
            return _ddxVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetShaderVersion()
        {
            var csVersion = 0.0;
            // Uses exact double comparisons. Any level not in this chain, including the initial 0
            // before GetVersion runs, leaves csVersion at 0 and returns "0".
            if (_ddxVersion.Equals(DX_VERSION_10_0))
            {
                csVersion = CS_VERSION_4_X;
            }
            else if (DX_VERSION_10_1.Equals(_ddxVersion))
            {
                csVersion = CS_VERSION_4_X;
            }
            else if (DX_VERSION_11_0.Equals(_ddxVersion))
            {
                csVersion = CS_VERSION_5;
            }
            else if (DX_VERSION_11_1.Equals(_ddxVersion))
            {
                csVersion = CS_VERSION_5;
            }
            else if (DX_VERSION_11_2.Equals(_ddxVersion))
            {
                csVersion = CS_VERSION_5;
            }
            else if (DX_VERSION_12_0.Equals(_ddxVersion))
            {
                csVersion = CS_VERSION_5_X;
            }
            _csVersion = csVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return _csVersion;
        }
        private static double GetDirectXVersionFromOSVersion()
        {
            string OSVersion = string.Empty;
            string BuildNumber = string.Empty;
            ManagementObjectCollection collection = null;
            // If WMI returns several instances, the last one's values win, because each iteration
            // overwrites the strings.
            var mos = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

            if (mos != null)
            {
                collection = mos.Get();
                // The searcher is disposed right after Get; the returned collection is enumerated
                // and disposed separately below.
                mos.Dispose();
            }
            if (collection != null)
            {
                foreach (ManagementObject os in collection)
                {
                    try
                    {
                        // A missing property makes ToString throw, which is caught below. The
                        // strings then stay empty and the empty-value branch returns the invalid
                        // marker.
                        BuildNumber = os["BuildNumber"].ToString();
                        OSVersion = os["Version"].ToString();
                    }
                    catch (Exception ex)
                    {
                        LoggingServices.Instance.WriteLine<PlatformInformation>("GetDirectXVersionFromOSVersion failed. " + ex.InnerException + ex.Message, LogLevel.Error, null);
                        //do nothing and do final check below
                    }
                }
                collection.Dispose();
            }
            // The dots are unescaped, so they match any character, and the pattern is unanchored.
            // "10.0.19045" matches.
            var winTenRegex = new Regex(@"10.\d{1}.\d{5}");
            if (!string.IsNullOrWhiteSpace(BuildNumber) && !string.IsNullOrWhiteSpace(OSVersion))
            {
                if (int.TryParse(BuildNumber, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int buildNumber))
                {
                    // Both tests must hold. Build 19045 with version 10.0.19045 returns 12.0,
                    // while build 9600 fails the first test and returns invalid.
                    if (buildNumber >= int.Parse(WIN10_RTM, System.Globalization.CultureInfo.InvariantCulture) && winTenRegex.Match(OSVersion).Success)
                    {
                        return DX_VERSION_12_0;
                    }
                    else
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDirectXVersionFromOSVersion. OS Build not supported.  Get Version for dxdiag", LogLevel.Warning, null);
                        return CS_VERSION_INVALID;
                    }
                }
                else
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDirectXVersionFromOSVersion. BuildNumber not a proper version.  Get Version for dxdiag", LogLevel.Warning, null);
                    return CS_VERSION_INVALID;
                }
            }
            else
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDirectXVersionFromOSVersion. Build Number or OS Version empty.  Get Version for dxdiag", LogLevel.Warning, null);
                return CS_VERSION_INVALID;
            }
        }
        private static double GetDxdiagVersion(string appDataLocation = null)
        {
            var dxVersion = 0.0;
            try
            {
                // Loop for dxdiag 
                var count = 40;
                var dxdiagFile = DxdiagFileName;
                if (appDataLocation != null)
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. AppData " + appDataLocation, LogLevel.Warning, null);
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. dxdiag gcpdxver.xml", LogLevel.Warning, null);
                    dxdiagFile = Path.Combine(appDataLocation, DxdiagFileName);
                }
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. Checking if file exists " + dxdiagFile, LogLevel.Warning, null);
                if (!File.Exists(dxdiagFile))
                {
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. file does not exists", LogLevel.Warning, null);
                    LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. starting dxdiag", LogLevel.Warning, null);

                    // Polls up to 40 times at 500 ms, about 20 seconds, blocking the calling
                    // thread. Once count reaches 0, parsing is skipped and 0.0 is returned.
                    do
                    {
                        LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. checking...", LogLevel.Warning, null);
                        Thread.Sleep(500);
                        count--;
                    } while (!File.Exists(dxdiagFile) && count > 0);
                }

                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. loop count " + count, LogLevel.Warning, null);
                // A file that already existed leaves count at 40, so parsing goes ahead.
                if (count != 0)
                {
                    
                    XmlNode dxv = null;
                    XmlNode dxd = null;
                    // A null XmlResolver stops the loader from fetching external DTDs or entities.
                    var doc = new XmlDocument { XmlResolver = null };
                    if (doc != null)
                    {
                        doc.Load(dxdiagFile);
                    }
                    else
                        Fail("doc is null");


                    if (doc != null && doc.InnerText != null)
                    {
                        dxd = doc.SelectSingleNode("//DxDiag");
                    }
                    else
                        Fail("doc.InnerText is null");

                    // Fail only logs, so a missing node makes the later null checks skip their
                    // lookups and leaves dxVersion at 0.0.
                    if (dxd != null && dxd.InnerText != null)
                    {
                        // The // prefix searches the whole document, not just the subtree under
                        // dxd.
                        dxv = dxd.SelectSingleNode("//DirectXVersion");
                    }
                    else
                        Fail("dxd or dxd.InnerText is null");

                    if (dxv != null && dxv.InnerText != null && dxv.InnerText.Split(' ').Length != 0)
                    {
                        // Takes the second space-separated token as an integer; for example, text
                        // "DirectX 12" gives 12.
                        dxVersion = System.Convert.ToInt32(dxv.InnerText.Split(' ')[1], CultureInfo.InvariantCulture);
                    }
                    else
                        Fail("dxv or dxv.InnerText is null or dxv.InnerText split == 0");
                }
            }
            catch (Exception e)
            {
                // Any exception, including a malformed file, is logged here and the method returns
                // 0.0.
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. Exception:" + e.Message + e.InnerException, LogLevel.Error, null);
            }
            return dxVersion;
        }

        /// <summary>
        /// Logs an error under the GetDxdiagVersion prefix without throwing, so the caller carries
        /// on.
        /// </summary>
        private static void Fail(string error_text)
        {
            LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDxdiagVersion. Exception: " + error_text, LogLevel.Error, null);
        }
    }
}
