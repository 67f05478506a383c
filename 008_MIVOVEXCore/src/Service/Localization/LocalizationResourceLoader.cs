/*
 * Serves the localization service from the current thread's culture and from reflection over
 * TranslationId's members, and offers English as its only language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MIVOVEX.Core.Service.Localization
{
    /// <summary>
    /// The texts are the English ones of the TranslationId members' TranslationInfo attributes;
    /// dates are formatted in the current culture.
    /// </summary>
    public class LocalizationResourceLoader : ILocalizationResourceLoader
    {
        public string CurrentLanguageCode
        {
            get => CultureInfo.CurrentUICulture.Name;
            // Sets both the UI culture and the formatting culture, so texts and the dates below
            // follow one language; a culture name .NET does not know throws
            // CultureNotFoundException.
            set => CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo(value);
        }

        public bool IsCurrentLanguageRightToLeft => CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;

        public string GetCurrentLanguage() => CurrentLanguageCode;

        public string GetLocalizedDateAndTime(DateTime dateTime) => dateTime.ToString("g", CultureInfo.CurrentCulture);

        public string GetLocalizedDate(DateTime dateTime) => dateTime.ToString("d", CultureInfo.CurrentCulture);

        public IEnumerable<string> GetAvailableLanguages() => new[] { "en-US" };

        /// <summary>
        /// Treats the key as a TranslationId member name; an unknown name, or a member without the
        /// attribute, gives null.
        /// </summary>
        public string GetString(string key) => typeof(TranslationId).GetField(key)?.GetCustomAttribute<TranslationInfoAttribute>()?.Text;

        public void ResetLoader()
        {
        }
    }
}
