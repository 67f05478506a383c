using System.Collections.Generic;
using System.Linq;
using ML.CommonLibrary.Model.Capture;

namespace ML.CommonLibrary.Util
{
    /// <summary>
    /// Video bitrates (in the units of CaptureConstants.BitrateList) that suit a capture size and
    /// frame rate: a higher resolution or more than 30 frames a second takes a higher bitrate.
    /// </summary>
    public static class CaptureBitrate
    {
        public static BitrateValues GetBitrateValues(uint width, uint height, uint fps)
        {
            bool highFps = fps > 30;
            BitrateValues values = new BitrateValues { minBitrate = CaptureConstants.Bitrate_2 };
            if (height <= CaptureConstants.Height720p)
            {
                values.defaultBitrate = (uint)(highFps ? CaptureConstants.Bitrate_8 : CaptureConstants.Bitrate_5);
                values.maxBitrate = CaptureConstants.Bitrate_15;
            }
            else if (height <= CaptureConstants.Height1080p)
            {
                values.defaultBitrate = (uint)(highFps ? CaptureConstants.Bitrate_15 : CaptureConstants.Bitrate_10);
                values.maxBitrate = CaptureConstants.Bitrate_30;
            }
            else if (height <= CaptureConstants.Height1440p)
            {
                values.defaultBitrate = (uint)(highFps ? CaptureConstants.Bitrate_20 : CaptureConstants.Bitrate_15);
                values.maxBitrate = CaptureConstants.Bitrate_45;
            }
            else
            {
                values.defaultBitrate = (uint)(highFps ? CaptureConstants.Bitrate_45 : CaptureConstants.Bitrate_30);
                values.maxBitrate = CaptureConstants.Bitrate_85;
            }
            return values;
        }

        /// <summary>
        /// The choices of CaptureConstants.BitrateList from the minimum to the maximum bitrate.
        /// </summary>
        public static IEnumerable<double> GetBitrateList(BitrateValues values)
        {
            return CaptureConstants.BitrateList.Where(x => x >= values.minBitrate && x <= values.maxBitrate).ToList();
        }
    }
}
