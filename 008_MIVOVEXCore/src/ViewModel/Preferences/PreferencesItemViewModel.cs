/*
 * Plain class with no state or behavior beyond a parameterless constructor.
 */
namespace MIVOVEX.Core.ViewModel.Preferences
{
    public class PreferencesItemViewModel
    {
        #region Constructor

        public PreferencesItemViewModel()
        {
        }

        #endregion
    }
}
