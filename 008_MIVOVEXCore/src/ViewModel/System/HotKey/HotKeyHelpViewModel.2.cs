/*
 * Help view model for hotkeys, built either from a hotkey item view model or from an already
 * prepared SettingHelp object.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.ViewModel.Common;
using ML.CommonLibrary.Model.HotKey;
using ML.CommonLibrary.Service.Hotkey;

namespace MIVOVEX.Core.ViewModel.System.Hotkey
{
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
            // Change notifications for all six displayed properties make bound views re-read them
            // once _help is assigned.
            SafeRaisePropertyChanged("Name");
            SafeRaisePropertyChanged("ImageSourceUri");
            SafeRaisePropertyChanged("Description");
            SafeRaisePropertyChanged("WhyDescription");
            SafeRaisePropertyChanged("WhatDescription");
            SafeRaisePropertyChanged("LargeImageSourceUri");
        }
    }
}
