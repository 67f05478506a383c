namespace ML.CommonLibrary.Model.Telemetry
{
    /// <summary>
    /// Telemetry types named after the page element that sends them.
    /// </summary>
    public static class UXElementTypeID
    {
        public const TelemetryTypeID DRIVERUPDATEPAGE = TelemetryTypeID.Updates;
    }
}
