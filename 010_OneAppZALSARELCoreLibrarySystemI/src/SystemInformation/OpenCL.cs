// The OpenCL version of the maker's graphics adapter, read from the OpenCL ICD loader as the
// tray's OpenGL.cs reads OpenGL's: "0" when there is none.
using System;
using System.Runtime.InteropServices;
using System.Text;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using ML.CommonLibrary.Logging;

namespace OneApp.ZALSAREL.CoreLibrary.SystemInformation
{
    public static class OpenCL
    {
        private const uint CL_PLATFORM_VERSION = 0x0901;
        private const uint CL_PLATFORM_VENDOR = 0x0903;

        [DllImport("OpenCL.dll")]
        static extern int clGetPlatformIDs(uint numEntries, IntPtr[] platforms, out uint numPlatforms);

        [DllImport("OpenCL.dll")]
        static extern int clGetPlatformInfo(IntPtr platform, uint paramName, UIntPtr valueSize, byte[] value, out UIntPtr valueSizeRet);

        public static string GetVersion()
        {
            string version = "0";
            try
            {
                if (clGetPlatformIDs(0, null, out uint count) == 0 && count > 0)
                {
                    var platforms = new IntPtr[count];
                    clGetPlatformIDs(count, platforms, out count);
                    foreach (IntPtr platform in platforms)
                    {
                        // The version reads "OpenCL <major.minor> <vendor text>"; only the number is kept.
                        if (GetInfo(platform, CL_PLATFORM_VENDOR).Contains("Intel"))
                        {
                            string[] words = GetInfo(platform, CL_PLATFORM_VERSION).Split(' ');
                            if (words.Length > 1)
                            {
                                version = words[1];
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<PlatformInformation>("OpenCL: GetVersion. " + ex.Message + ex.InnerException, LogLevel.Warning, null);
            }
            return version;
        }

        private static string GetInfo(IntPtr platform, uint paramName)
        {
            var value = new byte[1024];
            if (clGetPlatformInfo(platform, paramName, (UIntPtr)value.Length, value, out UIntPtr size) != 0)
            {
                return string.Empty;
            }
            return Encoding.ASCII.GetString(value, 0, (int)size).TrimEnd('\0');
        }
    }
}
