/*
 * Declares a video setting container holding color, sharpness, noise, skin tone and per-color
 * intensity values, with an enabled flag for most groups, plus film detection and the input range.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Settings;

namespace MIVOVEX.Core.Service.Video
{
    public interface IVideoSettings : ISettingContainer
    {
        bool StandardColorCorrectionEnabled { get; }
        float Brightness { get; }
        float Contrast { get; }
        float Hue { get; }
        float Saturation { get; }
        bool SharpnessEnabled { get; }
        float Sharpness { get; }
        bool NoiseReductionEnabled { get; }
        float NoiseReduction { get; }
        bool SkinToneEnhancementEnabled { get; }
        /// <summary>
        /// Skin tone, the six color intensities, film detection and contrast enhancement have
        /// setters. Brightness, contrast, hue, saturation, sharpness and noise reduction are
        /// read-only.
        /// </summary>
        float SkinToneEnhancement { get; set; }
        bool TotalColorCorrectionEnabled { get; }
        float RedIntensity { get; set; }
        float CyanIntensity { get; set; }
        float MagentaIntensity { get; set; }
        float YellowIntensity { get; set; }
        float BlueIntensity { get; set; }
        float GreenIntensity { get; set; }
        bool FilmDetection { get; set; }
        bool ContrastEnhancementEnabled { get; set; }
        float ContrastEnhancement { get; set; }
        VideoInputRangeEnum InputRange { get; }
    }
}
