/*
 * Drives the recommended-actions dialog. On initialization it decides whether an uninstall
 * recommendation applies, and it exposes translated strings for the dialog. It logs telemetry for
 * cancel, uninstall and the do-not-show-again checkbox. The uninstall action opens the system apps
 * settings page rather than removing anything itself.
 */
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Model.Telemetry;
using ML.CommonLibrary.Util;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MIVOVEX.Core.ViewModel.RecommendedActions
{
    public class RecommendedActionsViewModel : AsyncBaseViewModel
    {
        #region Constructor
        public RecommendedActionsViewModel()
        {
            // Each button maps to an AsyncCommand over a private handler that receives the command
            // parameter.
            CancelCommand = new Nito.Mvvm.AsyncCommand(CancelAsync);
            UninstallCUICommand = new Nito.Mvvm.AsyncCommand(UninstallCUIAsync);
            CheckBoxCommand = new Nito.Mvvm.AsyncCommand(CheckBoxAsync);
        }
        #endregion

        #region Properties

        public ICommand CancelCommand { get; }
        public ICommand UninstallCUICommand { get; }

        public ICommand CheckBoxCommand { get; }

        public string Recommended_Actions_Dialog_Title
        {
            get { return TranslatedText.FromId(TranslationId.Recommended_Actions_Dialog_Title).Text; }
        }
        public string Recommended_Actions_Uninstall_CUI_Title
        {
            get { return TranslatedText.FromId(TranslationId.Recommended_Actions_Uninstall_CUI_Title).Text; }
        }
        public string Recommended_Actions_Uninstall_CUI_Desc
        {
            get { return TranslatedText.FromId(TranslationId.Recommended_Actions_Uninstall_CUI_Desc).Text; }
        }

        public string Recommended_Actions_CUI_DoNotShowThisAgain
        {
            get { return TranslatedText.FromId(TranslationId.Recommended_Actions_CUI_DoNotShowThisAgain).Text; }
        }

        private bool _isRecommendedActionAvailable = false;
        /// <summary>
        /// Starts false and is set only by RefreshAsync; the setter raises a change on every
        /// assignment.
        /// </summary>
        public bool IsRecommendedActionAvailable
        {
            get { return _isRecommendedActionAvailable; }
            set { _isRecommendedActionAvailable = value; SafeRaisePropertyChanged(nameof(IsRecommendedActionAvailable)); }
        }
        public string Recommended_Actions_CUI_Cancel
        {
            get { return TranslatedText.FromId(TranslationId.Recommended_Actions_CUI_Cancel).Text; }
        }
        public string Recommended_Actions_CUI_Uninstall
        {
            get { return TranslatedText.FromId(TranslationId.Recommended_Actions_CUI_Uninstall).Text; }
        }


        #endregion

        #region Methods
        /// <summary>
        /// Sets the flag to true when the package lookup for the named store package returns true.
        /// Otherwise it asks the home service for driver CUI info and uses HasNonStoreCUI. For
        /// example, with no store package and HasNonStoreCUI false, the flag ends false. The second
        /// query runs only when the first returns false.
        /// </summary>
        public async Task RefreshAsync()
        {
            bool storeBased = await ServiceLocator.GetService<ILauncherHelper>().GetPackageInfo("MelriVia.IntelGraphicsControlPanel_8j3eq9eme6ctt");
            if (storeBased)
            {
                IsRecommendedActionAvailable = true;
            }
            else
            {
                DriverCUIInfo cuiInfo = await ServiceLocator.GetService<IHomeService>().GetDriverCUIInfoAsync();
                if (cuiInfo.HasNonStoreCUI)
                {
                    IsRecommendedActionAvailable = true;
                }
                else
                {
                    IsRecommendedActionAvailable = false;
                }
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Initialization consists only of the availability check, so from then on the flag
        /// reflects the system state found at that time.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            await RefreshAsync();
        }
        private async Task CancelAsync(object arg)
        {
            // The returned task goes to Forget() rather than being awaited, so the command does
            // not wait for the event write.
            ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Dialog, "RecommendedActions_Page_Cancel").Forget();

            await Task.CompletedTask;
        }

        private async Task UninstallCUIAsync(object arg)
        {
            // Any exception from resolving services or launching the settings URI is logged with
            // its message and inner exception, and the command completes without rethrowing.
            try
            {
                ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Dialog, "RecommendedActions_Page_Uninstall").Forget();

                // ms-settings:appsfeatures is the Windows URI for the installed apps settings
                // page.
                await ServiceLocator.GetService<ILauncherHelper>().LaunchAsync("ms-settings:appsfeatures");
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<RecommendedActionsViewModel>("UninstallCUIAsync: Exception: " + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error, null);
            }
        }

        private async Task CheckBoxAsync(object arg)
        {
            // arg is the checkbox state and must unbox to bool. True and false each log a separate
            // event.
            if ((bool)arg == true)
            {
                ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Dialog, "RecommendedActions_Page_DoNotShowAgainChecked").Forget();
            }
            else if ((bool)arg == false)
            {
                ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Dialog, "RecommendedActions_Page_DoNotShowAgainUnchecked").Forget();
            }   
            await Task.CompletedTask;
        }

        #endregion
    }
}
