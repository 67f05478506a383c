/*
 * Represents the global game settings tab in preferences. It exposes the shared
 * GlobalSettingsViewModel from the service locator and a translated tab title.
 */
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Home;
using ML.CommonLibrary.Model.Preferences;
using ML.CommonLibrary.Util;
using System.Threading.Tasks;
using MIVOVEX.Core.Service;

namespace MIVOVEX.Core.ViewModel.Preferences
{
    public class GlobalSettingsPreferencesViewModel : BasePreferencesItemViewModel
    {
        #region Constructor

        public GlobalSettingsPreferencesViewModel()
        {
            CustomSettings = CustomUISettings.Instance;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Declared with new, so it hides the base field. The base constructor sets the base field,
        /// and this constructor sets this one from CustomUISettings.Instance as well.
        /// </summary>
        public new CustomUISettings CustomSettings;

        #endregion

        #region Properties
        /// <summary>
        /// Gets the global settings view model.
        /// </summary>
        public GlobalSettingsViewModel GlobalSettingsVM
        {
            get
            {
                // Resolved on every read rather than stored, so callers get whatever instance the
                // service locator holds at that moment.
                return ServiceLocator.GetService<GlobalSettingsViewModel>();
            }
        }

        /// <summary>
        /// Gets the Title string.
        /// </summary>
        public string Title
        {
            get
            {
                 return TranslatedText.FromId(TranslationId.Preferences_PivotItem_GlobalGameSettings).Text;
            }
        }

        #endregion

        #region Methods
        protected override async Task OnInitializeViewModelAsync()
        {
            await base.OnInitializeViewModelAsync();
        }

        #endregion
    }
}
