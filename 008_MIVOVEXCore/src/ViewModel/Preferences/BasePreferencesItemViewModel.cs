/*
 * Common base for the preference tab view models, giving each one the shared CustomUISettings
 * instance to bind against.
 */
using MIVOVEX.Core.ViewModel.Home;

namespace MIVOVEX.Core.ViewModel.Preferences
{
    public class BasePreferencesItemViewModel : AsyncBaseViewModel
    {
        #region Constructor

        public BasePreferencesItemViewModel()
        {
            CustomSettings = CustomUISettings.Instance;
        }
        #endregion

        #region Fields

        public CustomUISettings CustomSettings;

        #endregion
    }
}
