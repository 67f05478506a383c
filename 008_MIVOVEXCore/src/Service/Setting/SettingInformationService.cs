/*
 * Builds a setting's name, description and help texts by finding translation ids by name. Each
 * setting type maps to a text stem, and candidate keys are SettingInfo_ plus the stem plus a
 * suffix, tried in order until one exists. InitializeComponent must run first, because it fills
 * the name-to-id table that every lookup reads. Types without a stem get empty information and no
 * help. Whether help is offered depends on the same What-text lookup that GetHelpAsync uses.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Service.Localization;
using ML.CommonLibrary.Model.System;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Setting
{
    /// <summary>
    /// A setting's texts are the SettingInfo_ translations of its type: SettingInfo_X (or _Title)
    /// is its name, _Detail (_Desc, _Details) its row description, and for help _Description
    /// (_ToolTip) the popup text with the _What_Description and _Why_Description headings. A
    /// setting with a What text has help. The help has no images ("none").
    /// </summary>
    public class SettingInformationService : ISettingInformationService
    {
        /// <summary>
        /// Passed for both images of every SettingHelp.
        /// </summary>
        private const string NoImage = "none";

        // The part X of SettingInfo_X for each setting type that has texts.
        private static readonly Dictionary<SettingType, string> TextNames = new Dictionary<SettingType, string>
        {
            { SettingType.Display_refresh_rate, "Display_Refresh_Rate" },
            { SettingType.Display_resolution, "Display_Resolution" },
            { SettingType.Display_Panel, "Display_Panel" },
            { SettingType.Display_rotation, "Display_Rotation" },
            { SettingType.Display_scale, "Display_Scale" },
            { SettingType.Display_Extend_Multiple_Displays, "Display_Extend_Multiple_Display" },
            { SettingType.Display_Aspect_Ratio, "Display_Aspect_Ratio" },
            { SettingType.Display_Display_Processing, "Display_Display_Processing" },
            { SettingType.Display_AdaptiveSync, "Display_Adaptive_Sync" },
            { SettingType.Display_AdaptiveSyncHighFPS, "Display_Adaptive_Sync_HighFPS" },
            { SettingType.Display_AdaptiveSyncLowFPS, "Display_Adaptive_Sync_LowFPS" },
            { SettingType.Display_CFPS, "Display_CFPS" },
            { SettingType.Display_Quantization_Range, "Display_Display_Quantization_Range" },
            { SettingType.Display_Collage_Mode, "Display_Collage_Mode" },
            { SettingType.Display_color_brightness, "Display_Brightness_Level" },
            { SettingType.DisplayColor_BrightnessLevelToggle, "Display_Brightness_Level_Toggle" },
            { SettingType.DisplayColor_BrightnessLevel_All, "Display_Brightness_Level" },
            { SettingType.DisplayColor_ContrastLevelToggle, "Display_Contrast_Level_Toggle" },
            { SettingType.DisplayColor_Contrast_All, "Display_Contrast" },
            { SettingType.DisplayColor_Hue, "Display_Hue" },
            { SettingType.DisplayColor_Saturation, "Display_Saturation" },
            { SettingType.DisplayColor_ColorAccuracy, "Display_ColorAccuracy" },
            { SettingType.DisplayColor_LocalAdaptiveContrastEnhancement, "Display_Color_LACE" },
            { SettingType.DisplayColor_YCbCr, "Display_YCbCr" },
            { SettingType.Video_film_detection, "Video_FilmMode" },
            { SettingType.Video_skin_tone_enhance_enabled, "Video_SkinTone" },
            { SettingType.Video_skin_tone_enhance, "Video_SkinTone_Range" },
            { SettingType.Video_color_correction_enabled, "Color_Correction" },
            { SettingType.Video_brightness, "Video_Brightness" },
            { SettingType.Video_contrast, "Video_Contrast" },
            { SettingType.Video_hue, "Video_Hue" },
            { SettingType.Video_saturation, "Video_Saturation" },
            { SettingType.Video_noise_enabled, "Video_Noise" },
            { SettingType.Video_noise, "Video_Noise_Range" },
            { SettingType.Video_sharpness_enabled, "Video_Sharpness" },
            { SettingType.Video_sharpness, "Video_Sharpness_Range" },
            { SettingType.Video_total_color_correction_enabled, "Video_Total_Color_Correction" },
            { SettingType.Video_red_intensity, "Video_Red_Intensity" },
            { SettingType.Video_cyan_intensity, "Video_Cyan_Intensity" },
            { SettingType.Video_magenta_intensity, "Video_Magenta_Intensity" },
            { SettingType.Video_yellow_intensity, "Video_Yellow_Intensity" },
            { SettingType.Video_blue_intensity, "Video_Blue_Intensity" },
            { SettingType.Video_green_intensity, "Video_Green_Intensity" },
            { SettingType.Video_contrast_enhancement_enabled, "Video_Contrast_Enhancement" },
            { SettingType.Video_contrast_enhancement, "Video_Contrast_Enhancement_Range" },
            { SettingType.Video_input_range, "Video_Input_Range" },
            { SettingType.Global_optimize_all, "OptimizeAllPrograms" },
            { SettingType.Global_anti_aliasing, "AntiAliasing" },
            { SettingType.Global_anti_aliasing_type, "AntiAliasingType" },
            { SettingType.Global_anisotropic_filtering, "AnisotropicFiltering" },
            { SettingType.Global_anisotropic_filtering_level, "AnisotropicFilteringLevel" },
            { SettingType.Global_texture_filtering, "TextureFiltering" },
            { SettingType.Global_texture_filtering_mode, "TextureFilteringMode" },
            { SettingType.Global_adaptive_tessellation, "AdaptiveTessellation" },
            { SettingType.Global_vertical_sync, "VerticalSync" },
            { SettingType.Global_frame_pacing, "FramePacing" },
            { SettingType.Global_Pixel_Scaling_Mode, "Pixel_Scaling" },
            { SettingType.Power_power_plans, "Power_PowerPlans" },
            { SettingType.Power_panel_self_refresh, "Power_PanelSelfRefresh" },
            { SettingType.Power_display_power_saving, "Power_DisplayPowerSaving" },
            { SettingType.Power_power_efficiency, "Power_PowerEfficiency" },
            { SettingType.Power_enhanced_power_saving, "Power_EnhancedPowerSaving" },
            { SettingType.Power_adaptive_brightness, "Power_AdaptiveBrightness" },
            { SettingType.Power_EBLG, "Power_ExtendLifeForGaming" },
            { SettingType.Power_DRRS, "Power_DRRS" },
            { SettingType.Titan_EnableMouse, "Capture_EnableMouse" },
            { SettingType.Titan_VideoResolution, "Capture_Resolution" },
            { SettingType.Titan_Bitrate, "Capture_Bitrate" },
            { SettingType.Titan_FPS, "Capture_FPS" },
            { SettingType.Titan_EnableStreaming, "Capture_EnableStreaming" },
            { SettingType.Titan_StreamURL, "Capture_StreamURL" },
            { SettingType.Titan_FolderPath, "Capture_FolderLocation" },
            { SettingType.Titan_FileName, "Capture_FileName" },
            { SettingType.Titan_FileType, "Capture_FileType" },
            { SettingType.Titan_EnableAudioCapture, "Capture_EnableAudioCapture" },
            { SettingType.Titan_AudioBitrate, "Capture_AudioBitrate" },
            { SettingType.Titan_TypeOfCapture, "Capture_CaptureContent" },
            { SettingType.Titan_TypeOfStream, "Capture_StreamToLocation" },
        };

        // The colour of each colour-intensity setting, whose one-word name is SettingInfo_Video_<Colour>_OneWord_Intensity.
        private static readonly Dictionary<SettingType, string> Colors = new Dictionary<SettingType, string>
        {
            { SettingType.Video_red_intensity, "Red" },
            { SettingType.Video_cyan_intensity, "Cyan" },
            { SettingType.Video_magenta_intensity, "Magenta" },
            { SettingType.Video_yellow_intensity, "Yellow" },
            { SettingType.Video_blue_intensity, "Blue" },
            { SettingType.Video_green_intensity, "Green" },
        };

        /// <summary>
        /// Maps translation name to id, filled by InitializeComponent and matched ignoring case.
        /// </summary>
        private Dictionary<string, TranslationId> _texts;

        /// <summary>
        /// Walks every TranslationId value once. The ContainsKey guard keeps the first id when two
        /// enum members give the same name text, as aliased values do, or when names differ only in
        /// case. This way Add never throws on a duplicate.
        /// </summary>
        public void InitializeComponent()
        {
            _texts = new Dictionary<string, TranslationId>(StringComparer.OrdinalIgnoreCase);
            foreach (TranslationId id in Enum.GetValues(typeof(TranslationId)))
            {
                string name = id.ToString();
                if (name.StartsWith("SettingInfo_", StringComparison.Ordinal) && !_texts.ContainsKey(name))
                {
                    _texts.Add(name, id);
                }
            }
        }

        /// <summary>
        /// Types missing from TextNames get an information object holding only the setting's
        /// identifier, an empty string and false for help.
        /// </summary>
        public Task<SettingInformation> GetInformationAsync(ISetting setting)
        {
            if (!TextNames.TryGetValue(setting.Type, out string x))
            {
                return Task.FromResult(new SettingInformation(setting.Identifier, string.Empty, false));
            }

            // The name is the bare stem key, or failing that stem plus _Title. When neither
            // exists, name stays null.
            TranslatedText name = Find(x, "", "_Title");
            // Description keys are tried as _Detail, then _Desc, then _Details, and the first that
            // exists wins; if none exists, the Empty translation id is used. For VerticalSync the
            // first key tried is SettingInfo_VerticalSync_Detail.
            TranslatedText detail = Find(x, "_Detail", "_Desc", "_Details") ?? TranslationId.Empty;
            // hasHelp is true exactly when GetHelpAsync would find a What text for this type.
            bool hasHelp = WhatText(setting) != null;
            // Colour-intensity settings also carry a one-word name and their colour. For
            // Video_red_intensity the key is SettingInfo_Video_Red_OneWord_Intensity and the
            // colour is Red.
            if (Colors.TryGetValue(setting.Type, out string color))
            {
                return Task.FromResult(new SettingInformation(name, detail, Find("Video_" + color + "_OneWord_Intensity", ""), color, hasHelp));
            }
            return Task.FromResult(new SettingInformation(name, detail, hasHelp));
        }

        /// <summary>
        /// Returns null for types without a stem. Otherwise each missing popup text becomes the
        /// Empty translation, except the name, which may stay null.
        /// </summary>
        public Task<SettingHelp> GetHelpAsync(ISetting setting)
        {
            if (!TextNames.TryGetValue(setting.Type, out string x))
            {
                return Task.FromResult<SettingHelp>(null);
            }

            TranslatedText name = Find(x, "", "_Title");
            // Prefers the long _Description text, then the tooltip spellings, and last falls back
            // to the row description keys.
            TranslatedText description = Find(x, "_Description", "_ToolTip", "_Tooltip", "_Detail", "_Desc") ?? TranslationId.Empty;
            TranslatedText what = WhatText(setting) ?? TranslationId.Empty;
            // The Why text has a single key: the stem plus _Why_Description.
            return Task.FromResult(new SettingHelp(name, description, what, Find(x, "_Why_Description") ?? TranslationId.Empty, NoImage, NoImage));
        }

        /// <summary>
        /// Reached only after TextNames.TryGetValue has succeeded, because this indexer throws
        /// KeyNotFoundException for a type without a stem.
        /// </summary>
        private TranslatedText WhatText(ISetting setting)
        {
            string x = TextNames[setting.Type];
            if (setting.Type == SettingType.Display_Panel)
            {
                // The panel's help names Combine (collage) from the 11th generation on.
                IAllInitializationService initialization = ServiceLocator.GetService<IAllInitializationService>();
                // With no registered initialization service, the Gen9 text is used. Otherwise the
                // reported core family is compared with Gen11 by enum order, so later families
                // also get the Gen11 text.
                bool gen11 = initialization != null && initialization.GetCoreFamily() >= CoreFamily.Gen11;
                return Find(x, gen11 ? "_What_Description_Gen11" : "_What_Description_Gen9");
            }
            return Find(x, "_What_Description");
        }

        /// <summary>
        /// Forms SettingInfo_ plus x plus each suffix in the given order and returns the first key
        /// found; an empty suffix tries the bare key. No match gives null, which callers replace
        /// where they need a value.
        /// </summary>
        private TranslatedText Find(string x, params string[] suffixes)
        {
            foreach (string suffix in suffixes)
            {
                if (_texts.TryGetValue("SettingInfo_" + x + suffix, out TranslationId id))
                {
                    return TranslatedText.FromId(id);
                }
            }
            return null;
        }
    }
}
