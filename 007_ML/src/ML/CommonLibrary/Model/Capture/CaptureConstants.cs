/*
 * Holds fixed capture values: a default 1280 by 720 frame, standard frame heights, one ladder of
 * video bitrate steps, and two ladders of audio bitrates for local and streaming use. The int
 * constants fill the double lists, and CaptureEnumConverter reuses DefaultWidth and DefaultHeight
 * for its 720 case and for its fallback.
 */
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Capture
{
    public sealed class CaptureConstants
    {
        /// <summary>
        /// These are const, so their values are copied into calling code at compile time, and
        /// changing one means rebuilding the callers too.
        /// </summary>
        public const int DefaultWidth = 1280;
        public const int DefaultHeight = 720;

        public const int Height720p = 720;
        public const int Height1080p = 1080;
        public const int Height1440p = 1440;
        public const int Height2160p = 2160;

        public const int Bitrate_2 = 2;
        public const int Bitrate_3 = 3;
        public const int Bitrate_5 = 5;
        public const int Bitrate_8 = 8;
        public const int Bitrate_10 = 10;
        public const int Bitrate_15 = 15;
        public const int Bitrate_20 = 20;
        public const int Bitrate_30 = 30;
        public const int Bitrate_45 = 45;
        public const int Bitrate_66 = 66;
        public const int Bitrate_85 = 85;

        /// <summary>
        /// readonly only stops the field from being reassigned; the list contents can still be
        /// changed, and every user shares this one instance. It has eleven entries, rising from 2
        /// to 85.
        /// </summary>
        public static readonly List<double> BitrateList = new List<double>() { Bitrate_2, Bitrate_3, Bitrate_5, Bitrate_8,
                                                                                 Bitrate_10, Bitrate_15, Bitrate_20, Bitrate_30, Bitrate_45, Bitrate_66, Bitrate_85 };

        public const int AudioBitrate_Default = 0;
        public const int AudioBitrate_64 = 64;
        public const int AudioBitrate_96 = 96;
        public const int AudioBitrate_128 = 128;
        public const int AudioBitrate_160 = 160;
        public const int AudioBitrate_192 = 192;
        public const int AudioBitrate_224 = 224;
        public const int AudioBitrate_256 = 256;
        public const int AudioBitrate_288 = 288;
        public const int AudioBitrate_320 = 320;

        /// <summary>
        /// Begins with AudioBitrate_Default, which is 0, followed by nine rising values from 64 to
        /// 320.
        /// </summary>
        public static readonly List<double> LocalAudioBitrateList = new List<double>() { AudioBitrate_Default, AudioBitrate_64, AudioBitrate_96, AudioBitrate_128,
                                                                                 AudioBitrate_160, AudioBitrate_192, AudioBitrate_224, AudioBitrate_256, AudioBitrate_288, AudioBitrate_320 };

        /// <summary>
        /// Streaming offers just two choices: 0 (the default entry) and 128.
        /// </summary>
        public static readonly List<double> StreamingAudioBitrateList = new List<double>() { AudioBitrate_Default, AudioBitrate_128 };
        
        public const int VMDelayInMs = 100;
    }
}
