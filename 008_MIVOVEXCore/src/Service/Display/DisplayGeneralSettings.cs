/*
 * Builds the general setting container for one display from the tray's display payload. Read
 * copies the current mode and flags into properties, then the constructor registers each setting
 * with its option list, enabled state and support flag. Resolution options come from the distinct
 * width and height pairs of the modes, refresh rate options from the modes at the current
 * resolution, and aspect ratio options from the set bits of the supported-ratio mask. Payload
 * keeps what Read took, so DisplayService can call Read again to restore those values after the
 * tray refuses a change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Service.Display;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// The general settings of one display as the tray reports it (Display_Info): its mode
    /// (resolution, refresh rate, rotation, scaling), the connector's aspect ratio, quantization
    /// range and display processing, and adaptive sync; a setting the display lacks is not
    /// supported. The owner applies a change through the tray's display requests.
    /// </summary>
    public class DisplayGeneralSettings : SettingContainer, IDisplayGeneralSettings
    {
        public DisplayGeneralSettings(ISettingsOwner owner, DisplayPayload display)
            : base(owner, display.DeviceId, display.MonitorName)
        {
            // The invariant-culture device id is the name DisplayService puts in every request for
            // this display.
            OSName = display.DeviceId.ToString(CultureInfo.InvariantCulture);
            Read(display);
            // A payload without modes yields empty resolution and refresh rate lists instead of
            // throwing.
            var modes = display.Modes ?? new List<DisplayModePayload>();
            // Modes are grouped by width and height in order of first appearance and numbered from
            // 0, and a pair counts as custom when any of its modes is custom. For example,
            // 1920x1080@60, 1920x1080@144 and 1280x720@60 give option 0 "1920 x 1080" and option 1
            // "1280 x 720". Read numbers the current pair the same way, so the Ids agree.
            var resolutions = modes.Select(m => new { m.Width, m.Height, m.IsCustom }).GroupBy(m => new { m.Width, m.Height })
                .Select((g, i) => OptionValue<ResolutionSetting>.Create(new ResolutionSetting { Id = i, Width = g.Key.Width, Height = g.Key.Height },
                    g.Key.Width + " x " + g.Key.Height, g.Any(m => m.IsCustom))).ToList();
            Setting<ResolutionSetting>(nameof(Resolution), SettingType.Display_resolution).Option(resolutions).Category(SettingCategory.DisplayGeneral).Create();
            // The options list only the distinct rates of modes at the current resolution, so Read
            // must have set Resolution first; the modes in the example above give 60 Hz and 144
            // Hz. Refresh rate and scaling are enabled only while IntelAdapter is true.
            RefreshRateSetting = Setting<RefreshRateSetting>(nameof(RefreshRate), SettingType.Display_refresh_rate)
                .Option(modes.Where(m => m.Width == Resolution.Width && m.Height == Resolution.Height).Select(m => m.RefreshRate).Distinct()
                    .Select(r => OptionValue<RefreshRateSetting>.Create(new RefreshRateSetting { Id = r }, r.ToString(CultureInfo.InvariantCulture) + " Hz")))
                .Category(SettingCategory.DisplayGeneral).IsEnabled(IntelAdapter).Create();
            // All four orientations are offered; the setting is disabled when the payload sets
            // DisableRotation.
            Setting<DCRotation>(nameof(Rotation), SettingType.Display_rotation).Option(new[]
            {
                OptionValue<DCRotation>.Create(DCRotation.Rotate0, TranslatedText.FromId(TranslationId.SettingInfo_Display_Rotation_0)),
                OptionValue<DCRotation>.Create(DCRotation.Rotate90, TranslatedText.FromId(TranslationId.SettingInfo_Display_Rotation_90)),
                OptionValue<DCRotation>.Create(DCRotation.Rotate180, TranslatedText.FromId(TranslationId.SettingInfo_Display_Rotation_180)),
                OptionValue<DCRotation>.Create(DCRotation.Rotate270, TranslatedText.FromId(TranslationId.SettingInfo_Display_Rotation_270))
            }).Category(SettingCategory.DisplayGeneral).IsEnabled(!display.DisableRotation).Create();
            // The scaling labels are the enum member names, not translated text.
            ScalingSetting = Setting<DCScaling>(nameof(Scale), SettingType.Display_scale).Option(new[]
            {
                OptionValue<DCScaling>.Create(DCScaling.Identity, nameof(DCScaling.Identity)),
                OptionValue<DCScaling>.Create(DCScaling.Centered, nameof(DCScaling.Centered)),
                OptionValue<DCScaling>.Create(DCScaling.Stretched, nameof(DCScaling.Stretched)),
                OptionValue<DCScaling>.Create(DCScaling.Aspectratiocenteredmax, nameof(DCScaling.Aspectratiocenteredmax)),
                OptionValue<DCScaling>.Create(DCScaling.Custom, nameof(DCScaling.Custom))
            }).Category(SettingCategory.DisplayGeneral).IsEnabled(IntelAdapter).Create();
            // A missing aspect ratio section gives mask 0, and so no options.
            var ratios = (uint)(display.AspectRatio?.SupportedRatios ?? 0);
            // Each set bit of the mask becomes one option whose value is that bit as an
            // AspectRatioFlags and whose label is the bit's number; for example, mask 0b1010 gives
            // options 2 and 8.
            var aspectRatio = Setting<AspectRatioFlags>(nameof(AspectRatio), SettingType.Display_Aspect_Ratio)
                .Option(Enumerable.Range(0, 32).Where(b => (ratios & (1u << b)) != 0)
                    .Select(b => OptionValue<AspectRatioFlags>.Create((AspectRatioFlags)(1u << b), (1u << b).ToString(CultureInfo.InvariantCulture))))
                .Category(SettingCategory.DisplayGeneral).Create();
            // Supported only when the section exists and reports Supported; the == true comparison
            // turns null into false.
            aspectRatio.IsSupported = display.AspectRatio?.Supported == true;
            // Limited is labelled by its enum name, while Default and Full use translated text.
            var qRange = Setting<QRange>(nameof(CurrentQRange), SettingType.Display_Quantization_Range).Option(new[]
            {
                OptionValue<QRange>.Create(QRange.Default, TranslatedText.FromId(TranslationId.SettingInfo_Display_QRange_Default)),
                OptionValue<QRange>.Create(QRange.Limited, nameof(QRange.Limited)),
                OptionValue<QRange>.Create(QRange.Full, TranslatedText.FromId(TranslationId.SettingInfo_Display_QRange_Full))
            }).Category(SettingCategory.DisplayGeneral).Create();
            qRange.IsSupported = display.QuantizationRange?.Supported == true;
            Setting<bool>(nameof(DisplayProcessing), SettingType.Display_Display_Processing).Category(SettingCategory.DisplayGeneral).Create()
                .IsSupported = display.DisplayProcessing?.Supported == true;
            // The high and low FPS settings depend on adaptive sync and copy its support flag, so
            // they are unsupported whenever adaptive sync is.
            var adaptiveSync = Setting<bool>(nameof(AdaptiveSync), SettingType.Display_AdaptiveSync).Category(SettingCategory.DisplayGeneral).Create();
            adaptiveSync.IsSupported = display.AdaptiveSync?.Values.Supported == true;
            Setting<bool>(nameof(AdaptiveSyncHighFPS), SettingType.Display_AdaptiveSyncHighFPS).DependsOn(adaptiveSync).Category(SettingCategory.DisplayGeneral).Create()
                .IsSupported = adaptiveSync.IsSupported;
            Setting<bool>(nameof(AdaptiveSyncLowFPS), SettingType.Display_AdaptiveSyncLowFPS).DependsOn(adaptiveSync).Category(SettingCategory.DisplayGeneral).Create()
                .IsSupported = adaptiveSync.IsSupported;
        }

        /// <summary>Takes the values the tray reports (again after a set it refused).</summary>
        internal void Read(DisplayPayload display)
        {
            // The payload is kept so that a refused change can be rolled back by calling Read with
            // it again.
            Payload = display;
            // A missing current mode is replaced by a new DisplayModePayload, whose default values
            // then fill the mode properties.
            var mode = display.CurrentDisplayMode ?? new DisplayModePayload();
            var resolutions = (display.Modes ?? new List<DisplayModePayload>()).Select(m => new { m.Width, m.Height }).Distinct().ToList();
            // Id is the position of the current width and height among the distinct pairs, the
            // same numbering as the constructor's options; FindIndex gives -1 when the current
            // size is not among the modes.
            Resolution = new ResolutionSetting { Id = resolutions.FindIndex(r => r.Width == mode.Width && r.Height == mode.Height), Width = mode.Width, Height = mode.Height };
            // The refresh rate's Id is the rate itself, which matches the values of the refresh
            // rate options.
            RefreshRate = new RefreshRateSetting { Id = mode.RefreshRate };
            Rotation = mode.Orientation;
            Scale = mode.Scaling;
            // 0 when the payload has no aspect ratio section.
            AspectRatio = display.AspectRatio?.CurrentRatio ?? 0;
            CurrentQRange = display.QuantizationRange?.CurrentQRange ?? QRange.Default;
            DisplayProcessing = display.DisplayProcessing?.Enabled == true;
            AdaptiveSync = display.AdaptiveSync?.Values.VRREnable == true;
            CollageMode = display.CollageMode?.Enabled == true;
            XPosition = display.XPosition;
            YPosition = display.YPosition;
            Primary = display.Primary;
            Active = display.Active;
            Wireless = display.Wireless;
            IntelAdapter = display.IntelAdapter;
            // Embedded connector kinds are shown as "Internal"; any other type keeps the tray's
            // string.
            MonitorType = IsInternal(display.MonitorType) ? "Internal" : display.MonitorType;
            Core = display.Core.ToString();
            OpMode = display.OpMode;
            ColorFeatures = display.ColorFeatures;
            // Not read from the payload; every Read sets ExtendDesktop.
            ExtendedMultipleDisplay = ExtendedMultipleDisplays.ExtendDesktop;
        }

        /// <summary>The built-in panels: the connector kinds of an embedded display.</summary>
        internal static bool IsInternal(string monitorType) =>
            monitorType == nameof(DCVideoOutputTechnology.INTERNAL) || monitorType == nameof(DCVideoOutputTechnology.DISPLAYPORT_EMBEDDED) ||
            monitorType == nameof(DCVideoOutputTechnology.UDI_EMBEDDED);

        /// <summary>
        /// Only Read replaces it.
        /// </summary>
        internal DisplayPayload Payload { get; private set; }

        public RefreshRateSetting RefreshRate { get; set; }

        public DCRotation Rotation { get; set; }

        public DCScaling Scale { get; set; }

        public ResolutionSetting Resolution { get; set; }

        public AspectRatioFlags AspectRatio { get; set; }

        public ExtendedMultipleDisplays ExtendedMultipleDisplay { get; set; }

        public bool DisplayProcessing { get; set; }

        public bool CollageMode { get; set; }

        public QRange CurrentQRange { get; set; }

        public bool IgnoreHotPlugs { get; set; }

        public double XPosition { get; set; }

        public bool Primary { get; set; }

        public double YPosition { get; set; }

        public bool Active { get; set; }

        public bool Wireless { get; set; }

        public bool IntelAdapter { get; set; }

        /// <summary>
        /// Set by the constructor to the registered refresh rate setting.
        /// </summary>
        public ISetting RefreshRateSetting { get; set; }

        public ISetting ScalingSetting { get; set; }

        public string MonitorType { get; set; }

        public string Core { get; set; }

        public string OpMode { get; set; }

        public DisplayColorFeatureData ColorFeatures { get; set; }

        public CustomScaling CustomScaling { get; set; }

        public bool AdaptiveSync { get; set; }

        public bool AdaptiveSyncHighFPS { get; set; }

        public bool AdaptiveSyncLowFPS { get; set; }
    }
}
