/*
 * Supplies display text for a setting: name, description, a one-word label, a color name and
 * on/off wording. Each constructor fills either raw strings or TranslatedText values. The getters
 * prefer the translated text when it is present and fall back to the raw string otherwise. Only
 * the two color constructors set IsColor.
 */
using MIVOVEX.Core.Service.Localization;

namespace MIVOVEX.Core.Model
{
    public class SettingInformation
    {
        /// <summary>
        /// These initializers run on every construction, looking up the default on/off wording
        /// before a constructor may replace it.
        /// </summary>
        public string OffText { get; } = TranslatedText.FromId(TranslationId.GlobalSettings_Off).Text;

        public string OnText { get; } = TranslatedText.FromId(TranslationId.GlobalSettings_On).Text;

        /// <summary>
        /// The initializer supplies "Black" for constructors that do not set a color; a color
        /// constructor given null still yields "Black" through ColorName.
        /// </summary>
        private readonly string _colorName = "Black";
        private readonly string _name;
        private readonly TranslatedText _translatedName;
        private readonly string _description;
        private readonly TranslatedText _translatedDescription;
        private readonly string _oneWordIdentifier;
        private readonly TranslatedText _translatedOneWordIdentifier;

        public SettingInformation(string name, string description, bool hasHelpInformation)
        {
            this._name = name;
            this._description = description;
            this.HasHelpInformation = hasHelpInformation;
        }

        public SettingInformation(string name, string description, string oneWordIdentifier, string colorName, bool hasHelpInformation)
        {
            this._name = name;
            this._description = description;
            this.HasHelpInformation = hasHelpInformation;
            this._oneWordIdentifier = oneWordIdentifier;
            // IsColor is true only for the constructors that take a color name.
            this.IsColor = true;
            this._colorName = colorName;
        }

        public SettingInformation(TranslatedText name, TranslatedText description, bool hasHelpInformation)
        {
            this._translatedName = name;
            this._translatedDescription = description;
            this.HasHelpInformation = hasHelpInformation;
        }

        public SettingInformation(TranslatedText name, TranslatedText description, bool hasHelpInformation, string onText, string offText)
        {
            this._translatedName = name;
            this._translatedDescription = description;
            this.HasHelpInformation = hasHelpInformation;
            // Get-only auto-properties can be assigned in a constructor, overriding the translated
            // defaults.
            this.OnText = onText;
            this.OffText = offText;
        }

        public SettingInformation(TranslatedText name, TranslatedText description, TranslatedText oneWordIdentifier, string colorName, bool hasHelpInformation)
        {
            this._translatedName = name;
            this._translatedDescription = description;
            this.HasHelpInformation = hasHelpInformation;
            this._translatedOneWordIdentifier = oneWordIdentifier;
            this.IsColor = true;
            this._colorName = colorName;
        }

        public bool IsColor { get; }

        public string ColorName => _colorName == null ? "Black" : _colorName;

        /// <summary>
        /// When built from raw strings, Name returns that string, which may be null.
        /// </summary>
        public string Name => _translatedName == null ? this._name : this._translatedName.Text;

        /// <summary>
        /// Returns an empty string when neither a translated nor a raw one-word identifier was
        /// given.
        /// </summary>
        public string OneWordIdentifier => _translatedOneWordIdentifier == null ? (this._oneWordIdentifier ?? string.Empty) : this._translatedOneWordIdentifier.Text;

        public string Description => _translatedDescription == null ? this._description : this._translatedDescription.Text;

        public bool HasHelpInformation { get; }
    }
}
