/*
 * Pairs a typed value with a display label for option lists, exposing the value both typed and
 * boxed through the generic and non-generic IOptionValue interfaces. The label is either a plain
 * string or a TranslatedText, fixed by whichever constructor or Create overload is used, and Label
 * picks between them. Equality and hashing depend only on the value. The text colour is read from
 * the shared CustomUISettings instance on every access.
 */
using MIVOVEX.Core.Service.Localization;
using Windows.UI.Xaml.Media;

namespace MIVOVEX.Core.Model
{
    public class OptionValue<T> : IOptionValue<T>, IOptionValue
    {
        private readonly string _label;
        /// <summary>
        /// Left at its default by both string constructors, which is how Label knows to fall back
        /// to _label.
        /// </summary>
        private readonly TranslatedText _translatedLabel;
        private readonly bool _isCustom;
        /// <summary>
        /// Starts true, but IsCustomVisible also needs _isCustom, so it has no effect for
        /// non-custom options.
        /// </summary>
        private bool _isCustomVisible = true;

        public OptionValue(T value, string label)
        {
            this.TypedValue = value;
            _label = label;
            _translatedLabel = default(TranslatedText);
        }

        public OptionValue(T value, TranslatedText label)
        {
            this.TypedValue = value;
            _label = default(string);
            _translatedLabel = label;
        }


        public OptionValue(T value, string label, bool isCustom)
        {
            this.TypedValue = value;
            _label = label;
            _translatedLabel = default(TranslatedText);
            _isCustom = isCustom;
        }

        public string Label
        {
            get
            {
                // The TranslatedText constructor leaves _label null, so exactly one of the two
                // label sources is set.
                if (_translatedLabel == null)
                {
                    return _label;
                }
                else
                {
                    return _translatedLabel.Text;
                }
            }
        }

        public bool IsCustom => _isCustom;

        public bool IsCustomVisible
        {
            get
            {
                // Setting true on a non-custom option still reads false; for example, IsCustom
                // false and _isCustomVisible true gives false.
                return _isCustomVisible && this.IsCustom;
            }
            set
            {
                _isCustomVisible = value;
            }
        }

        public object Value => this.TypedValue;

        public T TypedValue { get; }

        public SolidColorBrush TextColor
        {
            get
            {
                return CustomUISettings.Instance.ListTextColor;
            }
        }

        public static OptionValue<T> Create(T value, string label)
        {
            return new OptionValue<T>(value, label);
        }

        public static OptionValue<T> Create(T value, string label, bool isCustom)
        {
            return new OptionValue<T>(value, label, isCustom);
        }

        public static OptionValue<T> Create(T value, TranslatedText label)
        {
            return new OptionValue<T>(value, label);
        }

        /// <summary>
        /// Two option values are equal when their values are equal.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            // Only the same closed generic type matches, so an OptionValue<int> never equals an
            // OptionValue<long> holding the same number.
            var other = obj as OptionValue<T>;
            if (other == null)
            {
                return false;
            }

            // Labels and IsCustom are ignored, so Create(5, "Five") equals Create(5, "5").
            return other.Value.Equals(this.Value);
        }

        public override int GetHashCode()
        {
            // The hash follows the value, matching Equals; a null value hashes to zero.
            return this.Value?.GetHashCode() ?? 0;
        }
    }
}
