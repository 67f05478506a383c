/*
 * Backs the updates page with two lists of UpdateItemViewModel, one of available updates and one
 * of past updates, which RefreshAsync rebuilds from the update service. RefreshAsync runs on view
 * model initialization and again whenever an UpdatesChangedMessage arrives through the messenger
 * registration made in the constructor. After refilling the lists it raises the count
 * notifications, sets the no-update flag, resets NoDSAInstalled and logs a page-open telemetry
 * event. Two further commands open external pages through the launcher helper and log their own
 * telemetry events.
 */
namespace MIVOVEX.Core.ViewModel.Update
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;

    using MIVOVEX.Core.Service;
    using MIVOVEX.Core.Service.Localization;
    using MIVOVEX.Core.Service.Telemetry;
    using MIVOVEX.Core.Service.Update;
    using MIVOVEX.Core.Util;
    using MIVOVEX.Core.ViewModel.Common;

    using ML.CommonLibrary.Logging;
    using ML.CommonLibrary.Model.Telemetry;
    using MIVOVEX.Core.ViewModel.RecommendedActions;
    using GalaSoft.MvvmLight.Messaging;

    using ViewModel;

    public class UpdateViewModel : AsyncBaseViewModel
    {
        /// <summary>
        /// The custom collection type is kept privately so RefreshAsync can add a whole list with
        /// AddRange, while bindings see only an ObservableCollection.
        /// </summary>
        private readonly CustomObservableCollection<UpdateItemViewModel> _availableUpdates;

        private readonly CustomObservableCollection<UpdateItemViewModel> _pastUpdates;

        private bool _noDriverUpdateAvailable;

        private bool _noDSAInstalled;

        public UpdateViewModel()
        {
            this._availableUpdates = new CustomObservableCollection<UpdateItemViewModel>();
            this._pastUpdates = new CustomObservableCollection<UpdateItemViewModel>();
            this.DownloadCommand = new Nito.Mvvm.AsyncCommand(this.DownloadAsync);
            this.OpenSurveyCommand = new Nito.Mvvm.AsyncCommand(this.OpenSurvey);

            this.GetService<IMessenger>().Register<UpdatesChangedMessage>(this, this.OnNotifyUpdatesSettingChangedMessage);
        }

        public ObservableCollection<UpdateItemViewModel> AvailableUpdates => _availableUpdates;

        public ObservableCollection<UpdateItemViewModel> PastUpdates => _pastUpdates;

        /// <summary>
        /// Both this and AvailableUpdatesCount are computed from the collection and raise nothing
        /// on their own, so RefreshAsync raises them after refilling.
        /// </summary>
        public bool UpdatesAvailable => AvailableUpdates.Count > 0;

        public ICommand DownloadCommand { get; }

        public ICommand OpenSurveyCommand { get; }

        /// <summary>
        /// Constant false, and nothing in this class changes it.
        /// </summary>
        public bool SurveyVisible => false;

        public int AvailableUpdatesCount => _availableUpdates.Count;

        public bool NoDriverUpdateAvailable
        {
            // True only when there are no updates and NoDSAInstalled is false; for example, both
            // backing flags set to true give false. The setter compares against the backing field,
            // not this result, and the NoDSAInstalled setter does not raise this property, so a
            // change to that flag alone leaves bindings here stale until the next refresh.
            get => _noDriverUpdateAvailable && !_noDSAInstalled;

            set
            {
                if (value != _noDriverUpdateAvailable)
                {
                    _noDriverUpdateAvailable = value;
                    this.SafeRaisePropertyChanged(nameof(NoDriverUpdateAvailable));
                    this.SafeRaisePropertyChanged("AvailableUpdates"); // hide the updates panel if the driver is up to date
                }
            }
        }

        /// <summary>
        /// Looked up from the service locator on each read rather than cached.
        /// </summary>
        public RecommendedActionsViewModel RecommendedActionVM => ServiceLocator.GetService<RecommendedActionsViewModel>();

        public bool NoDSAInstalled
        {
            get => _noDSAInstalled;

            set
            {
                if (value != _noDSAInstalled)
                {
                    _noDSAInstalled = value;
                    this.SafeRaisePropertyChanged(nameof(NoDSAInstalled));
                }
            }
        }

        /// <summary>
        /// Depends on NoDSAInstalled, but no change notification is raised for it when that flag
        /// changes.
        /// </summary>
        public string DriverUpdateStatus => NoDSAInstalled ? string.Empty : TranslatedText.FromId(TranslationId.Support_System_Diagnostic_current_driver).Text;

        public string DSALinkDescription => TranslatedText.FromId(TranslationId.UpdatesDialog_IDSA_Link).Text;

        public string UpdatesDialog_Title => TranslatedText.FromId(TranslationId.UpdatesDialog_Title).Text;

        public string UpdatesDialog_PastUpdates_Label => TranslatedText.FromId(TranslationId.UpdatesDialog_PastUpdates_Label).Text;

        public string UpdatesDialog_Survery_Title => TranslatedText.FromId(TranslationId.UpdatesDialog_Survey_Title).Text;

        public string UpdatesDialog_Survery_Detail => TranslatedText.FromId(TranslationId.UpdatesDialog_Survey_Detail).Text;

        public string UpdatesDialog_Survery_Button => TranslatedText.FromId(TranslationId.UpdatesDialog_Survey_Button).Text;

        /// <summary>
        /// Both lists are cleared before the service is awaited, so the page shows empty lists
        /// while the calls run. If either call throws, the lists stay empty or half filled and the
        /// flags keep their old values. Items are first collected into a temporary list and then
        /// added in one AddRange call per collection.
        /// </summary>
        public async Task RefreshAsync()
        {
            var svc = this.GetService<IUpdateService>();

            _availableUpdates.Clear();
            _pastUpdates.Clear();

            var lst = new List<UpdateItemViewModel>();
            foreach (var m in await svc.GetAvailableUpdatesAsync())
            {
                lst.Add(new UpdateItemViewModel(m));
            }

            _availableUpdates.AddRange(lst);

            lst = new List<UpdateItemViewModel>();
            foreach (var m in await svc.GetUpdateHistoryAsync())
            {
                lst.Add(new UpdateItemViewModel(m));
            }

            _pastUpdates.AddRange(lst);

            this.SafeDelayedRaisePropertyChanged(nameof(AvailableUpdatesCount));
            this.SafeDelayedRaisePropertyChanged(nameof(UpdatesAvailable));

            // if there are no available updates then driver is up to date
            this.NoDriverUpdateAvailable = _availableUpdates.Count == 0;

            // This runs after the count-based one, so the page ends each refresh with
            // NoDSAInstalled false, whatever the number of available updates.
            this.NoDSAInstalled = false;

            // Runs on every refresh, including those triggered by messages, not only on the first
            // open.
            this.GetService<ITelemetryService>().WriteEvent(UXElementTypeID.DRIVERUPDATEPAGE, "DriverUpdate_Page_Open").Forget();
        }

        /// <summary>
        /// The initial load goes through the same RefreshAsync path that the messenger handler
        /// uses.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            await this.RefreshAsync();
        }

        /// <summary>
        /// Because the handler is async void, there is no task for a caller to observe, so any
        /// failure in RefreshAsync is caught and logged here, with the message followed by the
        /// inner exception.
        /// </summary>
        private async void OnNotifyUpdatesSettingChangedMessage(UpdatesChangedMessage msg)
        {
            try
            {
                await this.RefreshAsync();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<UpdateViewModel>("OnNotifyUpdatesSettingChangedMessage. Exception:" + ex.Message + ex.InnerException, ML.CommonLibrary.Logging.LogLevel.Error);
            }
        }

        /// <summary>
        /// Unlike the per-item download command, this one opens an external page instead of calling
        /// the update service; telemetry is logged once the launch has been awaited.
        /// </summary>
        private async Task DownloadAsync()
        {
            const string DSALink = "https://support.example/detect.html";
            await this.GetService<ILauncherHelper>().LaunchAsync(DSALink);

            this.GetService<ITelemetryService>().WriteEvent(UXElementTypeID.DRIVERUPDATEPAGE, "DriverUpdate_Page_Download_IDSA_Link").Forget();
        }

        /// <summary>
        /// Follows the same pattern as DownloadAsync, except that its telemetry event name is
        /// different.
        /// </summary>
        private async Task OpenSurvey()
        {
            const string SurveyLink = "https://survey.example/jfe/form/SURVEY_ID";

            await this.GetService<ILauncherHelper>().LaunchAsync(SurveyLink);

            this.GetService<ITelemetryService>().WriteEvent(UXElementTypeID.DRIVERUPDATEPAGE, "UXSurvey_Page_Link").Forget();
        }
    }
}
