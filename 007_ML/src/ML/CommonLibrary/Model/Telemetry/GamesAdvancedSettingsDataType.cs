/*
 * Holds string keys for advanced game settings choices, grouped by anti-aliasing, anisotropic
 * filtering, frame pacing, texture filtering and vertical sync; each value is a literal spelled
 * like its constant. The first three keys in the anti-aliasing, anisotropic and vertical sync
 * groups follow the AlwaysOn, AlwaysOff and ApplicationControlled states of the AntiAliasing,
 * AnisotropicFiltering and VerticalSync enums.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class GamesAdvancedSettingsDataType
    {
        // Anti-Aliasing Method
        public const string Games_AntiAliasing_AlwaysOn = "Games_AntiAliasing_AlwaysOn";
        public const string Games_AntiAliasing_AlwaysOff = "Games_AntiAliasing_AlwaysOff";
        public const string Games_AntiAliasing_ApplicationControlled = "Games_AntiAliasing_ApplicationControlled";
        /// <summary>
        /// Method keys cover CMAA and MSAA 2, 4, 8 and 16, the AntiAliasingTypes members, and drop
        /// the underscore after AntiAliasing.
        /// </summary>
        public const string Games_AntiAliasingMSAA2 = "Games_AntiAliasingMSAA2";
        public const string Games_AntiAliasingMSAA4 = "Games_AntiAliasingMSAA4";
        public const string Games_AntiAliasingCMAA = "Games_AntiAliasingCMAA";
        public const string Games_AntiAliasingMSAA8 = "Games_AntiAliasingMSAA8";
        public const string Games_AntiAliasingMSAA16 = "Games_AntiAliasingMSAA16";

        // Anisotropic Filtering
        public const string Games_AnisotropicFiltering_AlwaysOn = "Games_AnisotropicFiltering_AlwaysOn";
        public const string Games_AnisotropicFiltering_AlwaysOff = "Games_AnisotropicFiltering_AlwaysOff";
        public const string Games_AnisotropicFiltering_ApplicationControlled = "Games_AnisotropicFiltering_ApplicationControlled";
        /// <summary>
        /// Level keys 2x to 16x match the four AnisotropicFilterLevel values.
        /// </summary>
        public const string Games_AnisotropicFiltering_2x = "Games_AnisotropicFiltering_2x";
        public const string Games_AnisotropicFiltering_4x = "Games_AnisotropicFiltering_4x";
        public const string Games_AnisotropicFiltering_8x = "Games_AnisotropicFiltering_8x";
        public const string Games_AnisotropicFiltering_16x = "Games_AnisotropicFiltering_16x";

        // Frame Pacing
        public const string Games_Frame_Pacing_On = "Games_Frame_Pacing_On";
        public const string Games_Frame_Pacing_Off = "Games_Frame_Pacing_Off";

        // Texture Filtering
        public const string Games_TextureFiltering_Toggle_On = "Games_TextureFiltering_Toggle_On";
        public const string Games_TextureFiltering_Toggle_Off = "Games_TextureFiltering_Toggle_Off";
        /// <summary>
        /// Five mode keys; only Performance and Quality match TextureFilterMode members, while
        /// High, Medium and Full have no counterpart there.
        /// </summary>
        public const string Games_TextureFilteringMode_High = "Games_TextureFilteringMode_High";
        public const string Games_TextureFilteringMode_Medium = "Games_TextureFilteringMode_Medium";
        public const string Games_TextureFilteringMode_Full = "Games_TextureFilteringMode_Full";
        public const string Games_TextureFilteringMode_Performance = "Games_TextureFilteringMode_Performance";
        public const string Games_TextureFilteringMode_Quality = "Games_TextureFilteringMode_Quality";

        // Vertical Sync
        public const string Games_Vertical_Sync_AlwaysOn = "Games_Vertical_Sync_AlwaysOn";
        public const string Games_Vertical_Sync_AlwaysOff = "Games_Vertical_Sync_AlwaysOff";
        public const string Games_Vertical_Sync_ApplicationControlled = "Games_Vertical_Sync_ApplicationControlled";
    }
}
