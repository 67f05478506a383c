/*
 * Sets up the shared Serilog logger once, in the static constructor, writing to a text file under
 * the local application data folder, and routes each message to the Serilog method for its level.
 * Instance is created in that same constructor. Because the minimum level is Information, Verbose
 * and Debug messages are dropped, and that includes calls left at the default Verbose level. If
 * setup throws, the exception is swallowed and Log.Logger stays as it was.
 */
using System;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace ML.CommonLibrary.Logging
{
    public class LoggingServices : ILoggingServices
    {
        public static int DebugRetainDays { get; } = 14;

        public static int ReleaseRetainDays { get; } = 7;

        // Global Toggle for (future use), so we can disable the Logger as a whole
        public static bool Enabled { get; set; } = true;

        static LoggingServices()
        {

            Instance = Instance ?? new LoggingServices();

            string logFolder = null;

            try
            {
                // On a typical machine the log path becomes <LocalAppData>\Intel\GCC\gcc_log_.txt.
                // Daily rolling inserts a date stamp before .txt.
                var baseLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // combine logfolder with base
                logFolder = Path.Combine(baseLocation, "Intel", "GCC", @"gcc_log_.txt");

                // 1073741824 bytes is 1 GiB, after which a new file is started. Seven files are
                // kept (ReleaseRetainDays), so about a week at one file per day. shared lets
                // several processes append to the same file.
                if(Instance != null && logFolder !=null && Log.Logger != null)
                    Log.Logger = new LoggerConfiguration()
                    .MinimumLevel.Information()
                    .WriteTo.File(logFolder, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        fileSizeLimitBytes: 1073741824, shared: true, rollingInterval: RollingInterval.Day,
                        rollOnFileSizeLimit: true, retainedFileCountLimit: ReleaseRetainDays)
                    .CreateLogger();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get-only, so it can be assigned only in the static constructor.
        /// </summary>
        public static LoggingServices Instance { get; }

        /// <summary>
        /// For callers that name no type; the type argument of WriteLine&lt;T&gt; changes nothing.
        /// </summary>
        public void WriteLine(string message,
            LogLevel logLevel = LogLevel.Verbose,
            Exception exception = null)
        {
            WriteLine<LoggingServices>(message, logLevel, exception);
        }

        
        public void WriteLine<T>(string message,
            LogLevel logLevel = LogLevel.Verbose,
            Exception exception = null)
        {

            // Levels are matched by hash code, which for an enum is its underlying integer. This
            // holds only while LogLevel numbers its members like LogEventLevel (Verbose 0, Debug
            // 1, Information 2, Warning 3, Error 4, Fatal 5). As the levels differ, at most one
            // branch writes.
            if (logLevel.GetHashCode() == LogEventLevel.Verbose.GetHashCode() && Log.Logger.IsEnabled(LogEventLevel.Verbose))
            {
                Log.Logger.Verbose(exception, message);
            }

            if (logLevel.GetHashCode() == LogEventLevel.Debug.GetHashCode() && Log.Logger.IsEnabled(LogEventLevel.Debug))
            {
                Log.Logger.Debug(exception, message);
            }

            if (logLevel.GetHashCode() == LogEventLevel.Error.GetHashCode() && Log.Logger.IsEnabled(LogEventLevel.Error))
            {
                Log.Logger.Error(exception, message);
            }

            if (logLevel.GetHashCode() == LogEventLevel.Fatal.GetHashCode() && Log.Logger.IsEnabled(LogEventLevel.Fatal))
            {
                Log.Logger.Fatal(exception, message);
            }

            if (logLevel.GetHashCode() == LogEventLevel.Information.GetHashCode() && Log.Logger.IsEnabled(LogEventLevel.Information))
            {
                Log.Logger.Information(exception, message);
            }

            if (logLevel.GetHashCode() == LogEventLevel.Warning.GetHashCode() && Log.Logger.IsEnabled(LogEventLevel.Warning))
            {
                Log.Logger.Warning(exception, message);
            }
        }
    }
}
