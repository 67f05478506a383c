namespace ML.CommonLibrary.Model.HotKey
{
    /// <summary>
    /// Values are explicit and can be persisted as numbers.
    /// </summary>
    public enum HotKeyCategories
    {
        HotKeyToggle = 0,
        GeneralShortuts = 1,
        Rotation = 2,
        CaptureRecord = 3,
        // Names the front end parses from the tray's hot key type.
        GENERAL = GeneralShortuts,
        ROTATION = Rotation,
        CAPTURE = CaptureRecord
    }
}
