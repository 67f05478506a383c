/*
 * Wraps one update item for display, exposing its name, descriptions, version and localized
 * release date, and offers three commands: open a details dialog, download through the update
 * service, and toggle between the short and expanded description. The expand flag drives the
 * caption of the description button, because every write to IsShowMore re-runs UpdateDialogText,
 * which picks the translated "less" or "more" text and raises change notification. Telemetry
 * events are fired without being awaited after a download and when the description is expanded.
 */
namespace MIVOVEX.Core.ViewModel.Update
{
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::System.Windows.Input;

    using MIVOVEX.Core.Service;
    using MIVOVEX.Core.Service.Localization;
    using MIVOVEX.Core.Service.Telemetry;
    using MIVOVEX.Core.Service.Update;
    using MIVOVEX.Core.Util;

    using GalaSoft.MvvmLight.Command;

    using ML.CommonLibrary.Model.Telemetry;

    using ViewModel;

    using DateTimeOffset = global::System.DateTimeOffset;

    public class UpdateItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Points at the shared CustomUISettings instance from the constructor; it is a plain
        /// public field, so reassigning it raises no change notification.
        /// </summary>
        public CustomUISettings CustomSettings;

        private bool _isShowMore;

        private string _updateDialogsDescriptionButton;

        public UpdateItemViewModel(IUpdateItem model)
        {
            this.Model = model;
            _isShowMore = false;
            CustomSettings = CustomUISettings.Instance;
            this.ShowUpateDetailsCommand = new Nito.Mvvm.AsyncCommand(this.ShowUpdateDetailsAsync);
            this.DownloadCommand = new Nito.Mvvm.AsyncCommand(this.DownloadAsync);
            this.ToggleShowModeCommand = new RelayCommand(this.ToggleShowMode);
            // Must run here so the button caption is set before the first binding; since
            // _isShowMore is false at this point, it holds the "more" text.
            this.UpdateDialogText();
        }

        public string UpdateDialogsDescriptionButton
        {
            get => _updateDialogsDescriptionButton;
            set
            {
                _updateDialogsDescriptionButton = value;
                this.SafeRaisePropertyChanged(nameof(UpdateDialogsDescriptionButton));
            }
        }

        public string UpdatesDialog_Install_Button => TranslatedText.FromId(TranslationId.UpdatesDialog_Install_Button).Text;

        public string UpdatesDialog_WhatsNew_Title => TranslatedText.FromId(TranslationId.UpdatesDialog_WhatsNew_Title).Text;

        public string UpdatesDialog_Details_Button => TranslatedText.FromId(TranslationId.UpdatesDialog_Details_Button).Text;

        public IUpdateItem Model { get; }

        /// <summary>
        /// The prefix is a fixed string, not translated; for example, a version of 1.2 gives
        /// "Version: 1.2".
        /// </summary>
        public string VersionText
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append("Version: ");
                sb.Append(this.Model.Version);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Resolved through the localization loader on every read, so the date follows that
        /// loader's formatting.
        /// </summary>
        public string ReleaseDateText => this.GetService<ILocalizationResourceLoader>().GetLocalizedDate(this.Model.ReleaseDate);

        public string Name => this.Model.Name;

        public string ShortDescription => this.Model.ShortDescription;

        public string FullDescription => this.Model.FullDescription;

        public bool IsShowMore
        {
            get => _isShowMore;

            set
            {
                // The setter has no equality check, so even writing the same value raises
                // notification and recomputes the button caption.
                _isShowMore = value;
                this.SafeRaisePropertyChanged(nameof(IsShowMore));
                this.UpdateDialogText();
            }
        }

        public ICommand ShowUpateDetailsCommand { get; }

        public ICommand DownloadCommand { get; }

        public ICommand ToggleShowModeCommand { get; }

        private async Task ShowUpdateDetailsAsync()
        {
            await Dialogs.ShowUpdateDetailsDialogAsync(this);
        }

        /// <summary>
        /// Telemetry is written only after DownloadUpdate completes without throwing, and its task
        /// is not awaited.
        /// </summary>
        private async Task DownloadAsync()
        {
            var service = this.GetService<IUpdateService>();
            await service.DownloadUpdate();

            this.GetService<ITelemetryService>().WriteEvent(UXElementTypeID.DRIVERUPDATEPAGE, "DriverUpdate_Page_Download_Driver_Link").Forget();
        }

        private void UpdateDialogText()
        {
            this.UpdateDialogsDescriptionButton = this.IsShowMore ? TranslatedText.FromId(TranslationId.UpdatesDialog_Less_Button).Text : TranslatedText.FromId(TranslationId.UpdatesDialog_More_Button).Text;
        }

        private void ToggleShowMode()
        {
            // The event is logged only when expanding, that is, while IsShowMore is still false,
            // and not when collapsing.
            if (!this.IsShowMore)
            {
                this.GetService<ITelemetryService>().WriteEvent(UXElementTypeID.DRIVERUPDATEPAGE, "DriverUpdate_Page_MoreDetail").Forget();
            }

            // Goes through the property rather than the field so the caption and notifications
            // update as well.
            this.IsShowMore = !this.IsShowMore;
        }
    }
}
