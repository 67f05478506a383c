// The Vulkan version the Vulkan loader offers, read as the tray's OpenGL.cs reads OpenGL's: "0"
// when there is none.
using System;
using System.Runtime.InteropServices;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using ML.CommonLibrary.Logging;

namespace OneApp.ZALSAREL.CoreLibrary.SystemInformation
{
    public static class Vulkan
    {
        [DllImport("vulkan-1.dll")]
        static extern int vkEnumerateInstanceVersion(out uint apiVersion);

        public static string GetVersion()
        {
            string version = "0";
            try
            {
                if (vkEnumerateInstanceVersion(out uint apiVersion) == 0)
                {
                    // VK_MAKE_VERSION packs major in bits 22 and up, minor in 12..21, patch in 0..11.
                    version = (apiVersion >> 22) + "." + ((apiVersion >> 12) & 0x3ff) + "." + (apiVersion & 0xfff);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("Vulkan: GetVersion. " + ex.Message + ex.InnerException, LogLevel.Warning, null);
            }
            return version;
        }
    }
}
