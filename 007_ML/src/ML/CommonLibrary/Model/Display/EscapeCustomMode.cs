namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// Modes for allowable messages in the EscapeControl function.
    /// </summary>
    public struct EscapeCustomMode
    {
        /// <summary>
        /// Identifies which display this custom mode request targets.
        /// </summary>
        public int displayID;
        /// <summary>
        /// Selects which of the three mode structs below carries the request.
        /// </summary>
        public CustomModeType modeType;
        /// <summary>
        /// Read only when modeType selects the basic mode.
        /// </summary>
        public Gen9BasicCustomMode gen9BasicMode;
        public Gen9AdvancedCustomMode gen9AdvancedMode;
        public Gen11StandardCustomMode gen11StandardMode;
    }
}
