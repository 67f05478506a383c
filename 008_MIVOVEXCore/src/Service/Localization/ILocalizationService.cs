/*
 * Translates identifiers into strings for the current language. The language can be read, changed
 * and checked for right-to-left layout.
 */
using System.Collections.Generic;

namespace MIVOVEX.Core.Service.Localization
{
	public interface ILocalizationService
	{
		string CurrentLanguageCode { get; set; }
		bool IsCurrentLanguageRightToLeft { get; }

		string Translate(TranslationId identifier);

		IEnumerable<string> GetAvailableLanguages();
	}
}
