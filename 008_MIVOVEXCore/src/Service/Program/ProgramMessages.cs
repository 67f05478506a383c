namespace MIVOVEX.Core.Service.Program
{
    /// <summary>
    /// Marker message carrying no data: the list of programs, or one of them, changed.
    /// </summary>
    public class ProgramsChangedMessage
    {
    }

    /// <summary>
    /// Marker message carrying no data: a program's estimated GPU usage changed.
    /// </summary>
    public class ProgramGPUChangedMessage
    {
    }

    /// <summary>
    /// Marker message carrying no data: a global game setting changed.
    /// </summary>
    public class OnChangedGlobalSetting
    {
    }
}
