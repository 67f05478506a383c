// The video customization reads the tray's video start-up records: the adaptive contrast (ACE) and
// skin tone (STE) switches the tray's VideoFeatures keeps under MediaKeys.
using MIVOVEX.ML.BackgroundSysTray;

namespace IGCC.OneApp.CoreLibrary.Customization
{
    public static class VideoCustomization
    {
        public static int EnableACEValueInRegistry()
        {
            return ReadMediaKey("EnableACE");
        }

        public static int EnableSTEValueInRegistry()
        {
            return ReadMediaKey("EnableSTE");
        }

        /// <summary>
        /// The DWORD value, 0 when it is not set.
        /// </summary>
        private static int ReadMediaKey(string keyName)
        {
            object value = RegistryService.ReadHKLM("MediaKeys", keyName, true);
            return value == null ? 0 : (int)value;
        }
    }
}
