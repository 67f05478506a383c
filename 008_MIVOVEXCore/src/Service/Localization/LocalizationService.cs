/*
 * Forwards language and text requests to the injected resource loader, which decides the culture
 * and the strings.
 */
using System.Collections.Generic;

namespace MIVOVEX.Core.Service.Localization
{
    /// <summary>Translates through the resource loader.</summary>
    public class LocalizationService : ILocalizationService
    {
        private readonly ILocalizationResourceLoader _loader;

        public LocalizationService(ILocalizationResourceLoader loader)
        {
            _loader = loader;
        }

        public string CurrentLanguageCode
        {
            get => _loader.CurrentLanguageCode;
            set => _loader.CurrentLanguageCode = value;
        }

        public bool IsCurrentLanguageRightToLeft => _loader.IsCurrentLanguageRightToLeft;

        /// <summary>
        /// The key is the enum member's name, so a member the loader has no text for comes back
        /// null.
        /// </summary>
        public string Translate(TranslationId identifier) => _loader.GetString(identifier.ToString());

        public IEnumerable<string> GetAvailableLanguages() => _loader.GetAvailableLanguages();
    }
}
