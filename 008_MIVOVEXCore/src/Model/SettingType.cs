/*
 * Names every individual setting the app tracks, grouped by prefix into display, display colour,
 * video, global graphics, application, power and Titan groups.
 * ICaptureService.IgnoreTelemetryForSetting takes one of these values to pick the setting it acts
 * on. No member has an explicit value, so each is numbered by its position starting at 0.
 * Inserting, removing or reordering a member renumbers every member after it.
 */
namespace MIVOVEX.Core.Model
{
    public enum SettingType
    {
        Display_refresh_rate,
        Display_resolution,
        Display_Panel,
        Display_rotation,
        Display_scale,
        Display_Custom_Scaling,
        Display_Extend_Multiple_Displays,
        Display_Aspect_Ratio,
        Display_Display_Processing,
        Display_AdaptiveSync,
        Display_AdaptiveSyncHighFPS,
        Display_AdaptiveSyncLowFPS,
        Display_CFPS,
        Display_Quantization_Range,
        Display_Ignore_Hot_Plug,
        Display_Collage_Mode,

        /// <summary>
        /// Brightness and contrast each have a toggle member, then an all-channel value, then
        /// separate red, green and blue values. This matches the RGB toggle and per-channel
        /// properties of IColorSettings.
        /// </summary>
        Display_color_brightness,
        DisplayColor_BrightnessLevelToggle,
        DisplayColor_BrightnessLevel_All,
        DisplayColor_BrightnessLevel_Red,
        DisplayColor_BrightnessLevel_Green,
        DisplayColor_BrightnessLevel_Blue,

        DisplayColor_ContrastLevelToggle,
        DisplayColor_Contrast_All,
        DisplayColor_ContrastLevel_Red,
        DisplayColor_ContrastLevel_Green,
        DisplayColor_ContrastLevel_Blue,
        DisplayColor_Hue,
        DisplayColor_Saturation,

        DisplayColor_ColorAccuracy,
        DisplayColor_LocalAdaptiveContrastEnhancement,

        DisplayColor_ColorDepth,
        DisplayColor_YCbCr,
        DisplayColor_ColorOutput,


        /// <summary>
        /// Several video adjustments come as an _enabled member followed by the value member of the
        /// same name, such as Video_noise_enabled and Video_noise.
        /// </summary>
        Video_film_detection,
        Video_skin_tone_enhance_enabled,
        Video_skin_tone_enhance,
        Video_color_correction_enabled,
        Video_brightness,
        Video_contrast,
        Video_hue,
        Video_saturation,
        Video_noise_enabled,
        Video_noise,
        Video_sharpness_enabled,
        Video_sharpness,
        Video_total_color_correction_enabled,
        Video_red_intensity,
        Video_cyan_intensity,
        Video_magenta_intensity,
        Video_yellow_intensity,
        Video_blue_intensity,
        Video_green_intensity,
        Video_contrast_enhancement_enabled,
        Video_contrast_enhancement,
        Video_input_range,

        Global_optimize_all,
        Global_anti_aliasing,
        Global_anti_aliasing_type,
        Global_anisotropic_filtering,
        Global_anisotropic_filtering_level,
        Global_texture_filtering,
        Global_texture_filtering_mode,
        Global_adaptive_tessellation,
        Global_vertical_sync,
        Global_frame_pacing,

        /// <summary>
        /// Global_Pixel_Scaling_Mode comes after Application_custom, not inside the Global_ block,
        /// so its number follows Application_custom's.
        /// </summary>
        Application_custom,
        Global_Pixel_Scaling_Mode,

        Power_power_plans,
        Power_panel_self_refresh,
        Power_display_power_saving,
        Power_power_efficiency,
        Power_enhanced_power_saving,
        Power_adaptive_brightness,
        Power_EBLG,
        Power_DRRS,
        Power_DRRS_Options,

        /// <summary>
        /// Many Titan_ names match ICaptureSettings properties, such as Width, Height, Bitrate and
        /// FolderPath. Others, such as Titan_FileType and Titan_StreamKey, have no property of the
        /// same name there.
        /// </summary>
        Titan_EnableMouse,
        Titan_VideoResolution,
        Titan_Width,
        Titan_Height,
        Titan_Bitrate,
        Titan_FPS,
        Titan_EnableStreaming,
        Titan_StreamURL,
        Titan_FolderPath,
        Titan_FileName,
        Titan_FileType,
        Titan_EnableScreenCapture,
        Titan_ScreenToCapture,
        Titan_EnableAudioCapture,
        Titan_AudioBitrate,
        Titan_AudioDevice,
        Titan_TypeOfCapture,
        Titan_TypeOfStream,
        Titan_StreamProvider,
        Titan_StreamKey
    }
}
