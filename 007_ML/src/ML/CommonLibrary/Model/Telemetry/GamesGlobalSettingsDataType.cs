/*
 * Holds string keys for global game settings: adaptive tessellation, integer scaling and adaptive
 * sync, given as on and off or as mode values.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class GamesGlobalSettingsDataType
    {
        // Adaptive Tesseletion
        public const string Games_AdaptiveTesseletion_On = nameof(Games_AdaptiveTesseletion_On);
        public const string Games_AdaptiveTesseletion_Off = nameof(Games_AdaptiveTesseletion_Off);

        // Integer Scaling
        public const string Games_IntegerScaling_Fixed = nameof(Games_IntegerScaling_Fixed);
        public const string Games_IntegerScaling_Scaled = nameof(Games_IntegerScaling_Scaled);
        public const string Games_IntegerScaling_Off = nameof(Games_IntegerScaling_Off);

        // Adaptive sync
        public const string Games_AdaptiveSync_On = "Games_AdaptiveSync_On";
        public const string Games_AdaptiveSync_Off = "Games_AdaptiveSync_Off";
        /// <summary>
        /// The high and low FPS variants each have their own on and off pair.
        /// </summary>
        public const string Games_AdaptiveSyncHighFPS_On = "Games_AdaptiveSyncHighFPS_On";
        public const string Games_AdaptiveSyncHighFPS_Off = "Games_AdaptiveSyncHighFPS_Off";
        public const string Games_AdaptiveSyncLowFPS_On = "Games_AdaptiveSyncLowFPS_On";
        public const string Games_AdaptiveSyncLowFPS_Off = "Games_AdaptiveSyncLowFPS_Off";
    }
}
