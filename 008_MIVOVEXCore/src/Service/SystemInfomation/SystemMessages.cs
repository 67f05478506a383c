namespace MIVOVEX.Core.Service.SystemInfomation
{
    /// <summary>
    /// Marker message carrying no data: the machine's hardware information changed.
    /// </summary>
    public class SystemHardwareChangedMessage
    {
    }

    /// <summary>
    /// Marker message carrying no data: a diagnostic (driver) setting changed.
    /// </summary>
    public class SystemDiagnosticChangedMessage
    {
    }
}
