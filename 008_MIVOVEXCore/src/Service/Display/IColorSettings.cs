using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using static ML.CommonLibrary.Model.Display.DisplayColorElementsEnums;

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// Color settings for a single display, each with a combined value and per-channel values for
    /// brightness and contrast.
    /// </summary>
    public interface IColorSettings : IDisplaySettings
    {
        int DBId { get; }

        DisplayColorElementsEnums DisplayColorType { get; }

        DisplayColorFeatureData ColorFeatures { get; set; }

        /// <summary>
        /// Only the combined brightness and the per-channel brightness and contrast values are
        /// writable here; the other color values are read-only.
        /// </summary>
        float BrightnessLevel_All { get; set; }

        float Contrast_All { get; }

        float Hue { get; }

        float Saturation { get; }

        bool ColorAccuracy { get; }

        bool YCbCr { get; }

        string MonitorName { get; }

        bool LocalAdaptiveContrastEnhancement { get; }

        bool QuantizationRange { get; }

        int ColorDepth { get; }

        int ColorOutput { get; }

        /// <summary>
        /// Gets or sets the red setting for brightness.
        /// </summary>
        float BrightnessLevel_Red { get; set; }

        /// <summary>
        /// gets or sets the green setting for brightness
        /// </summary>
        float BrightnessLevel_Green { get; set; }

        /// <summary>
        /// gets or sets the blue setting for brightness
        /// </summary>
        float BrightnessLevel_Blue { get; set; }

        /// <summary>
        /// Per-channel brightness toggle that sits beside the combined level.
        /// </summary>
        bool BrightnessLevelRGBToggle { get; set; }

        /// <summary>
        /// Gets or sets the red setting for contrast.
        /// </summary>
        float ContrastLevel_Red { get; set; }

        /// <summary>
        /// gets or sets the green setting for contrast
        /// </summary>
        float ContrastLevel_Green { get; set; }

        /// <summary>
        /// gets or sets the blue setting for contrast
        /// </summary>
        float ContrastLevel_Blue { get; set; }

        /// <summary>
        /// Per-channel contrast toggle that sits beside the combined level.
        /// </summary>
        bool ContrastLevelRGBToggle { get; set; }
    }
}
