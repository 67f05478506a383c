/*
 * Enumerations of the capture and streaming choices: frame rate, audio bitrate, resolution, file
 * type, capture type, stream type and stream provider.
 */
namespace ML.CommonLibrary.Model.Capture
{
    /// <summary>
    /// Capture choices; CaptureEnumConverter turns each into its concrete setting.
    /// </summary>
    public enum FPSEnum
    {
        e30,
        e60,
        e100,
        e144,
        /// <summary>
        /// Each FPS_ name is an alias that shares its value with an e name, so FPS_60 equals e60,
        /// which is 1.
        /// </summary>
        FPS_30 = e30,
        FPS_60 = e60,
        FPS_100 = e100,
        FPS_144 = e144
    }

    public enum AudioBitrateEnum
    {
        e64,
        e96,
        e120,
        e128,
        e192,
        e224,
        e256,
        e288,
        e320,
        /// <summary>
        /// The same aliasing applies here: Bitrate_128Kbs equals e128, which is 3.
        /// </summary>
        Bitrate_64Kbs = e64,
        Bitrate_96Kbs = e96,
        Bitrate_120Kbs = e120,
        Bitrate_128Kbs = e128,
        Bitrate_192Kbs = e192,
        Bitrate_224Kbs = e224,
        Bitrate_256Kbs = e256,
        Bitrate_288Kbs = e288,
        Bitrate_320Kbs = e320
    }

    public enum VideoResolutionEnum
    {
        e720,
        e1080,
        e1440,
        e2160
    }

    public enum VideoFileTypeEnum
    {
        FLV,
        MP4
    }

    public enum TypeofCapture
    {
        Local
    }

    public enum TypeofStream
    {
        RTMP,
        RTMPS
    }

    public enum StreamProvider
    {
        Twitch,
        Mixer
    }
}
