using System;
using System.Threading;

namespace Igloo.Core.Common
{
    internal static class Retry
    {
        /// <summary>
        /// Calls action again, after delaySeconds, while it returns expectedValue, at most retries
        /// more times; returns the last result.
        /// </summary>
        internal static IntPtr OnExpectedValue(Func<IntPtr> action, IntPtr expectedValue, int retries, int delaySeconds)
        {
            var result = action();
            for (var i = 0; i < retries && result == expectedValue; i++)
            {
                Thread.Sleep(TimeSpan.FromSeconds(delaySeconds));
                result = action();
            }

            return result;
        }
    }
}
