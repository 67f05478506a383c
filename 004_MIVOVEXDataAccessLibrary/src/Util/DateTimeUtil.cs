/*
 * Formats a DateTime as text using the given culture, falling back to en-us when the code is null
 * or empty.
 */
using System;

namespace MIVOVEX.DataAccessLibrary.Util
{
    class DateTimeUtil
    {
        public static string Datetime(System.DateTime dt, string languageCode = null)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                // Set it to defaut language code
                languageCode = "en-us";
            }

            // A culture name that is not recognised makes the CultureInfo constructor throw.
            return dt.ToString(new System.Globalization.CultureInfo(languageCode));
        }
    }
}
