/*
 * Exposes the general settings of one display as an ISettingContainer: refresh rate, resolution,
 * rotation, scaling, aspect ratio, position, colour features and state flags.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Service.Display;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace MIVOVEX.Core.Service.Display
{
    public interface IDisplayGeneralSettings : IDisplaySettings
    {
        RefreshRateSetting RefreshRate { get; }

        DCRotation Rotation { get; }

        DCScaling Scale { get; }

        ResolutionSetting Resolution { get; }

        AspectRatioFlags AspectRatio { get; }

        ExtendedMultipleDisplays ExtendedMultipleDisplay { get; }

        bool DisplayProcessing { get; }

        bool CollageMode { get; }

        QRange CurrentQRange { get; }

        bool IgnoreHotPlugs { get; }

        /// <summary>
        /// XPosition and YPosition are read-only, while Primary, Active, Wireless and IntelAdapter
        /// can also be set.
        /// </summary>
        double XPosition { get; }

        bool Primary { get; set; }

        double YPosition { get; }

        bool Active { get; set; }

        bool Wireless { get; set; }

        bool IntelAdapter { get; set; }

        /// <summary>
        /// RefreshRateSetting and ScalingSetting hold ISetting objects next to the typed
        /// RefreshRate and Scale values above.
        /// </summary>
        ISetting RefreshRateSetting { get; set; }

        ISetting ScalingSetting { get; set; }

        string MonitorType { get; }

        string Core { get; }

        string OpMode { get; set; }

        DisplayColorFeatureData ColorFeatures { get; set; }

        CustomScaling CustomScaling { get; set; }
    }
}
