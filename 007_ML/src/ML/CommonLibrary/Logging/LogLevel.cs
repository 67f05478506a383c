namespace ML.CommonLibrary.Logging
{
    /// <summary>
    /// Log levels with the values of Serilog's LogEventLevel (Verbose 0 to Fatal 5), which
    /// LoggingServices compares them with. The upper-case and short names are the same levels;
    /// SILENT is above every level and is never written.
    /// </summary>
    public enum LogLevel
    {
        Verbose = 0,
        Debug = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
        SILENT = 6,

        Trace = Verbose,
        VERBOSE = Verbose,
        Info = Information,
        INFO = Information,
        MESSAGE = Information,
        PROD = Information,
        Warn = Warning,
        WARNING = Warning,
        ERROR = Error,
        Critical = Fatal
    }
}
