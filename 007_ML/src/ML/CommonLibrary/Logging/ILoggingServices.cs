/*
 * One logging call: a message for type T, at Verbose by default, with an optional exception.
 */
using System;

namespace ML.CommonLibrary.Logging
{
    public interface ILoggingServices
    {
        void WriteLine<T>(string message, LogLevel logLevel = LogLevel.Verbose, Exception exception = null);
    }
}
