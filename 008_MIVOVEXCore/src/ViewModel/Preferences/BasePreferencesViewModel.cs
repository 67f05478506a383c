/*
 * Builds the preferences page by creating the general and global-settings tab view models and
 * exposing them as Items. The global tab is left out when no global settings are available. It
 * also records telemetry when the user switches tabs.
 */
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.ViewModel.Home;
using ML.CommonLibrary.Model.Preferences;
using ML.CommonLibrary.Model.Telemetry;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Preferences
{
    public class BasePreferencesViewModel : BasePageViewModel
    {
        #region Constructor
        public BasePreferencesViewModel()
        {
            _preferencesViewModel = new PreferencesViewModel();
            _globalSettingsPreferencesViewModel = new GlobalSettingsPreferencesViewModel();

            CustomSettings = CustomUISettings.Instance;

            // The pattern match also fails when the service locator returns null, so the global
            // tab appears only if that view model, its GlobalSettings and a non-empty Items list
            // all exist. The check runs once here; settings that appear later do not add the tab.
            if (_globalSettingsPreferencesViewModel.GlobalSettingsVM is GlobalSettingsViewModel globalSettingsViewModel
                && globalSettingsViewModel.GlobalSettings != null
                && globalSettingsViewModel.GlobalSettings.Items != null
                && globalSettingsViewModel.GlobalSettings.Items.Count > 0)
            {
                Items = new BasePreferencesItemViewModel[]
                {
                    _preferencesViewModel,
                    _globalSettingsPreferencesViewModel
                };
            }
            else
            {
                Items = new BasePreferencesItemViewModel[]
                {
                    _preferencesViewModel
                };
            }
        }
        #endregion

        #region Fields

        public CustomUISettings CustomSettings;
        private readonly GlobalSettingsPreferencesViewModel _globalSettingsPreferencesViewModel;
        private readonly PreferencesViewModel _preferencesViewModel;

        #endregion

        #region Properties

        private IEnumerable<BasePreferencesItemViewModel> _items;
        /// <summary>
        /// The setter raises a change notification on every assignment, even when the same sequence
        /// is assigned again.
        /// </summary>
        public IEnumerable<BasePreferencesItemViewModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                SafeRaisePropertyChanged(nameof(Items));
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Maps the selected tab to a telemetry event and awaits the write. Tab0 is the general tab
        /// and Tab1 the global tab; any other index writes nothing.
        /// </summary>
        public async Task RecordTelemetryTabSwitch(PreferencesTabIndex tabIndex)
        {
            switch (tabIndex)
            {
                case PreferencesTabIndex.Tab0:
                    await ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Event, "Preferences_Page_General_Tab_Clicked");
                    break;
                case PreferencesTabIndex.Tab1:
                    await ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Event, "Preferences_Page_Global_Tab_Clicked");
                    break;
                default: 
                    break;
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Adds no work of its own; initialization is left to the base page view model.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            await base.OnInitializeViewModelAsync();
        }
        #endregion
    }
}
