/*
 * Serializable pieces of a display's state: the current mode or an offered one, and the adaptive
 * sync, display processing, quantization range, aspect ratio and collage settings. Several of them
 * pair a Supported flag with the current value.
 */
using System;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    [Serializable]
    public class DisplayModePayload
    {
        public string DeviceName { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int RefreshRate { get; set; }

        /// <summary>
        /// The refresh rate with "i" for interlaced or "p" for progressive, e.g. "60p".
        /// </summary>
        public string RefreshRateLabel { get; set; }

        public bool Interlaced { get; set; }

        public DCRotation Orientation { get; set; }

        /// <summary>
        /// PortraitMode is a separate bool next to Orientation; nothing here ties the two together.
        /// </summary>
        public bool PortraitMode { get; set; }

        public DCScaling Scaling { get; set; }

        /// <summary>
        /// SupportedScaling is a ScalingType while Scaling is a DCScaling, so these are two
        /// different enums.
        /// </summary>
        public ScalingType SupportedScaling { get; set; }

        public bool IsCustom { get; set; }

        public bool IsRecommended { get; set; }
    }

    [Serializable]
    public class AdaptiveSyncPayload
    {
        public AdaptiveSync Values { get; set; }
    }

    [Serializable]
    public class DisplayProcessingPayload
    {
        public bool Supported { get; set; }

        public bool Enabled { get; set; }
    }

    [Serializable]
    public class QuantizationRangePayload
    {
        public bool Supported { get; set; }

        public QRange CurrentQRange { get; set; }
    }

    [Serializable]
    public class AspectRatioPayload
    {
        public bool Supported { get; set; }

        public AspectRatioFlags CurrentRatio { get; set; }

        public AspectRatioFlags SupportedRatios { get; set; }
    }

    /// <summary>
    /// Collage (one picture over several displays): whether it is on and whether it can be.
    /// </summary>
    [Serializable]
    public class CollageModePayload
    {
        /// <summary>
        /// Leaves both flags false and lets a serializer build the object before setting its
        /// properties.
        /// </summary>
        public CollageModePayload()
        {
        }

        /// <summary>
        /// Sets Enabled only, so Available stays false: new CollageModePayload(true) is enabled but
        /// not available.
        /// </summary>
        public CollageModePayload(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; set; }

        public bool Available { get; set; }
    }

    /// <summary>
    /// Has no members, so it serializes as {}.
    /// </summary>
    [Serializable]
    public class CollageMonitorDeviceNamePayload
    {
    }
}
