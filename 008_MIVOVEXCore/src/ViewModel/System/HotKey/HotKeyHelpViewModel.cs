/*
 * Builds help content for a hotkey, either from a hotkey item view model or from a ready
 * SettingHelp record. The second path raises change notifications for the six displayed help
 * properties so that bound views refresh.
 */
namespace MIVOVEX.Core.ViewModel.System.HotKey
{
    using Core.Model;
    using Core.ViewModel.Common;

    public class HotKeyHelpViewModel : HelpViewModel
    {
        public HotKeyHelpViewModel(HotKeyItemViewModel model)
        {
            _hotkeyModel = model;
            OnInitializeViewModelAsync();
            CustomSettings = CustomUISettings.Instance;
        }

        public HotKeyHelpViewModel(SettingHelp help)
        {
            _help = help;
            SafeRaisePropertyChanged(nameof(Name));
            SafeRaisePropertyChanged(nameof(ImageSourceUri));
            SafeRaisePropertyChanged(nameof(Description));
            SafeRaisePropertyChanged(nameof(WhyDescription));
            SafeRaisePropertyChanged(nameof(WhatDescription));
            SafeRaisePropertyChanged(nameof(LargeImageSourceUri));
        }
    }
}
