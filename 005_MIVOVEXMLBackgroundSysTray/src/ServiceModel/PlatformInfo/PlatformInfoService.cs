/*
 * Reads platform facts through a new OneApp SystemInfoManager on every call and caches nothing:
 * the core family arrives as JSON and is deserialised into CoreFamilyInfo, while the platform ID
 * is passed through as a string.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;
using System;

namespace MIVOVEX.ML.BackgroundSysTray.ServiceModel.PlatformInfo
{
    public class PlatformInfoService : IPlatformInfoService
    {
        public CoreFamilyInfo GetCoreFamilyInfo()
        {
            CoreFamilyInfo coreInfo = null;
            try
            {
                if (coreInfo == null)
                {
                    coreInfo = JsonConvert.DeserializeObject<CoreFamilyInfo>(new OneApp.ZALSAREL.CoreLibrary.SystemInformation.SystemInfoManager().GetCoreFamilyInfo());
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from malformed JSON, is logged and null is
                // returned.
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetCoreFamilyInfo. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
            return coreInfo;
        }

        public string GetPlatformID()
        {
            string strId = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(strId))
                {
                    strId = new OneApp.ZALSAREL.CoreLibrary.SystemInformation.SystemInfoManager().GetPlatformID();
                }
            }
            catch (Exception ex)
            {
                // A failure leaves strId empty, so callers receive string.Empty instead of an
                // exception.
                LoggingServices.Instance.WriteLine<SystrayAppContext>($"GetPlatformID. Exception:{ex.Message}{ex.InnerException}", LogLevel.Error);
            }
            return strId;
        }
    }
}
