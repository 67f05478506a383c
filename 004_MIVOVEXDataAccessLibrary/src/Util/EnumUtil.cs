/*
 * Extension that converts an int to enum T when the value is a defined member, and otherwise
 * returns the supplied default.
 */
using System;

namespace MIVOVEX.DataAccessLibrary.Util
{
    public static class EnumUtil
    {
        public static T GetValueOrDefault<T>(this int value, T defaultValue)
        {
            if (Enum.IsDefined(typeof(T), value))
            {
                return (T)Enum.ToObject(typeof(T), value);
            }
            return defaultValue;
        }
    }
}
