/*
 * Writes each message both to the shared logging service, tagged with ArgumentParser as its source
 * type, and to the console with an invariant timestamp and a level marker. Errors are printed in
 * dark red, and the color is then reset to the one captured when the class was first used.
 */
using System;
using System.Globalization;
using ML.CommonLibrary.Logging;
using MIVOVEX.ML.TELVIRIXLoader.Service;

namespace MIVOVEX.ML.TELVIRIXLoader
{
    public static class Logger
    {
        private static readonly ConsoleColor defaultConsoleColor = Console.ForegroundColor;

        private static string LogDate => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        public static void Info(string message)
        {
            LoggingServices.Instance.WriteLine<ArgumentParser>(message, LogLevel.Info, null);
            Console.WriteLine(LogDate + " |INFO| " + message);
        }

        public static void Error(string message)
        {
            LoggingServices.Instance.WriteLine<ArgumentParser>(message, LogLevel.Error, null);

            Console.ForegroundColor = ConsoleColor.DarkRed;
            Console.WriteLine(LogDate + " |ERROR| " + message);
            Console.ForegroundColor = defaultConsoleColor;
        }
    }
}
