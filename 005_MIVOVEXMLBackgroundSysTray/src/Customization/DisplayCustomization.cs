using Microsoft.Win32;

namespace MIVOVEX.ML.BackgroundSysTray.Customization
{
    /// <summary>
    /// Display settings the system maker may turn off through the graphics driver's registry key.
    /// </summary>
    public static class DisplayCustomization
    {
        /// <summary>
        /// True when the driver key's DisableRotation value is 1.
        /// </summary>
        public static bool DisableRotation()
        {
            return RegistryService.GetRegDriverInfo<int>("DisableRotation", RegistryValueKind.DWord) == 1;
        }
    }
}
