/*
 * Builds the online resources list of the support page and the item view model each row binds to.
 * The constructor creates five SupportItemViewModel entries in a fixed order. Four of them open a
 * translated URL through the launcher and then log a link-specific telemetry event; the last opens
 * the send-report dialog. SupportItemViewModel holds a row's translated title, description, icon
 * and command, plus a visibility flag the view can switch on size changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Xaml.Media;
using System.Windows.Input;
using MIVOVEX.Core.Service;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Util;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.Service.Telemetry;
using ML.CommonLibrary.Model.Telemetry;
using MIVOVEX.Core.Model;

namespace MIVOVEX.Core.ViewModel.Support
{
    public class SupportLinksViewModel : AsyncBaseViewModel
    {
        #region Constructor

        public SupportLinksViewModel()
        {
            // The order here is the display order. Each URL is looked up from its TranslationId
            // once while the list is built, so the command keeps that string for its whole
            // lifetime.
            List<SupportItemViewModel> itemsList = new List<SupportItemViewModel>
            {
                new SupportItemViewModel
                (
                    TranslationId.Support_Link_FAQ_Title,
                    TranslationId.Support_Link_FAQ_Description,
                    CreateExternalLinkCommand(TranslatedText.FromId(TranslationId.SupportFAQURL), SupportLinkEnum.FAQ),
                    IconType.QuestionMark
                ),
                new SupportItemViewModel
                (
                    TranslationId.Support_Link_DownloadDriver_Title,
                    TranslationId.Support_Link_DownloadDriver_Description,
                    CreateExternalLinkCommand(TranslatedText.FromId(TranslationId.SupportDriverDownloadURL), SupportLinkEnum.DriverDownload),
                    IconType.DriverDownload
                ),
                new SupportItemViewModel
                (
                    TranslationId.Support_Link_Contact_Title,
                    TranslationId.Support_Link_Contact_Description,
                    CreateExternalLinkCommand(TranslatedText.FromId(TranslationId.SupportContactIntelSupportURL), SupportLinkEnum.ContactIntelSupport),
                    IconType.ContactIntelSupport
                ),
                new SupportItemViewModel
                (
                    TranslationId.Support_Link_Community_Title,
                    TranslationId.Support_Link_Community_Description,
                    CreateExternalLinkCommand(TranslatedText.FromId(TranslationId.SupportIntelCommunityURL), SupportLinkEnum.IntelCommunity),
                    IconType.IntelCommunity
                ),
                new SupportItemViewModel
                (
                    TranslationId.Support_Link_ReportIssue_Title,
                    TranslationId.Support_Link_ReportIssue_Description,
                    CreateReportIssueCommand(),
                    IconType.ReportBug
                )
            };
            // Items is assigned only here and has no setter, so the list never changes after
            // construction.
            Items = itemsList;
        }

        #endregion

        #region Properties

        public SolidColorBrush TextColor
        {
            get { return CustomUISettings.Instance.ListTextColor; }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.Support_Tab_Title_Links); }
        }
        public IEnumerable<SupportItemViewModel> Items { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Nothing to load here, because the item list is complete once the constructor finishes.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            await Task.CompletedTask;
        }
        /// <summary>
        /// Wraps the launch in a parameterless AsyncCommand. The lambda captures cmdLine and
        /// supportLink, so each row's command opens its own URL and logs its own event.
        /// </summary>
        private ICommand CreateExternalLinkCommand(string cmdLine, SupportLinkEnum supportLink)
        {
            return new Nito.Mvvm.AsyncCommand
            (
                async () => { await LaunchLinkAsync(cmdLine, supportLink); }
            );
        }
        
        /// <summary>
        /// The report row launches no URL and logs no link event here; it only awaits the
        /// send-report dialog.
        /// </summary>
        private ICommand CreateReportIssueCommand()
        {
            return new Nito.Mvvm.AsyncCommand
            (
                async () => { await Dialogs.ShowSendReportDialogAsync(); }
            );
        }

        /// <summary>
        /// Launches first and logs telemetry afterwards, so an exception from LaunchAsync skips the
        /// event. Each event write is handed to Forget() and is not awaited.
        /// </summary>
        private async Task LaunchLinkAsync(string cmdLine, SupportLinkEnum supportLinkEnum)
        {
            await ServiceLocator.GetService<ILauncherHelper>().LaunchAsync(cmdLine);

            // The enum value picks the event name, and a value with no case writes nothing. For
            // example, the FAQ row logs Support_Page_OnlineResources_SelfHelp_Link after its URL
            // opens.
            switch (supportLinkEnum) //Telemetry
            {
                case SupportLinkEnum.FAQ:
                    ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Hypothesis, "Support_Page_OnlineResources_SelfHelp_Link").Forget();
                    break;
                case SupportLinkEnum.GraphicsKnowledgebase:
                    ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Hypothesis, "Support_Page_OnlineResources_KnowledgeBase_Link").Forget();
                    break;
                case SupportLinkEnum.DriverDownload:
                    ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Hypothesis, "Support_Page_OnlineResources_DownloadGraphicsDriver_Link").Forget();
                    break;
                case SupportLinkEnum.ContactIntelSupport:
                    ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Hypothesis, "Support_Page_OnlineResources_ContactIntelSupport_Link").Forget();
                    break;
                case SupportLinkEnum.IntelCommunity:
                    ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Hypothesis, "Support_Page_OnlineResources_JoinOurCommunity_Link").Forget();
                    break;
                case SupportLinkEnum.Privacy:
                    ServiceLocator.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.Hypothesis, "Support_Page_OnlineResources_ViewPrivacy_Link").Forget();
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of the support link list. Title and Description are translated once at construction,
    /// so they keep the language that was active then.
    /// </summary>
    public class SupportItemViewModel : BaseViewModel
    {
        #region Constructor
        public SupportItemViewModel(TranslationId title, TranslationId description, ICommand command, IconType icon)
        {
            Title = Translator.AsText(title);
            CustomSettings = CustomUISettings.Instance;
            Description = Translator.AsText(description);
            ActionCommand = command;
            Icon = icon;
        }
        #endregion


        #region Properties

        public CustomUISettings CustomSettings;

        /// <summary>
        /// For the TextStackPanel visibility
        /// </summary>
        private bool _isTextStackPanelVisible = true;
        /// <summary>
        /// Defaults to true so the text shows until the view reports a size change. The setter
        /// raises a change on every assignment.
        /// </summary>
        public bool IsTextStackPanelVisible
        {
            get { return _isTextStackPanelVisible; }
            set
            {
                _isTextStackPanelVisible = value;
                SafeRaisePropertyChanged(nameof(IsTextStackPanelVisible));
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public IconType Icon { get; }

        /// <summary>
        /// Gets the category title.
        /// </summary>
        public TranslatedText Title { get; }

        /// <summary>
        /// Gets the category description.
        /// </summary>
        public TranslatedText Description { get; }

        /// <summary>
        /// Bind this to the action command on the button
        /// </summary>
        public ICommand ActionCommand { get; }


        #endregion

        #region Methods
        /// <summary>
        /// Passes the view's visibility decision on to IsTextStackPanelVisible; the view model does
        /// no size calculation itself.
        /// </summary>
        public void SizeChanged(bool isVisible)
        {
            IsTextStackPanelVisible = isVisible;
        }
        #endregion
    }
}
