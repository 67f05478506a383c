namespace ML.CommonLibrary.Model.HotKey
{
    /// <summary>
    /// The order fixes the numbers 0 to 6, so reordering changes every stored action ID.
    /// </summary>
    public enum HotKeyActionID
    {
        /// <summary>
        /// Get action when the hotkey pressed is WIN + Z
        /// </summary>
        OpenMIVOVEX = 0,

        /// <summary>
        /// Get action when the hotkey pressed is WIN + F1
        /// </summary>
        Rotate0,

        /// <summary>
        /// Get action when the hotkey pressed is WIN + F2
        /// </summary>
        Rotate90,

        /// <summary>
        /// Get action when the hotkey pressed is WIN + F3
        /// </summary>
        Rotate180,

        /// <summary>
        /// Get action when the hotkey pressed is WIN + F4
        /// </summary>
        Rotate270,

        /// <summary>
        /// Get action when the hotkey pressed is WIN + ALT + R
        /// </summary>
        StartRecording,

        /// <summary>
        /// Get action when the hotkey pressed is WIN + ALT + T
        /// </summary>
        StopRecording,

        /// <summary>
        /// Maximum value.
        /// </summary>
        MAX_ACTION_ID
    }
}
