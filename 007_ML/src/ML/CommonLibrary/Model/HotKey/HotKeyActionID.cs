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
        MAX_ACTION_ID,
        // Names the tray and the front end use; the tray registers ids 0 to MaxActionID - 1.
        Open_IGCC = OpenMIVOVEX,
        Launch = OpenMIVOVEX,
        RotateUp = Rotate0,
        Up = Rotate0,
        RotateRight = Rotate90,
        Right = Rotate90,
        RotateDown = Rotate180,
        Down = Rotate180,
        RotateLeft = Rotate270,
        Left = Rotate270,
        Capture = StartRecording,
        Select = StartRecording,
        // Every action but Capture stops the current recording.
        Stream = StopRecording,
        Back = StopRecording,
        MaxActionID = MAX_ACTION_ID
    }
}
