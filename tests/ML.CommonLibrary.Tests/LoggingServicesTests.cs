/*
 * Writes one line at each log level through the LoggingServices singleton, then reads back every
 * gcc_log_*.txt file to check which levels were kept. A fresh GUID tag marks this run's lines, so
 * text left by other runs or tests in the same folder can neither satisfy nor break the checks.
 */
using System;
using System.IO;
using System.Linq;
using ML.CommonLibrary.Logging;
using Xunit;

namespace ML.CommonLibrary.Tests
{
    public class LoggingServicesTests
    {
        [Fact]
        public void WritesAtAndAboveInformationAndDropsWhatIsBelow()
        {
            string home = Path.Combine(Path.GetTempPath(), "mlcl-" + Guid.NewGuid().ToString("N"));
            // Points the data home at an empty temporary folder before any of these writes.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            string tag = Guid.NewGuid().ToString("N");

            LoggingServices.Instance.WriteLine<LoggingServicesTests>(tag + " verbose", LogLevel.Verbose);
            LoggingServices.Instance.WriteLine<LoggingServicesTests>(tag + " debug", LogLevel.Debug);
            LoggingServices.Instance.WriteLine<LoggingServicesTests>(tag + " info", LogLevel.Info);
            LoggingServices.Instance.WriteLine<LoggingServicesTests>(tag + " warning", LogLevel.Warning);
            LoggingServices.Instance.WriteLine<LoggingServicesTests>(tag + " error", LogLevel.ERROR);
            LoggingServices.Instance.WriteLine<LoggingServicesTests>(tag + " silent", LogLevel.SILENT);

            // The log folder is found through LocalApplicationData, the same Intel/GCC location
            // that Tray.LogText reads under its data home.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel", "GCC");
            string text = string.Concat(Directory.GetFiles(folder, "gcc_log_*.txt").Select(ReadShared));

            Assert.Contains(tag + " info", text);
            // Warnings and errors carry a level prefix before the message; the info line is
            // matched without one.
            Assert.Contains("[WRN] " + tag + " warning", text);
            Assert.Contains("[ERR] " + tag + " error", text);
            // Verbose, Debug and SILENT lines are all dropped.
            Assert.DoesNotContain(tag + " verbose", text);
            Assert.DoesNotContain(tag + " debug", text);
            Assert.DoesNotContain(tag + " silent", text);
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets a log file be read while the logger may still hold it open
            // for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
