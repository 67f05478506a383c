/*
 * Backs a preferences page by reading the theme and each toggle from the preferences service when
 * the view model initializes, and passing the user's later changes back to that service.
 * Initialization loads the theme list, the selected theme, promotions, notifications, tray icon,
 * gaming and lock display in a fixed order, raising a property change after each one. Promotion,
 * Notification and ThemeSelected are assigned through their setters during loading, so each loaded
 * value is also sent back to the service. The tray icon, gaming and lock display values are
 * written straight to their fields. The gaming toggle also drives the CorporateUser flag, which
 * the constructor first seeds from the home service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Preferences;
using ML.CommonLibrary.Logging;
using static MIVOVEX.Core.Service.Localization.TranslatedText;

namespace MIVOVEX.Core.ViewModel.Preferences
{
    /// <summary>
    /// Label properties call FromId on every read and cache no text, while toggle state lives in
    /// the private fields below.
    /// </summary>
    public class PreferencesViewModel : BasePreferencesItemViewModel
    {
        AppThemeSelector _themeSelected;

        bool _promotionEnabled;
        bool _notificationEnabled;
        bool _trayIconToggle;
        string _currentLanguage;
        /// <summary>
        /// Seeded from the home service at construction and overwritten every time ShowGaming is
        /// set.
        /// </summary>
        bool _corporateUser;
        bool _showGaming;
        bool _lockDisplay;
        /// <summary>
        /// Only initialization assigns this, from the service's report of whether lock display is
        /// supported.
        /// </summary>
        bool _showLockDisplay;

        public PreferencesViewModel()
        {
            // CorporateUser reads false until this lookup finishes, and stays false when there is
            // no home service.
            PopulateCorporateUserSetting();
        }

        public bool LocalizationEnable { get; set; }
        public string LayoutTheme => FromId(TranslationId.Preferences_Layout_Theme).Text;
        public string LayoutTheme_Detail => FromId(TranslationId.Preferences_Layout_Theme_Detail).Text;
        public string AppPreferences => FromId(TranslationId.Preferences_App_Preferences).Text;
        public bool CorporateUser => _corporateUser;
        public string SettingInfo_Preferences_Promotions_Title => FromId(TranslationId.SettingInfo_Preferences_Promotions_Title).Text;
        public string SettingInfo_Preferences_Promotions_Detail => FromId(TranslationId.SettingInfo_Preferences_Promotions_Detail).Text;
        public string SettingInfo_Preferences_Notification_Title => FromId(TranslationId.SettingInfo_Preferences_Notification_Title).Text;
        public string SettingInfo_Preferences_Notification_Detail => FromId(TranslationId.SettingInfo_Preferences_Notification_Detail).Text;
        public string SettingInfo_Preferences_TrayIcon_Title => FromId(TranslationId.SettingInfo_Preferences_TrayIcon_Title).Text;
        public string SettingInfo_Preferences_TrayIcon_Detail => FromId(TranslationId.SettingInfo_Preferences_TrayIcon_Detail).Text;

        public string SettingInfo_Preferences_Gaming_Title => FromId(TranslationId.SettingInfo_Preferences_Gaming_Title).Text;
        public string SettingInfo_Preferences_Gaming_Detail => FromId(TranslationId.SettingInfo_Preferences_Gaming_Detail).Text;
        public string SettingInfo_Preferences_LockDisplay_Title => FromId(TranslationId.SettingInfo_Preferences_LockDisplay_Title).Text;

        public string OffText => FromId(TranslationId.GlobalSettings_Off).Text;
        public string OnText => FromId(TranslationId.GlobalSettings_On).Text;
        public IEnumerable<string> Languages { get; private set; }
        /// <summary>
        /// Only stores the value; the setter raises no change and calls no service.
        /// </summary>
        public string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                _currentLanguage = value;
            }
        }
        public IEnumerable<AppThemeSelector> AppThemeItems { get; private set; }
        public AppThemeSelector ThemeSelected
        {
            get
            {
                return _themeSelected;
            }
            set
            {
                _themeSelected = value;

                // A null theme is logged and thrown as ArgumentNullException before SetTheme is
                // called or any change is raised.
                if (_themeSelected == null)
                {
                    LoggingServices.Instance.WriteLine<PreferencesViewModel>("ThemeSelected. Null value", LogLevel.Error);
                    throw new ArgumentNullException(nameof(_themeSelected));
                }

                // Send new theme to the service.
                GetService<IPreferencesService>().SetTheme(_themeSelected.Themes);

                SafeRaisePropertyChanged(nameof(ThemeSelected));
            }
        }

        public bool Promotion
        {
            get => _promotionEnabled;
            set
            {
                // The service write below runs on every assignment, including the one made while
                // loading.
                this.Set(nameof(Promotion), ref _promotionEnabled, value);
                GetService<IPreferencesService>().SetPromotions(value);
            }
        }

       
        public string Title => FromId(TranslationId.Preferences_PivotItem_GeneralSettings).Text;
        

        public bool Notification
        {
            get => _notificationEnabled;
            set
            {
                this.Set(nameof(Notification), ref _notificationEnabled, value);
                GetService<IPreferencesService>().SetNotifications(value);
            }
        }
        public bool TrayIcon
        {
            get => _trayIconToggle;
            set
            {
                // The service write, the optional dialog and the error logging all happen in
                // TrayIconToggle.
                TrayIconToggle(value);
            }
        
        }
        public bool ShowGaming
        {
            get { return _showGaming; }
            set
            {
                // The helper writes to the service only when the value differs, but it recomputes
                // CorporateUser every time.
                PopulateShowGamingSetting(value);
                SafeRaisePropertyChanged(nameof(ShowGaming));
            }
        }
        /// <summary>
        /// Read-only, with no setter; its value comes from initialization.
        /// </summary>
        public bool ShowLockDisplay
        {
            get { return _showLockDisplay; }
        }
        public bool LockDisplay
        {
            get { return _lockDisplay; }
            set
            {
                PopulateLockDisplaySetting(value);
                SafeRaisePropertyChanged(nameof(LockDisplay));
            }
        }
        /// <summary>
        /// An exception from any step stops the remaining loads and is logged with its message and
        /// inner exception, and the properties after that step are left unloaded.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            try
            {

                var svc = GetService<IPreferencesService>();

                // The theme list comes first. The ThemeSelected assignment below then sends the
                // loaded theme back through SetTheme, and if the service returns null it throws,
                // which ends loading here.
                AppThemeItems = await svc.GetAppThemes();
                SafeRaisePropertyChanged(nameof(AppThemeItems));

                ThemeSelected = svc.GetSelectedTheme();

                // Promotion and Notification go through their setters, so the loaded values are
                // written back through SetPromotions and SetNotifications.
                Promotion = await svc.GetPromotionValue();
                SafeRaisePropertyChanged(nameof(Promotion));

                Notification = await svc.GetNotificationValue();
                SafeRaisePropertyChanged(nameof(Notification));

                // This writes the field directly, not through TrayIcon, so loading neither calls
                // SetNotificationTrayIcon nor shows the tray icon dialog. The change for TrayIcon
                // is raised here.
                _trayIconToggle = await svc.GetTrayIconEnabledValue();
                SafeRaisePropertyChanged(nameof(TrayIcon));
                // The field is written directly, so CorporateUser is not recomputed while loading.
                _showGaming = await svc.GetShowGamingEnabledValue();
                SafeRaisePropertyChanged(nameof(ShowGaming));

                _showLockDisplay = await svc.GetLockDisplaySupportedValue();
                SafeRaisePropertyChanged(nameof(ShowLockDisplay));

                _lockDisplay = await svc.GetLockDisplayEnabledValue();
                SafeRaisePropertyChanged(nameof(LockDisplay));

                // This is reached only when every earlier load succeeded.
                LocalizationEnable = false; 
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<PreferencesViewModel>($"PreferencesPage. Exception:{e.Message}{e.InnerException?.ToString()}", LogLevel.Error);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Stores the new state, writes it to the service and shows the message only when the icon
        /// is turned on. A failure is logged and not rethrown, so the field may hold the new value
        /// even if the service write failed.
        /// </summary>
        async Task TrayIconToggle(bool value )
        {
            try 
            {
                this.Set(nameof(TrayIcon), ref _trayIconToggle, value);
                await GetService<IPreferencesService>().SetNotificationTrayIcon(value);

                if (value)
                {
                    await Dialogs.ShowMessage((TranslatedText)TranslationId.MessageBox_Toggle_TrayIcon_Details, (TranslatedText)TranslationId.MessageBox_Toggle_TrayIcon_Title);
                }
            } 
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<PreferencesViewModel>($"TrayIconToggle. Exception:{e.Message}{e.InnerException?.ToString()}", LogLevel.Error);
            }
        }

        /// <summary>
        /// Starts at false and keeps that value when GetService returns null.
        /// </summary>
        private async Task PopulateCorporateUserSetting()
        {
            _corporateUser = false;

            var hs = GetService<IHomeService>();
            if (hs != null)
            {
                _corporateUser = (await hs.GetCorporateUserFlag());
            }
        }
        /// <summary>
        /// Example: passing false, while gaming is shown, stores false, sends it, sets
        /// CorporateUser to true and raises CorporateUser. Passing true when it is already true
        /// skips the store and the service write but still sets CorporateUser to false and raises
        /// it.
        /// </summary>
        private async Task PopulateShowGamingSetting(bool value)
        {
            if (value != _showGaming)
            {
                this.Set(nameof(ShowGaming), ref _showGaming, value);

                GetService<IPreferencesService>().SetGamingValue(value);
            }

            // A user who hides gaming is a corporate user, as the home service reads it.
            if (value)
                _corporateUser = false;
            else
                _corporateUser = true;

            SafeRaisePropertyChanged(nameof(CorporateUser));
        }
        /// <summary>
        /// Uses the same guard as the gaming helper: only a differing value is stored and sent, and
        /// nothing else depends on it.
        /// </summary>
        private async Task PopulateLockDisplaySetting(bool value)
        {
            if (value != _lockDisplay)
            {
                this.Set(nameof(LockDisplay), ref _lockDisplay, value);

                GetService<IPreferencesService>().SetLockDisplayValue(value);
            }

        }
    }
}
