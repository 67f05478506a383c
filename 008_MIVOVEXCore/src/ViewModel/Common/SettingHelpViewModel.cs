/*
 * Help view model for a single setting: stores it, starts the inherited initialization and sets up
 * the learn-more command.
 */
using MIVOVEX.Core.Model;
using Nito.Mvvm;

namespace MIVOVEX.Core.ViewModel.Common
{
    public class SettingHelpViewModel : HelpViewModel
    {
        public SettingHelpViewModel(ISetting model)
        {
            _settingModel = model;
            OnInitializeViewModelAsync();
            LearnMoreCommand = new AsyncCommand(OnLearnMoreAsync);
            CustomSettings = CustomUISettings.Instance;
        }
    }
}
