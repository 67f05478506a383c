using System;
using System.IO;

namespace Igloo.Core
{
    /// <summary>
    /// Log of the core, the wrappers and the runner: lines are appended to a file in the default
    /// storage folder once SetLogFile has named it; until then nothing is written.
    /// </summary>
    public static class Logger
    {
        public enum LoggerLevelOptions
        {
            Disabled,
            Enabled,
            Verbose
        }

        private static readonly object Lock = new object();
        private static string _logFilePath;
        private static bool _verbose;

        public static void SetLogFile(string fileName, bool verbose)
        {
            _logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "Igloo", fileName);
            _verbose = verbose;
        }

        public static void Info(string message) => Write("INFO", message);

        public static void Warning(string message) => Write("WARNING", message);

        public static void Error(string message) => Write("ERROR", message);

        public static void Verbose(string message)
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
                // A log that cannot be written never stops the operation that logs.
            }
        }
    }
}
