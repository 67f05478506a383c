using System;
using System.Globalization;

namespace ML.CommonLibrary.Util
{
    public static class DateUtil
    {
        /// <summary>
        /// The date and time as text in the given culture, en-us when none is given.
        /// </summary>
        public static string Datetime(DateTime dt, string languageCode = default(string))
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                languageCode = "en-us";
            }
            return dt.ToString(new CultureInfo(languageCode));
        }
    }
}
