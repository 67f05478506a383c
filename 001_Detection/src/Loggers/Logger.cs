using System;
using System.IO;

namespace Detection.Loggers
{
    /// <summary>
    /// Log of the detector: lines are appended to "&lt;name&gt;.log" in the default Igloo storage
    /// folder once SetLogFile (called by EnableLogger) has named it; until then nothing is written.
    /// </summary>
    internal static class Logger
    {
        private static readonly object Lock = new object();
        private static string _logFilePath;
        private static bool _verbose;

        internal static void SetLogFile(string name, bool verbose)
        {
            _logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "Igloo", name + ".log");
            _verbose = verbose;
        }

        internal static void Info(string message) => Write("INFO", message);

        internal static void Warning(string message) => Write("WARNING", message);

        internal static void Error(string message) => Write("ERROR", message);

        internal static void Verbose(string message)
        {
            if (_verbose) Write("VERBOSE", message);
        }

        private static void Write(string level, string message)
        {
            if (_logFilePath == null) return;
            try
            {
                lock (Lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_logFilePath));
                    File.AppendAllText(_logFilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // A log that cannot be written never stops the detection that logs.
            }
        }
    }
}
