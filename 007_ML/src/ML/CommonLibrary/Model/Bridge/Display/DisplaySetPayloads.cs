/*
 * One sealed request class per display setting, each built on BaseDisplaySetMode with the device
 * name and its own values. Most constructors fix the DiplayPayloadType, so the receiver can switch
 * on Type and cast to the matching class. DisplaySetAdaptiveSyncPayload and DisplaySetColorPayload
 * take the type from the caller instead, because each serves more than one setting.
 */
using System;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    [Serializable]
    public sealed class DisplaySetModeResolutionPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Sets Type to Resolution: (name, 1920, 1080, 60) asks for 1920 by 1080 at 60. It has no
        /// interlaced flag, unlike the refresh rate request.
        /// </summary>
        public DisplaySetModeResolutionPayload(string deviceName, int width, int height, int refreshRate)
            : base(DiplayPayloadType.Resolution, deviceName)
        {
            Width = width;
            Height = height;
            RefreshRate = refreshRate;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public int RefreshRate { get; set; }
    }

    [Serializable]
    public sealed class DisplaySetModeRefreshRatePayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Changes the refresh rate alone, together with the interlaced choice; Type is
        /// RefreshRate.
        /// </summary>
        public DisplaySetModeRefreshRatePayload(string deviceName, int refreshRate, bool interlaced)
            : base(DiplayPayloadType.RefreshRate, deviceName)
        {
            RefreshRate = refreshRate;
            Interlaced = interlaced;
        }

        public int RefreshRate { get; set; }

        public bool Interlaced { get; set; }
    }

    [Serializable]
    public sealed class DisplaySetModeOrientationPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is Orientation, and the angle comes as a DCRotation value.
        /// </summary>
        public DisplaySetModeOrientationPayload(string deviceName, DCRotation orientation)
            : base(DiplayPayloadType.Orientation, deviceName)
        {
            Orientation = orientation;
        }

        public DCRotation Orientation { get; set; }
    }

    [Serializable]
    public sealed class DisplaySetScalingPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is Scaling; the property is named Scale here but Scaling in DisplayModePayload.
        /// </summary>
        public DisplaySetScalingPayload(string deviceName, DCScaling scale)
            : base(DiplayPayloadType.Scaling, deviceName)
        {
            Scale = scale;
        }

        public DCScaling Scale { get; set; }
    }

    [Serializable]
    public sealed class DisplaySetAspectRatioPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is AspectRatio, with the ratio given as an AspectRatioFlags value.
        /// </summary>
        public DisplaySetAspectRatioPayload(string deviceName, AspectRatioFlags value)
            : base(DiplayPayloadType.AspectRatio, deviceName)
        {
            Value = value;
        }

        public AspectRatioFlags Value { get; set; }
    }

    [Serializable]
    public sealed class DisplaySetQuantizationRangePayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is QuantizationRange, and Range is a QRange value.
        /// </summary>
        public DisplaySetQuantizationRangePayload(string deviceName, QRange range)
            : base(DiplayPayloadType.QuantizationRange, deviceName)
        {
            Range = range;
        }

        public QRange Range { get; set; }
    }

    [Serializable]
    public sealed class DisplaySetDisplayProcessingPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is DisplayProcessing; Enable carries the wanted on or off state.
        /// </summary>
        public DisplaySetDisplayProcessingPayload(string deviceName, bool enable)
            : base(DiplayPayloadType.DisplayProcessing, deviceName)
        {
            Enable = enable;
        }

        public bool Enable { get; set; }
    }

    /// <summary>
    /// Type is AdaptiveSync, AdaptiveSyncHighFPS or AdaptiveSyncLowFPS.
    /// </summary>
    [Serializable]
    public sealed class DisplaySetAdaptiveSyncPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// The constructor does not check the type, so any DiplayPayloadType is stored as given.
        /// The caller must pick one of the three adaptive sync kinds.
        /// </summary>
        public DisplaySetAdaptiveSyncPayload(DiplayPayloadType type, string deviceName, AdaptiveSync values)
            : base(type, deviceName)
        {
            Values = values;
        }

        public AdaptiveSync Values { get; set; }
    }

    /// <summary>
    /// Type is Brightness or Contrast; both sets of values go to the driver together.
    /// </summary>
    [Serializable]
    public sealed class DisplaySetColorPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// As with adaptive sync, the type is stored unchecked. A caller passing Brightness or
        /// Contrast sends the whole color element collection either way.
        /// </summary>
        public DisplaySetColorPayload(DiplayPayloadType type, string deviceName, DisplayColorElementsCollection element)
            : base(type, deviceName)
        {
            Element = element;
        }

        public DisplayColorElementsCollection Element { get; set; }
    }

    [Serializable]
    public sealed class DisplayHueSaturationPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is HueSaturation; hue and saturation travel together as floats.
        /// </summary>
        public DisplayHueSaturationPayload(string deviceName, float hue, float saturation)
            : base(DiplayPayloadType.HueSaturation, deviceName)
        {
            Hue = hue;
            Saturation = saturation;
        }

        public float Hue { get; set; }

        public float Saturation { get; set; }
    }

    [Serializable]
    public sealed class DisplayYCbCrPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is YCbCr; the bool gives the wanted state.
        /// </summary>
        public DisplayYCbCrPayload(string deviceName, bool yCbCr)
            : base(DiplayPayloadType.YCbCr, deviceName)
        {
            YCbCr = yCbCr;
        }

        public bool YCbCr { get; set; }
    }

    [Serializable]
    public sealed class DisplayColorAccuracyPayload : BaseDisplaySetMode
    {
        /// <summary>
        /// Type is ColorAccuracy; the bool gives the wanted state.
        /// </summary>
        public DisplayColorAccuracyPayload(string deviceName, bool colorAccuracy)
            : base(DiplayPayloadType.ColorAccuracy, deviceName)
        {
            ColorAccuracy = colorAccuracy;
        }

        public bool ColorAccuracy { get; set; }
    }
}
