using System;
using System.Collections.Generic;

namespace MIVOVEX.Core.Service.Localization
{
    /// <summary>
    /// Wrapper for .net resource loading system.
    /// </summary>
    /// <remarks>
    /// Presents a service abstraction between the app and the .net StringResourceLoader.
    /// The service can be tweaked to support other localization services, for example,
    /// it may be desirable to employ a third party localization approach in the future
    /// or to load resources for a specific string resource file - e.g., "misc.resw"
    /// </remarks>
    public interface ILocalizationResourceLoader
    {
        /// <summary>
        /// Gets or sets the language (currently applied to this resource loader's thread).
        /// </summary>
        /// <value>The language.</value>
        /// <remarks>
        /// This is read from the Windows OS. When setting the language, it
        /// will override system, but not persist.
        /// </remarks>
        string CurrentLanguageCode { get; set; }

        /// <summary>
        /// Checks if the current language is right to left.
        /// </summary>
        bool IsCurrentLanguageRightToLeft { get; }

        /// <summary>
        /// Returns the current language.
        /// </summary>
        string GetCurrentLanguage();

        /// <summary>
        /// Formats a date, with or without the time, for the current language.
        /// </summary>
        string GetLocalizedDateAndTime(DateTime dateTime);

        string GetLocalizedDate(DateTime dateTime);

        /// <summary>
        /// Lists the language codes that can be assigned to CurrentLanguageCode.
        /// </summary>
        IEnumerable<string> GetAvailableLanguages();

        /// <summary>
        /// Looks up a localized string by its resource key.
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// Resets the state of the Resource loader
        /// </summary>
        void ResetLoader();
    }
}
