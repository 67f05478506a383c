using System;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static partial class DisplayManager
    {
        private const int DISP_CHANGE_SUCCESSFUL = 0;

        /// <summary>
        /// Applies a device mode to the named display through the per-device settings call.
        /// </summary>
        private static DispModeError SetDisplayMode(string displayName, DEVMODE devMode, CDSFlags flags)
        {
            int result = NativeMethods.ChangeDisplaySettingsEx(displayName, ref devMode, IntPtr.Zero, flags, IntPtr.Zero);
            return result == DISP_CHANGE_SUCCESSFUL ? DispModeError.SUCCESS : DispModeError.FAILURE;
        }
    }
}
