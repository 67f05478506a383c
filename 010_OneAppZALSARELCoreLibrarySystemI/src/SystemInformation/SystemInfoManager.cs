// The OneApp system information queries the tray's platform info service calls: a thin adapter
// over the tray's PlatformCapability and DisplayManager.
using MIVOVEX.ML.BackgroundSysTray.Display;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.SystemInformation
{
    public class SystemInfoManager
    {
        public string GetCoreFamilyInfo()
        {
            return JsonConvert.SerializeObject(new CoreFamilyInfo { CoreFamily = PlatformCapability.GetCoreFamily() });
        }

        /// <summary>
        /// The platform is named by the device ID of the maker's graphics adapter (the adapters are
        /// enumerated first when none are known yet).
        /// </summary>
        public string GetPlatformID()
        {
            if (DisplayManager.DisplayAdaptersList.Count == 0)
            {
                DisplayManager.EnumDisplayDevicesAsync(true);
            }
            return DisplayManager.GetIntelDeviceID();
        }
    }
}
