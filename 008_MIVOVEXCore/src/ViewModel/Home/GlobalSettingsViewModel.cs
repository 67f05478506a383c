/*
 * Drives the global settings page. On initialization it loads the global settings once from the
 * program service and builds two SettingContainerViewModel views over that same data, one for the
 * ApplicationGlobal category and one for ApplicationAdvanced. The constructor wires a command that
 * navigates to the "Home" page, a restore command and a messenger subscription. Each
 * OnChangedGlobalSetting message reruns the whole initialization and replaces both containers with
 * new objects, which bound views then pick up.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.ViewModel.Common;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using ML.CommonLibrary.Model.Telemetry;
using Nito.Mvvm;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class GlobalSettingsViewModel : AsyncBaseViewModel
    {
        #region constructor

        private SettingContainerViewModel _globalSettings;
        private SettingContainerViewModel _globalAdvancedSettings;

        public GlobalSettingsViewModel()
        {
            NavigateHomeCommand = new RelayCommand(() =>
            {
                GetService<INavigationService>().NavigateTo("Home");
            });

            RestoreAllSettingscommand = new AsyncCommand(RestoreAllSettingsAsync);

            // This instance is registered as the recipient, so it receives every
            // OnChangedGlobalSetting sent through the shared messenger.
            GetService<IMessenger>().Register<OnChangedGlobalSetting>(this, OnChangedGlobalSettingValue);
        }
        #endregion

        #region commands
        public ICommand NavigateHomeCommand { get; }
        public ICommand RestoreAllSettingscommand { get; }

        #endregion

        #region View Model Bindings

        public SettingContainerViewModel GlobalSettings
        {
            get => _globalSettings;
            // A change is raised only when a different instance is assigned. Reinitialization
            // always creates new containers, so it always raises.
            private set
            {
                if (_globalSettings != value)
                {
                    _globalSettings = value;
                    SafeRaisePropertyChanged();
                }
            }
        }

        public SettingContainerViewModel GlobalAdvancedSettings
        {
            get => _globalAdvancedSettings;
            private set
            {
                if (_globalAdvancedSettings != value)
                {
                    _globalAdvancedSettings = value;
                    SafeRaisePropertyChanged();
                }
            }
        }

        #endregion

        #region localization

        public string GlobalSettings_Button_Back => TranslatedText.FromId(TranslationId.GlobalSettings_Button_Back).Text;

        public string GlobalSettings_Button_RestoreSettings => TranslatedText.FromId(TranslationId.GlobalSettings_Button_RestoreSettings).Text;

        public string GlobalSettings_Title => TranslatedText.FromId(TranslationId.GlobalSettings_Title).Text;

        public string General_Column_Heading_Settings => TranslatedText.FromId(TranslationId.General_Column_Heading_Settings).Text;

        public string General_Column_Heading_Value => TranslatedText.FromId(TranslationId.General_Column_Heading_Value).Text;

        public string General_Column_Heading_GPU_Usage => TranslatedText.FromId(TranslationId.General_Column_Heading_GPU_Usage).Text;

        public string GlobalSettings_Advanced_Title => TranslatedText.FromId(TranslationId.GlobalSettings_Advanced_Title).Text;

        public string GlobalSettings_TotalGPU_Title => TranslatedText.FromId(TranslationId.GlobalSettings_TotalGPU_Title).Text;

        #endregion

        #region override functions

        protected override async Task OnInitializeViewModelAsync()
        {
            var service = GetService<IProgramService>();
            // Both containers take the same globalSettings object and differ only in the category
            // passed.
            var globalSettings = await service.GetGlobalSettingsAsync();

            GlobalSettings = new SettingContainerViewModel(globalSettings, SettingCategory.ApplicationGlobal);
            GlobalAdvancedSettings = new SettingContainerViewModel(globalSettings, SettingCategory.ApplicationAdvanced);
        }
        #endregion


        private async Task RestoreAllSettingsAsync()
        {
            await Dialogs.ShowMessage("place holder", "place holder");
        }

        /// <summary>
        /// The message contents are ignored; everything is reloaded from the program service.
        /// </summary>
        private async void OnChangedGlobalSettingValue(OnChangedGlobalSetting obj)
        {
            await OnInitializeViewModelAsync();
        }
    }
}
