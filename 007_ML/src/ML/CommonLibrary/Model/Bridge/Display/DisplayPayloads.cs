/*
 * The display report sent to the front end, and the base for set requests.
 * DisplayPayloadCollection holds one DisplayPayload per display, with its modes and feature
 * settings. Each set request derives from BaseDisplaySetMode, whose DiplayPayloadType says which
 * subclass and setting it carries.
 */
using System;
using System.Collections.Generic;
using ML.CommonLibrary.Model.System;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    /// <summary>
    /// Which display setting a set payload carries; the tray picks the driver call by it.
    /// </summary>
    public enum DiplayPayloadType
    {
        /// <summary>
        /// Values follow position from 0: Resolution is 0 and AspectRatio is 14. Inserting a member
        /// shifts every later number that a caller has stored or sent.
        /// </summary>
        Resolution,
        RefreshRate,
        Orientation,
        Scaling,
        Brightness,
        Contrast,
        HueSaturation,
        YCbCr,
        ColorAccuracy,
        AdaptiveSync,
        AdaptiveSyncHighFPS,
        AdaptiveSyncLowFPS,
        DisplayProcessing,
        QuantizationRange,
        AspectRatio
    }

    /// <summary>
    /// This enum and CFPS_State have no members, so they hold only 0 or a cast number.
    /// </summary>
    public enum ApplyDriverSettings
    {
    }

    public enum CFPS_State
    {
    }

    /// <summary>
    /// The interface exposes Type as read-only; BaseDisplaySetMode adds a public setter.
    /// </summary>
    public interface IDisplayPayload
    {
        DiplayPayloadType Type { get; }
    }

    /// <summary>
    /// Base of the payloads that set one thing on one display.
    /// </summary>
    [Serializable]
    public class BaseDisplaySetMode : IDisplayPayload
    {
        /// <summary>
        /// This is the only constructor, so every instance is given its type and device name.
        /// Subclasses pass a fixed type, except the adaptive sync and color ones.
        /// </summary>
        public BaseDisplaySetMode(DiplayPayloadType type, string deviceName)
        {
            Type = type;
            DeviceName = deviceName;
        }

        public DiplayPayloadType Type { get; set; }

        public string DeviceName { get; set; }
    }

    /// <summary>
    /// The displays as the tray reports them to the front end.
    /// </summary>
    [Serializable]
    public class DisplayPayloadCollection : BaseBridgeModel
    {
        public bool DisplayAvailable { get; set; }

        public List<DisplayPayload> DisplayPayloads { get; set; }
    }

    [Serializable]
    public class DisplayPayload
    {
        public int DeviceId { get; set; }

        public uint DeviceGUID { get; set; }

        public string MonitorName { get; set; }

        public string MonitorType { get; set; }

        public string OSDeviceName { get; set; }

        public string HWVendorID { get; set; }

        public string HWDeviceID { get; set; }

        public string HWRevisionID { get; set; }

        public CoreFamily Core { get; set; }

        public string OpMode { get; set; }

        public bool Primary { get; set; }

        public bool Active { get; set; }

        public bool Wireless { get; set; }

        public bool Removable { get; set; }

        public bool IntelAdapter { get; set; }

        public bool DisableRotation { get; set; }

        /// <summary>
        /// Together with YPosition, this is the display's place; DisplaySetNewPosition uses the
        /// same X and Y pair.
        /// </summary>
        public int XPosition { get; set; }

        public int YPosition { get; set; }

        public DisplayColorFeatureData ColorFeatures { get; set; }

        public CollageModePayload CollageMode { get; set; }

        public DisplayModePayload CurrentDisplayMode { get; set; }

        public List<DisplayModePayload> Modes { get; set; }

        public AdaptiveSyncPayload AdaptiveSync { get; set; }

        public DisplayProcessingPayload DisplayProcessing { get; set; }

        public QuantizationRangePayload QuantizationRange { get; set; }

        public AspectRatioPayload AspectRatio { get; set; }
    }
}
