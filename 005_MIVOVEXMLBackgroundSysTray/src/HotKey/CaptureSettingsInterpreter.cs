/*
 * Converts stored capture-setting enums into the numbers a capture request carries. FPS members
 * become frames per second. Audio bitrate members become bits per second, each Kbs member times
 * 1000, so Bitrate_192Kbs gives 192000.
 */
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Capture;
using System.Windows;

namespace MIVOVEX.ML.BackgroundSysTray.HotKey
{
    public static class CaptureSettingsInterpreter
    {
        public static uint GetFPSFromEnum(FPSEnum e)
        {
            switch (e)
            {
                case FPSEnum.FPS_30: return 30;
                case FPSEnum.FPS_60: return 60;
                case FPSEnum.FPS_100: return 100;
                case FPSEnum.FPS_144: return 144;
                // Values outside the listed members fall back to 30, the same result as FPS_30.
                default: return 30;
            }
        }

        public static uint GetAudioBitrateFromEnum(AudioBitrateEnum e)
        {
            switch (e)
            {
                case AudioBitrateEnum.Bitrate_64Kbs: return 64000;
                case AudioBitrateEnum.Bitrate_96Kbs: return 96000;
                case AudioBitrateEnum.Bitrate_120Kbs: return 120000;
                case AudioBitrateEnum.Bitrate_128Kbs: return 128000;
                case AudioBitrateEnum.Bitrate_192Kbs: return 192000;
                case AudioBitrateEnum.Bitrate_224Kbs: return 224000;
                case AudioBitrateEnum.Bitrate_256Kbs: return 256000;
                case AudioBitrateEnum.Bitrate_288Kbs: return 288000;
                case AudioBitrateEnum.Bitrate_320Kbs: return 320000;
                // Unlisted values, such as an out-of-range number cast from a stored setting, fall
                // back to 128000, matching Bitrate_128Kbs.
                default: return 128000;
            }
        }
    }
}
