/*
 * Abstracts one selectable value for a setting, with its label, raw or typed value, and text
 * brush.
 */
using Windows.UI.Xaml.Media;

namespace MIVOVEX.Core.Model
{
    public interface IOptionValue
    {
        string Label { get; }

        object Value { get; }

        bool IsCustom { get; }

        bool IsCustomVisible { get; }

        SolidColorBrush TextColor { get; }
    }

    public interface IOptionValue<T> : IOptionValue
    {
        T TypedValue { get; }
    }
}
