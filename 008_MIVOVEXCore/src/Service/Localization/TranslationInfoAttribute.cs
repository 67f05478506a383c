using System;

namespace MIVOVEX.Core.Service.Localization
{
    /// <summary>
    /// Marks a TranslationId member with its screen area, its English text and a note for
    /// translators; the English text is what TranslatedText shows when no localization service is
    /// registered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TranslationInfoAttribute : Attribute
    {
        public TranslationInfoAttribute(string area, string text, string description)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
