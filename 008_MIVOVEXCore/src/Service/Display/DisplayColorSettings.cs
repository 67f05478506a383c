/*
 * Builds the colour setting container for one display from the tray's display payload and the row
 * kept in the database. It also turns its values back into a database row (ToRow) and into
 * per-channel values for the driver (Elements). The constructor first loads the stored values
 * through Read, then takes YCbCr, local adaptive contrast and quantization range from the payload.
 * It then registers each setting with its range, its dependency on a toggle and its support flag.
 * DisplayService, which creates these containers, sends their values to the tray and saves their
 * rows.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Display;

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// The colour settings of one display: brightness and contrast (all channels, or red, green and
    /// blue each while their toggle is on), hue, saturation, colour accuracy and YCbCr, in the
    /// driver's ranges (DisplayConst). The driver gives no colour values back, so they are kept in
    /// the store (DisplayColorTable, per display); YCbCr is the tray's reported preference. A
    /// setting the display lacks is not supported.
    /// </summary>
    public class DisplayColorSettings : SettingContainer, IColorSettings
    {
        /// <summary>
        /// SubType under which the colour row is saved and looked up; ToRow writes it and
        /// DisplayService reads the stored row by it.
        /// </summary>
        internal const string SubTypeColor = "Color";

        public DisplayColorSettings(ISettingsOwner owner, DisplayPayload display, DisplayColorTable stored)
            : base(owner, display.DeviceId, display.MonitorName)
        {
            // The device id as an invariant-culture string names the display in every request and
            // keys the stored row, so it must match the key DisplayService builds the same way.
            OSName = display.DeviceId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            MonitorName = display.MonitorName;
            // A payload without colour features gets an empty feature set, so the support checks
            // below read its default flags instead of throwing.
            ColorFeatures = display.ColorFeatures ?? new DisplayColorFeatureData();
            // Read runs before any setting is registered, so every property already holds its
            // stored or default value by then.
            Read(stored);
            YCbCr = ColorFeatures.YCbCrEnablePreference;
            LocalAdaptiveContrastEnhancement = ColorFeatures.LACEValue;
            // Only Full counts as true; Limited, Default or no quantization data all give false.
            QuantizationRange = display.QuantizationRange?.CurrentQRange == QRange.Full;

            // The toggle switches between one level for all channels and separate red, green and
            // blue levels: the All range depends inversely on it (InverseDependsOn), the three
            // channel ranges directly.
            var brightnessToggle = Setting<bool>(nameof(BrightnessLevelRGBToggle), SettingType.DisplayColor_BrightnessLevelToggle).Category(SettingCategory.DisplayColor).Create();
            Range(nameof(BrightnessLevel_All), SettingType.DisplayColor_BrightnessLevel_All, DisplayConst.MAIN_BRIGHT_MIN, DisplayConst.MAIN_BRIGHT_MAX).InverseDependsOn(brightnessToggle).Create();
            Range(nameof(BrightnessLevel_Red), SettingType.DisplayColor_BrightnessLevel_Red, DisplayConst.MAIN_BRIGHT_MIN, DisplayConst.MAIN_BRIGHT_MAX).DependsOn(brightnessToggle).Create();
            Range(nameof(BrightnessLevel_Green), SettingType.DisplayColor_BrightnessLevel_Green, DisplayConst.MAIN_BRIGHT_MIN, DisplayConst.MAIN_BRIGHT_MAX).DependsOn(brightnessToggle).Create();
            Range(nameof(BrightnessLevel_Blue), SettingType.DisplayColor_BrightnessLevel_Blue, DisplayConst.MAIN_BRIGHT_MIN, DisplayConst.MAIN_BRIGHT_MAX).DependsOn(brightnessToggle).Create();
            var contrastToggle = Setting<bool>(nameof(ContrastLevelRGBToggle), SettingType.DisplayColor_ContrastLevelToggle).Category(SettingCategory.DisplayColor).Create();
            Range(nameof(Contrast_All), SettingType.DisplayColor_Contrast_All, DisplayConst.MAIN_CONTRAST_MIN, DisplayConst.MAIN_CONTRAST_MAX).InverseDependsOn(contrastToggle).Create();
            Range(nameof(ContrastLevel_Red), SettingType.DisplayColor_ContrastLevel_Red, DisplayConst.MAIN_CONTRAST_MIN, DisplayConst.MAIN_CONTRAST_MAX).DependsOn(contrastToggle).Create();
            Range(nameof(ContrastLevel_Green), SettingType.DisplayColor_ContrastLevel_Green, DisplayConst.MAIN_CONTRAST_MIN, DisplayConst.MAIN_CONTRAST_MAX).DependsOn(contrastToggle).Create();
            Range(nameof(ContrastLevel_Blue), SettingType.DisplayColor_ContrastLevel_Blue, DisplayConst.MAIN_CONTRAST_MIN, DisplayConst.MAIN_CONTRAST_MAX).DependsOn(contrastToggle).Create();
            // Hue and saturation share one support flag. When it is off, both are marked
            // unsupported, which also keeps them out of a full apply in DisplayService, since that
            // apply sends only supported properties.
            Range(nameof(Hue), SettingType.DisplayColor_Hue, DisplayConst.MAIN_HUE_MIN, DisplayConst.MAIN_HUE_MAX).Create().IsSupported = ColorFeatures.HueSaturationSupported;
            Range(nameof(Saturation), SettingType.DisplayColor_Saturation, DisplayConst.MAIN_SATURATION_MIN, DisplayConst.MAIN_SATURATION_MAX).Create().IsSupported = ColorFeatures.HueSaturationSupported;
            Setting<bool>(nameof(ColorAccuracy), SettingType.DisplayColor_ColorAccuracy).Category(SettingCategory.DisplayColor).Create().IsSupported = ColorFeatures.ColorAccuracySupported;
            Setting<bool>(nameof(YCbCr), SettingType.DisplayColor_YCbCr).Category(SettingCategory.DisplayColor).Create().IsSupported = ColorFeatures.YCbCrSupport;
        }

        /// <summary>
        /// Every colour range steps by 1 and sits in the DisplayColor category; callers still add
        /// their dependency and call Create.
        /// </summary>
        private SettingBuilder<float> Range(string property, SettingType type, int min, int max) =>
            Setting<float>(property, type).Range(min, max, 1).Category(SettingCategory.DisplayColor);

        /// <summary>The stored values, or the driver's defaults where none are stored.</summary>
        internal void Read(DisplayColorTable stored)
        {
            // With no row (null), every value falls back to its DisplayConst default, the id to 0
            // and both toggles to off; RestoreToDefaultColorSettingAsync resets a display this
            // way.
            DBId = stored?.Id ?? 0;
            // The row keeps a single brightness, so all four levels start equal; for example, a
            // stored 20 gives All, Red, Green and Blue 20.
            BrightnessLevel_All = BrightnessLevel_Red = BrightnessLevel_Green = BrightnessLevel_Blue = stored?.ColorBrightness ?? DisplayConst.MAIN_BRIGHT_DEFAULT;
            Contrast_All = ContrastLevel_Red = ContrastLevel_Green = ContrastLevel_Blue = stored?.ColorContrast ?? DisplayConst.MAIN_CONTRAST_DEFAULT;
            // The row stores the inverse flag: IsBrightnessAllActive 0 means the per-channel
            // toggle is on, while any other value, or no row, leaves it off.
            BrightnessLevelRGBToggle = stored != null && stored.IsBrightnessAllActive == 0;
            ContrastLevelRGBToggle = stored != null && stored.IsContrastAllActive == 0;
            Hue = stored?.ColorHue ?? DisplayConst.MAIN_HUE_DEFAULT;
            Saturation = stored?.ColorSaturation ?? DisplayConst.MAIN_SATURATION_DEFAULT;
            // A lifted comparison: with no row the left side is null and the result is false;
            // otherwise any stored value above 0 turns colour accuracy on.
            ColorAccuracy = stored?.ColorAccuracy_Value > 0;
        }

        /// <summary>The row the store keeps for this display.</summary>
        internal DisplayColorTable ToRow() => new DisplayColorTable
        {
            Name = Name,
            MonitorName = MonitorName,
            Display = OSName,
            SubType = SubTypeColor,
            IsBrightnessAllActive = BrightnessLevelRGBToggle ? 0 : 1,
            IsContrastAllActive = ContrastLevelRGBToggle ? 0 : 1,
            ColorBrightness = BrightnessLevel_All,
            ColorContrast = Contrast_All,
            ColorHue = Hue,
            ColorSaturation = Saturation,
            ColorAccuracy_Value = ColorAccuracy ? 1 : 0
        };

        /// <summary>Brightness and contrast per channel as the driver takes them.</summary>
        internal DisplayColorElementsCollection Elements() => new DisplayColorElementsCollection
        {
            BrightnessDisplayColorElements = BrightnessLevelRGBToggle
                ? new DisplayColorElements { lRed = (int)BrightnessLevel_Red, lGreen = (int)BrightnessLevel_Green, lBlue = (int)BrightnessLevel_Blue }
                : new DisplayColorElements { lRed = (int)BrightnessLevel_All, lGreen = (int)BrightnessLevel_All, lBlue = (int)BrightnessLevel_All },
            ContrastDisplayColorElements = ContrastLevelRGBToggle
                ? new DisplayColorElements { lRed = (int)ContrastLevel_Red, lGreen = (int)ContrastLevel_Green, lBlue = (int)ContrastLevel_Blue }
                : new DisplayColorElements { lRed = (int)Contrast_All, lGreen = (int)Contrast_All, lBlue = (int)Contrast_All }
        };

        /// <summary>
        /// Id of the stored row, 0 when no row exists; ToRow does not write it.
        /// </summary>
        public int DBId { get; set; }

        public DisplayColorElementsEnums DisplayColorType { get; set; }

        public DisplayColorFeatureData ColorFeatures { get; set; }

        /// <summary>
        /// Saved as ColorBrightness and cast to int in Elements, so a fractional level is truncated
        /// (20.7 is sent as 20).
        /// </summary>
        public float BrightnessLevel_All { get; set; }

        public float Contrast_All { get; set; }

        public float Hue { get; set; }

        public float Saturation { get; set; }

        public bool ColorAccuracy { get; set; }

        public bool YCbCr { get; set; }

        public string MonitorName { get; set; }

        /// <summary>
        /// Set from the payload's LACE value; no setting is registered for it here and ToRow does
        /// not write it.
        /// </summary>
        public bool LocalAdaptiveContrastEnhancement { get; set; }

        public bool QuantizationRange { get; set; }

        public int ColorDepth { get; set; }

        public int ColorOutput { get; set; }

        public float BrightnessLevel_Red { get; set; }

        public float BrightnessLevel_Green { get; set; }

        public float BrightnessLevel_Blue { get; set; }

        /// <summary>
        /// When true, Elements sends the red, green and blue brightness levels; when false, it
        /// sends BrightnessLevel_All to each of the three channels.
        /// </summary>
        public bool BrightnessLevelRGBToggle { get; set; }

        public float ContrastLevel_Red { get; set; }

        public float ContrastLevel_Green { get; set; }

        public float ContrastLevel_Blue { get; set; }

        /// <summary>
        /// When true, Elements sends the three channel contrast levels; when false, it sends
        /// Contrast_All to each channel.
        /// </summary>
        public bool ContrastLevelRGBToggle { get; set; }
    }
}
