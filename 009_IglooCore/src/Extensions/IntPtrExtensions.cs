using System;
using Igloo.Core.Common;

namespace Igloo.Core.Extensions
{
    public static class IntPtrExtensions
    {
        /// <summary>
        /// A code is an error when it is negative or its last three digits reach 100, so 3300 and
        /// 1100 are errors.
        /// </summary>
        public static bool IsError(this IntPtr value)
        {
            return (int)value < 0 || (int)value % 1000 >= 100;
        }

        public static bool IsOk(this IntPtr value)
        {
            // Codes like 0 or 2050 are ok because their remainder mod 1000 is below 100.
            return (int)value >= 0 && (int)value % 1000 < 100;
        }

        // Additions for neater code
        public static bool Is(this IntPtr value, ReturnCode returnCode)
        {
            return value == (IntPtr)(int)returnCode;
        }

        public static bool IsNot(this IntPtr value, ReturnCode returnCode)
        {
            return value != (IntPtr)(int)returnCode;
        }
    }
}
