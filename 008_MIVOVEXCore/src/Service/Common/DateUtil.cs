/*
 * Turns a DateTime into localized relative text such as a count of years, months, days, hours,
 * minutes or seconds, and formats a date for a culture. TimeAgo checks the elapsed span from the
 * largest unit down, uses the first unit that applies, and picks a singular or plural translation
 * id by whether the count is 1.
 */
using System;
using System.Globalization;
using MIVOVEX.Core.Service.Localization;

namespace MIVOVEX.Core.Service.Common
{
    public static class DateUtil
    {
        public static string TimeAgo(DateTime dt)
        {
            var response = string.Empty;
            // A future dt makes every component negative, so it falls through to the final "just
            // now" branch.
            var time = DateTime.Now - dt;
            // 365 days does not pass this test and is handled by the month branch instead.
            if (time.Days > 365)
            {
                // Whole years, for example 400 days gives 1 year.
                var value = time.Days / 365;
                if (value != 1)
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Years, value).Text;
                }
                else
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Year, value).Text;
                }
            }
            else if (time.Days > 30)
            {
                // 30.4167 is the average month length; 45 days gives Floor(46 / 30.4167) = 1
                // month, and 60 days gives Floor(61 / 30.4167) = 2 months.
                var value = Math.Floor((time.Days + 1) / 30.4167);
                // Up to 365 days can reach here; 365 gives Floor(366 / 30.4167) = 12, which is
                // shown as 1 year.
                if (value > 11)
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Year, 1).Text;
                }
                else if (value != 1)
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Months, value).Text;
                }
                else
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Month, value).Text;
                }
            }
            else if (time.Days > 0)
            {
                if (time.Days != 1)
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Days, time.Days).Text;
                }
                else
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Day, time.Days).Text;
                }
            }
            else if (time.Hours > 0)
            {
                if (time.Hours != 1)
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Hours, time.Hours).Text;
                }
                else
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Hour, time.Hours).Text;
                }
            }
            else if (time.Minutes > 0)
            {
                if (time.Minutes != 1)
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Minutes, time.Minutes).Text;
                }
                else
                {
                    response = new TranslatedText(TranslationId.ProgramSettings_Profile_Minute, time.Minutes).Text;
                }
            }
            else if (time.Seconds > 5)
            {
                response = new TranslatedText(TranslationId.ProgramSettings_Profile_Seconds, time.Seconds).Text;
            }
            else if (time.Seconds <= 5)
            {
                response = TranslatedText.FromId(TranslationId.ProgramSettings_Profile_JustNow).Text;
            }
            return response;
        }

        public static string Datetime(DateTime dt, string languageCode = default(string))
        {
            // Null and empty both fall back to en-us; any other name must be a culture that
            // CultureInfo recognizes, or its constructor throws.
            if (string.IsNullOrEmpty(languageCode))
            {
                languageCode = "en-us";
            }
            return dt.ToString(new CultureInfo(languageCode));
        }
    }
}
