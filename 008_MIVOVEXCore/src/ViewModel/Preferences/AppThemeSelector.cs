/*
 * Holds one selectable theme entry: a numeric id, a display title and the ThemeProfiles value it
 * applies. All three are fixed once the constructor finishes.
 */
using MIVOVEX.Core.Service.Localization;
using ML.CommonLibrary.Model.Preferences;
using ML.CommonLibrary.Util;

namespace MIVOVEX.Core.ViewModel.Preferences
{
    public class AppThemeSelector
    {
        #region Props
        public string Title { get; }

        public int Id { get; }

        public ThemeProfiles Themes { get; }

        #endregion

        #region Constructor
        /// <summary>
        /// Resolves the title from its TranslationId once, here, so Title keeps the text of the
        /// language active at construction.
        /// </summary>
        public AppThemeSelector(int id, Service.Localization.TranslationId title, ThemeProfiles theme)
        {
            Id = id;
            Title = TranslatedText.FromId(title).Text;
            Themes = theme;
        }

        public AppThemeSelector(int id, string title, ThemeProfiles theme)
        {
            Id = id;
            Title = title;
            Themes = theme;
        }
        #endregion
    }
}
