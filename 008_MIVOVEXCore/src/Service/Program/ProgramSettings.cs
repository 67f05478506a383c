/*
 * Holds one settings profile's 3D options and declares them to the base SettingContainer. The
 * constructor registers each property by name, with its setting type, category and translated
 * choices. Most properties read and write straight through to the profile row, so a change lands
 * in the row the container was built from. The global container also registers optimize-all and
 * pixel scaling, whose values live only in this object. NewTable gives a new profile its starting
 * row, with each choice left to the application.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Localization;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Game;
using ML.CommonLibrary.Model.Game.D3DModel;
using ML.CommonLibrary.Model.Settings;

namespace MIVOVEX.Core.Service.Program
{
    /// <summary>
    /// The 3D settings of one settings profile (a ProgramProfileTable row of the store), and for
    /// the global container (PresetProgramSettings.GLOBAL) also "optimize all" and integer scaling.
    /// The program service owns it and applies it.
    /// </summary>
    public class ProgramSettings : SettingContainer, IProgramSettings, IGlobalSettings
    {
        /// <summary>
        /// The base container takes the row's Id and ProfileName as its identifier and name. global
        /// defaults to false, so only a caller that passes true gets the two application-wide
        /// settings.
        /// </summary>
        public ProgramSettings(ISettingsOwner owner, ProgramProfileTable table, bool global = false)
            : base(owner, table.Id, table.ProfileName)
        {
            // Assigned before any setting is registered, because every table-backed property below
            // reads and writes through Table and would throw on a null row.
            Table = table;
            // Type copies the profile type once, so a later change to the row's ProfileType is not
            // reflected here.
            Type = table.ProfileType;
            if (global)
            {
                // Each Setting call names the property that holds the value through nameof, so a
                // rename keeps the link. It also gives the setting type its texts are found by and
                // its category, and Create finishes the registration. These two are
                // ApplicationGlobal, while the rest are ApplicationAdvanced.
                Setting<bool>(nameof(OptimizeAll), SettingType.Global_optimize_all).Category(SettingCategory.ApplicationGlobal).Create();
                Setting<PixelScalingMode>(nameof(PixelScaling), SettingType.Global_Pixel_Scaling_Mode).Category(SettingCategory.ApplicationGlobal)
                    .Option(Option(PixelScalingMode.Disable, TranslationId.SettingInfo_PixelScaling_Option_Disable))
                    .Option(Option(PixelScalingMode.IntegerScaling, TranslationId.SettingInfo_PixelScaling_Option_IntegerScaling))
                    .Option(Option(PixelScalingMode.NearestNeighbor, TranslationId.SettingInfo_PixelScaling_Option_NearestNeighbor)).Create();
            }
            // Only anti-aliasing, its type, anisotropic filtering and its level are marked
            // HasGPUUsage; texture mode, tessellation, vertical sync and frame pacing are not.
            // Each Option is a value the user can pick, with its translated label.
            Setting<AntiAliasing>(nameof(AntiAliasing), SettingType.Global_anti_aliasing).Category(SettingCategory.ApplicationAdvanced).HasGPUUsage()
                .Option(Option(AntiAliasing.AlwaysOn, TranslationId.SettingInfo_D3D_AA_AlwaysOn_Options))
                .Option(Option(AntiAliasing.AlwaysOff, TranslationId.SettingInfo_D3D_AA_AlwaysOff_Options))
                .Option(Option(AntiAliasing.ApplicationControlled, TranslationId.SettingInfo_D3D_AA_ApplicationControlled_Options)).Create();
            Setting<AntiAliasingTypes>(nameof(AntiAliasingType), SettingType.Global_anti_aliasing_type).Category(SettingCategory.ApplicationAdvanced).HasGPUUsage()
                .Option(Option(AntiAliasingTypes.MSAA_x2, TranslationId.SettingInfo_AntiAliasingType_Option_MSAAx2))
                .Option(Option(AntiAliasingTypes.MSAA_x4, TranslationId.SettingInfo_AntiAliasingType_Option_MSAAx4))
                .Option(Option(AntiAliasingTypes.MSAA_x8, TranslationId.SettingInfo_AntiAliasingType_Option_MSAAx8))
                .Option(Option(AntiAliasingTypes.MSAA_x16, TranslationId.SettingInfo_AntiAliasingType_Option_MSAAx16))
                .Option(Option(AntiAliasingTypes.CMAA, TranslationId.SettingInfo_AntiAliasingType_Option_CMAA)).Create();
            Setting<AnisotropicFiltering>(nameof(AnisotropicFiltering), SettingType.Global_anisotropic_filtering).Category(SettingCategory.ApplicationAdvanced).HasGPUUsage()
                .Option(Option(AnisotropicFiltering.AlwaysOn, TranslationId.SettingInfo_D3D_AT_AlwaysOn_Options))
                .Option(Option(AnisotropicFiltering.AlwaysOff, TranslationId.SettingInfo_D3D_AT_AlwaysOff_Options))
                .Option(Option(AnisotropicFiltering.ApplicationControlled, TranslationId.SettingInfo_D3D_AT_ApplicationControlled_Options)).Create();
            Setting<AnisotropicFilterLevel>(nameof(AnisotropicFilteringLevel), SettingType.Global_anisotropic_filtering_level).Category(SettingCategory.ApplicationAdvanced).HasGPUUsage()
                .Option(Option(AnisotropicFilterLevel.Two, TranslationId.SettingInfo_AnisotropicFilterLevel_2X))
                .Option(Option(AnisotropicFilterLevel.Four, TranslationId.SettingInfo_AnisotropicFilterLevel_4X))
                .Option(Option(AnisotropicFilterLevel.Eight, TranslationId.SettingInfo_AnisotropicFilterLevel_8X))
                .Option(Option(AnisotropicFilterLevel.Sixteen, TranslationId.SettingInfo_AnisotropicFilterLevel_16X)).Create();
            // Texture filtering offers only Performance and Quality. NewTable sets no value for
            // it, so a new row keeps the field's default.
            Setting<TextureFilterMode>(nameof(TextureFilteringMode), SettingType.Global_texture_filtering_mode).Category(SettingCategory.ApplicationAdvanced)
                .Option(Option(TextureFilterMode.Performance, TranslationId.SettingInfo_TextureFilteringMode_Option_Performance))
                .Option(Option(TextureFilterMode.Quality, TranslationId.SettingInfo_TextureFilteringMode_Option_Quality)).Create();
            // Booleans are registered without options; their properties convert to and from the
            // row's numeric flag.
            Setting<bool>(nameof(AdaptiveTessellation), SettingType.Global_adaptive_tessellation).Category(SettingCategory.ApplicationAdvanced).Create();
            Setting<VerticalSync>(nameof(VerticalSync), SettingType.Global_vertical_sync).Category(SettingCategory.ApplicationAdvanced)
                .Option(Option(VerticalSync.AlwaysOn, TranslationId.SettingInfo_D3D_VS_AlwaysOn_Options))
                .Option(Option(VerticalSync.AlwaysOff, TranslationId.SettingInfo_D3D_VS_AlwaysOff_Options))
                .Option(Option(VerticalSync.ApplicationControlled, TranslationId.SettingInfo_D3D_VS_ApplicationControlled_Options)).Create();
            Setting<bool>(nameof(FramePacing), SettingType.Global_frame_pacing).Category(SettingCategory.ApplicationAdvanced).Create();
        }

        /// <summary>The row the values are kept in.</summary>
        public ProgramProfileTable Table { get; }

        /// <summary>
        /// These two are not stored in Table, so they last only as long as this object and never
        /// reach the row through these setters.
        /// </summary>
        public bool OptimizeAll { get; set; }
        public PixelScalingMode PixelScaling { get; set; }
        public AntiAliasing AntiAliasing { get => Table.AntiAliasing; set => Table.AntiAliasing = value; }
        public AntiAliasingTypes AntiAliasingType { get => Table.AntiAliasingType; set => Table.AntiAliasingType = value; }
        /// <summary>
        /// Sampling level passes through the row, but no setting is registered for it in the
        /// constructor.
        /// </summary>
        public int AntiAliasingSamplingLevel { get => Table.AntiAliasingSamplingLevel; set => Table.AntiAliasingSamplingLevel = value; }
        public AnisotropicFiltering AnisotropicFiltering { get => Table.AnisotropicFiltering; set => Table.AnisotropicFiltering = value; }
        public AnisotropicFilterLevel AnisotropicFilteringLevel { get => Table.AnisotropicFilteringLevel; set => Table.AnisotropicFilteringLevel = value; }
        public TextureFilterMode TextureFilteringMode { get => Table.TextureFilteringMode; set => Table.TextureFilteringMode = value; }
        /// <summary>
        /// The row keeps flags as numbers. Only 1 reads as true, so any other stored value reads as
        /// false, and writing true or false stores 1 or 0.
        /// </summary>
        public bool AdaptiveTessellation { get => Table.AdaptiveTessellation == 1; set => Table.AdaptiveTessellation = value ? 1 : 0; }
        public VerticalSync VerticalSync { get => Table.VerticalSync; set => Table.VerticalSync = value; }
        public bool FramePacing { get => Table.FramePacing == 1; set => Table.FramePacing = value ? 1 : 0; }

        /// <summary>A profile's values before anything is chosen: each left to the application.</summary>
        internal static ProgramProfileTable NewTable(string name, SettingsProfileType type) => new ProgramProfileTable
        {
            ProfileName = name,
            ProfileType = type,
            AntiAliasing = AntiAliasing.ApplicationControlled,
            AnisotropicFiltering = AnisotropicFiltering.ApplicationControlled,
            AnisotropicFilteringLevel = AnisotropicFilterLevel.Default,
            VerticalSync = VerticalSync.ApplicationControlled
        };

        /// <summary>
        /// Pairs a choice with its label, looked up through TranslatedText.FromId, so each option
        /// in the builder chains above is one call.
        /// </summary>
        private static IOptionValue<T> Option<T>(T value, TranslationId label) => new OptionValue<T>(value, TranslatedText.FromId(label));
    }
}
