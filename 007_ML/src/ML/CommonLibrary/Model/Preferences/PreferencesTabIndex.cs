/*
 * Tab indexes 0 and 1, with Tab0 and Tab1 aliases.
 */
namespace ML.CommonLibrary.Model.Preferences
{
    public enum PreferencesTabIndex
    {
        General,
        Global,
        Tab0 = General,
        Tab1 = Global
    }
}
