/*
 * Sets up the home page. The constructor builds the Games and Programs tab view models and the
 * capture view model, and it reads the corporate-user flag and driver CUI info synchronously from
 * IHomeService. It then exposes either Programs or Games as the single entry in Items, which later
 * OnShowGamesChanged messages swap. On initialization it shows the legal dialog until the user has
 * accepted it once; acceptance is stored in local settings, and refusal leads to shutdown. It may
 * then show the recommended actions panel. Other members send telemetry for tab clicks and open an
 * external link or the global settings page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.BackgroundTasks;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Landing;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Model.Telemetry;
using Nito.Mvvm;
using Windows.Storage;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Home;
using ML.CommonLibrary.Model.Game;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class HomeViewModel : BasePageViewModel
    {
        /// <summary>
        /// Set only when IHomeService resolves. In driver mode, OnInitializeViewModelAsync reads
        /// HasNonStoreCUI from it, and a null value there throws and is logged by that method's
        /// catch.
        /// </summary>
        private readonly DriverCUIInfo _driverCUIInfo;
        private bool _enableGlobal;
        private IEnumerable<HomeItemViewModel> _items;

        public HomeViewModel()
        {
            _enableGlobal = false;
            Games = new ProgramsTabViewModel(ProgramType.Game);
            NavigateGlobalSettingsCommand = new RelayCommand(() =>
            {
                GlobalSettingsButton();
            });

            Programs = new ProgramsTabViewModel(ProgramType.Program);
            Capture = new CaptureViewModel();

            // Defaults to false, so without IHomeService the Games tab is shown.
            bool corporateuser = false;
            IHomeService home = this.GetService<IHomeService>();
            if (home != null)
            {
                // GetAwaiter().GetResult() blocks the constructor until each home service call
                // completes.
                corporateuser = home.GetCorporateUserFlag().GetAwaiter().GetResult();
                _driverCUIInfo = home.GetDriverCUIInfoAsync().GetAwaiter().GetResult();
            }

            if (corporateuser == true)
            {
                Items = new HomeItemViewModel[] { Programs };
            }
            else
            {
                Items = new HomeItemViewModel[] { Games };
            }

            // EnableGlobalSettings keeps its false default unless both the initializer and
            // navigation services resolve. It is then false only for one specific CoreFamily value
            // and true for every other.
            IAllInitializationService initializerService = GetService<IAllInitializationService>();
            if (initializerService != null)
            {
                INavigationService navigationService = GetService<INavigationService>();
                if (navigationService != null)
                {
                    CoreFamily family = initializerService.GetCoreFamily();
                    if (family == CoreFamily.Celeron)
                    {
                        EnableGlobalSettings = false;
                    }
                    else
                    {
                        EnableGlobalSettings = true;
                    }
                }
            }

            // Each later OnShowGamesChanged message replaces Items with the chosen tab.
            GetService<IMessenger>().Register<OnShowGamesChanged>(this, OnShowGamesChangedAsync);
        }
        public bool EnableGlobalSettings
        {
            get => _enableGlobal;

            set
            {
                if (_enableGlobal != value)
                {
                    _enableGlobal = value;
                    SafeRaisePropertyChanged(nameof(EnableGlobalSettings));
                }
            }
        }

        public ICommand NavigateGlobalSettingsCommand { get; private set; }

        /// <summary>
        /// A new AsyncCommand is created on every read of this property.
        /// </summary>
        public ICommand OpenIntelGamePlay => new AsyncCommand(OpenIntelGamePlayAsync);

        public string Home_Intel_GamePlay_Text => TranslatedText.FromId(TranslationId.Home_Intel_GamePlay_Text).Text;

        public string Home_Global_Button_Text => TranslatedText.FromId(TranslationId.Home_Tab_Title_Global).Text;

        #region Public Properties

        public IEnumerable<HomeItemViewModel> Items
        {
            get => _items;

            set
            {
                _items = value;
                // Notification is raised on every assignment, even when the same sequence is
                // assigned again.
                SafeRaisePropertyChanged(nameof(Items));
            }
        }

        public ProgramsTabViewModel Games { get; }

        public ProgramsTabViewModel Programs { get; }

        public CaptureViewModel Capture { get; }

        #endregion

        #region Task Helper Functions

        /// <summary>
        /// Returns true only when AppFirstTimeKey exists, is not null and its string form parses as
        /// true. bool.TryParse ignores case, so "True" gives true, while "1", a missing key or an
        /// exception give false. A null settings argument throws before the try.
        /// </summary>
        public async Task<bool> GetAppStartedStatusAsync(ApplicationDataContainer settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            try
            {
                if (settings.Values.TryGetValue("AppFirstTimeKey", out var appFirstTimeKey) && appFirstTimeKey != null)
                {
                    appFirstTimeKey = appFirstTimeKey.ToString();
                    if (bool.TryParse(appFirstTimeKey.ToString(), out var appFirstTimeBool))
                    {
                        bool result = await Task.FromResult(appFirstTimeBool);
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<HomeViewModel>(
                    "GetAppStartedStatusAsync. Exception:" + e.Message + e.InnerException, LogLevel.Debug);

            }

            bool fail = await Task.FromResult(false);
            return fail;
        }
        #endregion

        #region Task Tasks

        public async Task RecordTelemetryTabSwitch(HomeConst.HomeTabIndex tabIndex, TranslationId id)
        {
            // The Games index sends one of two events, depending on whether that tab is titled
            // Games or Programs; any other id sends nothing. Indices other than the two cases send
            // no event.
            switch (tabIndex)
            {
                // Games = 0,
                // Display = 1,
                case HomeConst.HomeTabIndex.Games: // 0
                    if (id == TranslationId.Home_Tab_Title_Games)
                    {
                        await GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom,
                            "Home_Games_Tab_Clicked");
                    }
                    else if (id == TranslationId.Home_Tab_Title_Programs)
                    {
                        await GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom,
                            "Home_Programs_Tab_Clicked");
                    }

                    break;
                case HomeConst.HomeTabIndex.Display: // 1
                    await GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom,
                        "Home_Capture_Tab_Clicked");
                    break;
            }

            await Task.CompletedTask;
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {
                await base.OnInitializeViewModelAsync();
                var settings = ApplicationData.Current.LocalSettings;

                // GetResult blocks on the status check. A false result shows the legal dialog on
                // every start until the user accepts.
                if (!GetAppStartedStatusAsync(settings).GetAwaiter().GetResult())
                {
                    bool agreedToTerms = await Dialogs.ShowLegalDialogAsync(new LandingLegalViewModel());

                    if (agreedToTerms)
                    {
                        // Stored as the string "true", which GetAppStartedStatusAsync parses on
                        // the next start.
                        settings.Values["AppFirstTimeKey"] = "true";
                        // The telemetry task is not awaited, so the dialog flow does not wait on
                        // it.
                        GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom,
                            "Home_License_Allow").Forget();
                    }
                    else
                    {
                        //Close The Background Tasks before closing
                        var backgroundTasksService = GetService<IBackgroundTasksService>();
                        // Background tasks are deregistered and the denial is recorded before the
                        // bridge call, which is made with exitApp set.
                        if (backgroundTasksService != null && backgroundTasksService.IsRegistered())
                        {
                            backgroundTasksService.Deregister();
                        }

                        GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom,
                            "Home_License_Deny").Forget();
                        await DesktopBridgeUtil.Call<bool>(BridgeCommand.PopulateCoreInfo, exitApp: true);
                    }
                }

                // When the named package is present, the recommended actions check always runs.
                // Otherwise it runs only if the driver info reports a non-store CUI.
                bool appUpState = await GetService<ILauncherHelper>().GetPackageInfo("AppUp.IntelGraphicsControlPanel_8j3eq9eme6ctt");
                if (appUpState) //AppUP Mode
                {
                    // The returned task is not awaited, so initialization finishes without waiting
                    // for the panel.
                    ShowRecommendedActionsAsync();
                }
                else //Driver Mode
                {
                    if (_driverCUIInfo.HasNonStoreCUI)
                    {
                        ShowRecommendedActionsAsync();
                    }
                }

            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<HomeViewModel>(
                    "OnInitializeViewModelAsync. Exception:" + e.Message + e.InnerException, LogLevel.Debug);
            }
        }

        private async void OnShowGamesChangedAsync(OnShowGamesChanged obj)
        {
            if (!obj.Value)
            {
                // False shows only Programs and true shows only Games, replacing whichever tab was
                // shown.
                Items = new ProgramsTabViewModel[] { Programs };
            }
            else
            {
                Items = new ProgramsTabViewModel[] { Games };
            }
        }

        /// <summary>
        /// The panel is shown unless the UninstallCUIPopup row exists with an Id above 0 and its
        /// Value turns the flag off. bool.TryParse writes false when parsing fails, so a Value of
        /// "false" or an unreadable value such as "no" both suppress the panel.
        /// </summary>
        private async Task ShowRecommendedActionsAsync()
        {
            bool cuiUninstallPopupEnabled = true;
            PreferencesTable cuiUninstallPopupEnabledPreference = await ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync("UninstallCUIPopup");
            if (cuiUninstallPopupEnabledPreference != null && cuiUninstallPopupEnabledPreference.Id > 0)
            {
                bool.TryParse(cuiUninstallPopupEnabledPreference.Value, out cuiUninstallPopupEnabled);
            }

            if (cuiUninstallPopupEnabled)
            {
                IUIDialogService panelService = this.GetService<IUIDialogService>();
                if (panelService != null)
                {
                    await panelService.ShowRecommendedActionsPanelAsync();
                }
            }

            await Task.CompletedTask;
        }

        private async Task OpenIntelGamePlayAsync()
        {
            GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom, "Games_Open_GamePlay_Link").Forget();
            // The base link comes from the translation table, and a fixed query suffix is appended
            // before launch.
            string activeLink = TranslatedText.FromId(TranslationId.Home_Intel_GamePlay_Link).Text + "/?=IGCC";
            await this.GetService<ILauncherHelper>().LaunchAsync(activeLink);
        }

        /// <summary>
        /// Telemetry is sent without waiting, then navigation goes to "Preferences" with
        /// "Preferences/GlobalSettings" as the parameter.
        /// </summary>
        private void GlobalSettingsButton()
        {
            GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.ControlPanelCustom,
                "Games_Open_GlobalSettings").Forget();
            INavigationService navigationService = GetService<INavigationService>();
            navigationService.NavigateTo("Preferences", "Preferences/GlobalSettings");
        }
        #endregion
    }
}
