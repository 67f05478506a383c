using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.Localization
{
    /// <summary>
    /// A text named by its TranslationId, with the arguments for its {0}... items. The text is
    /// looked up each time it is read: from the registered ILocalizationService, else the English
    /// text of the member's TranslationInfo attribute. A plain string does not convert to it.
    /// </summary>
    public class TranslatedText
    {
        private readonly object[] _arguments;

        public TranslatedText(TranslationId id, params object[] arguments)
        {
            Id = id;
            _arguments = arguments ?? new object[0];
        }

        public TranslationId Id { get; }

        public string Text
        {
            get
            {
                var text = ServiceLocator.GetService<ILocalizationService>()?.Translate(Id)
                    ?? typeof(TranslationId).GetField(Id.ToString())?.GetCustomAttribute<TranslationInfoAttribute>()?.Text
                    ?? Id.ToString();
                return _arguments.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, _arguments);
            }
        }

        public Task<string> GetTextAsync() => Task.FromResult(Text);

        public static TranslatedText FromId(TranslationId id) => new TranslatedText(id);

        public static implicit operator TranslatedText(TranslationId id) => new TranslatedText(id);

        public static implicit operator string(TranslatedText text) => text?.Text;

        public override string ToString() => Text;
    }

    public static class Translator
    {
        public static TranslatedText AsText(TranslationId id) => new TranslatedText(id);
    }
}
