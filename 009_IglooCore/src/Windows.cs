/*
 * Launches an external program and reports the outcome as an IntPtr status code for
 * IntPtrExtensions to classify.
 */
using System;
using System.Diagnostics;

namespace Igloo.Core
{
    public static class Windows
    {
        public static IntPtr RunExternalExecutable(string executable, string arguments)
        {
            // IsError treats 3101 as an error, since 3101 % 1000 = 101.
            if (string.IsNullOrWhiteSpace(executable))
                return (IntPtr)3101;

            var startInfo = new ProcessStartInfo
            {
                FileName = executable
            };

            if (!string.IsNullOrWhiteSpace(arguments))
                startInfo.Arguments = arguments;

            // A null result means no new process was started. Failures such as a missing file
            // throw instead of returning a code.
            if (Process.Start(startInfo) != null)
                return (IntPtr)0;

            return (IntPtr)3300;
        }
    }
}
