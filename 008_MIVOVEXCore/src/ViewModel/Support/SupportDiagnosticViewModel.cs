/*
 * Backs the diagnostic tab. Initialization loads the graphics control panel and driver items into
 * their own properties, lists the remaining hardware and software items, refreshes driver-update
 * data and sets DriverUpdateAvailable. A SystemDiagnosticChangedMessage repeats only the update
 * refresh, and the DriverUpdateAvailable setter re-notifies the status text and icon that derive
 * from it. The commands open the send-report dialog, open the system About settings page, and
 * generate a display report whose outcome text goes into the description property.
 */
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Service.Update;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Model.Support;
using ML.CommonLibrary.Model.Telemetry;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Media;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;

namespace MIVOVEX.Core.ViewModel.Support
{
    /// <summary>
    /// View Model for the Diagnostic tab
    /// </summary>
    public class SupportDiagnosticViewModel : AsyncBaseViewModel
    {
        private IList<SystemItemViewModel> _items;
        private SystemItemViewModel _graphicsControlPanelInfo;
        private SystemItemViewModel _driverInfo;
        private bool _driverUpdate;
        private string _reportGenerationDesc = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public SupportDiagnosticViewModel()
            : base()
        {
            // Starts with an empty list so bindings see a non-null collection before
            // initialization replaces it.
            this._items       = new List<SystemItemViewModel>();

            this.SendDiagnosticReportCommand     = new Nito.Mvvm.AsyncCommand(this.SendDiagnosticReportAsync);
            this.OpenMicrosoftSystemPanelCommand = new Nito.Mvvm.AsyncCommand(this.OpenMicrosoftSystemPanelAsync);
            this.GenerateReportCommand = new Nito.Mvvm.AsyncCommand(this.GenerateSystemReportAsync);

            // Subscribes this instance to diagnostic-change messages; each message triggers
            // OnNotifyDiagnosticSettingChangedMessage.
            this.GetService<IMessenger>().Register<SystemDiagnosticChangedMessage>(this, this.OnNotifyDiagnosticSettingChangedMessage);
        }

        /// <summary>
        /// Gets the text color for the list items
        /// </summary>
        public SolidColorBrush TextColor
        {
            get { return CustomUISettings.Instance.ListTextColor; }
        }

        /// <summary>
        /// Gets the text caption for the Generate Report Button
        /// </summary>
        public string Support_System_CreateReport_Button
        {
            get { return TranslatedText.FromId(TranslationId.Support_System_GenerateReport_Button).Text; }
        }

        /// <summary>
        /// Gets or sets the result description of the report generation
        /// </summary>
        public string Support_System_CreateReport_Description
        {
            get
            {
                // ReportGenerationDescAvailable derives from this value, so the setter raises a
                // change notice for it as well.
                return _reportGenerationDesc;
            }

            set
            {
                // There is no equality check, so every assignment raises both notices, even when
                // the text is unchanged.
                _reportGenerationDesc = value;
                this.SafeRaisePropertyChanged(nameof(Support_System_CreateReport_Description));
                this.SafeRaisePropertyChanged(nameof(ReportGenerationDescAvailable));
            }
        }

        /// <summary>
        /// Gets the title for the main tab
        /// </summary>
        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.Support_Tab_Title_Diagnostic); }
        }

        /// <summary>
        /// Gets the Send Diagnostic Report Command
        /// </summary>
        public ICommand SendDiagnosticReportCommand { get; }

        /// <summary>
        /// Gets the Open Microsoft System Panel Command
        /// </summary>
        public ICommand OpenMicrosoftSystemPanelCommand { get; }

        /// <summary>
        /// Gets the Generate System Report Command
        /// </summary>
        public ICommand GenerateReportCommand { get; }

        /// <summary>
        /// Graphics control panel information
        /// </summary>
        public SystemItemViewModel GraphicsControlPanelInfo
        {
            get => _graphicsControlPanelInfo;
            set
            {
                if (_graphicsControlPanelInfo != value)
                {
                    _graphicsControlPanelInfo = value;
                    this.SafeRaisePropertyChanged(nameof(GraphicsControlPanelInfo));
                }
            }
        }

        /// <summary>
        /// Graphics driver information
        /// </summary>
        public SystemItemViewModel GraphicsDriverInfo
        {
            get => _driverInfo;
            set
            {
                if (_driverInfo != value)
                {
                    _driverInfo = value;
                    this.SafeRaisePropertyChanged(nameof(GraphicsDriverInfo));
                }
            }
        }

        /// <summary>
        /// Gets the list of information items view models
        /// </summary>
        public IList<SystemItemViewModel> Items
        {
            get => _items;

            private set
            {
                if (_items != value)
                {
                    // The list is replaced as a whole during initialization, so bindings get one
                    // Items notice instead of per-item updates.
                    _items = value;
                    this.SafeRaisePropertyChanged(nameof(Items));
                }
            }
        }

        public bool DriverUpdateAvailable
        {
            get =>_driverUpdate;
            set
            {
                if (value != _driverUpdate)
                {
                    // DriverUpdateStatus and DriverUpdateImage are computed from this flag, so
                    // they are re-notified along with it.
                    _driverUpdate = value;
                    this.SafeRaisePropertyChanged(nameof(DriverUpdateAvailable));
                    this.SafeRaisePropertyChanged(nameof(DriverUpdateStatus));
                    this.SafeRaisePropertyChanged(nameof(DriverUpdateImage));
                }
            }
        }

        public bool ReportGenerationDescAvailable
        {
            // True whenever the report description is neither null nor empty.
            // GenerateSystemReportAsync sets the description in both of its outcomes.
            get => !string.IsNullOrEmpty(this.Support_System_CreateReport_Description);
        }

       /// <summary>
       /// The driver update status i.e. driver up to date or driver out of date
       /// </summary>
       public TranslatedText DriverUpdateStatus
       {
           get
           {
               IUpdateService driverService = this.GetService<IUpdateService>();
               // Each read of this property waits synchronously on the update service.
               bool noDSAInstalled = driverService.GetNoDSAInstalledAsync().GetAwaiter().GetResult();
               // When the service reports no DSA installed, the status is the empty text whatever
               // the update flag says.
               if (!noDSAInstalled)
               {
                   if (this._driverUpdate)
                   {
                       return TranslatedText.FromId(TranslationId.Support_System_Diagnostic_old_driver);
                   }

                   return TranslatedText.FromId(TranslationId.Support_System_Diagnostic_current_driver);
               }
               else
               {
                   return TranslatedText.FromId(TranslationId.Empty);
               }
           }
       }

        /// <summary>
        /// Icon for the driver update status
        /// </summary>
       public IconType DriverUpdateImage
       {
           get
           {
               // Depends only on the update flag, not on the DSA check, so the icon still shows
               // while the status text is empty.
               if (this._driverUpdate)
               {
                   return IconType.RedExclamationMark;
               }

               return IconType.GreenCheckmark;
           }
       }

        protected override async Task OnInitializeViewModelAsync()
        {
            ISystemInformationService service = this.GetService<ISystemInformationService>();

            SystemInformationItem cpl = await service.GetSystemItemAsync(SystemItemId.SoftwareIntelGraphicsControlPanel, 1, false);
            // The control panel and driver items are shown in their own properties and are left
            // out of Items further down.
            this.GraphicsControlPanelInfo = new SystemItemViewModel(cpl);

            SystemInformationItem gfxDriver = await service.GetSystemItemAsync(SystemItemId.SoftwareIntelGraphicsDriver, 1, false);
            this.GraphicsDriverInfo = new SystemItemViewModel(gfxDriver);

            IEnumerable<SystemInformationItem> systemItems = await service.GetAvailableSystemItemsAsync(SystemItemCategoryFlags.Hardware | SystemItemCategoryFlags.Software, false);

            // The refresh runs before UpdatesAvailable is queried at the end, so that query reads
            // current data.
            await service.RefreshDriverUpdate();
            var list = new List<SystemItemViewModel>();
            foreach(SystemInformationItem s in systemItems)
            {
                // Skips the two graphics items already held in GraphicsControlPanelInfo and
                // GraphicsDriverInfo, so they do not appear twice.
                if (s.ItemId != SystemItemId.SoftwareIntelGraphicsControlPanel && s.ItemId != SystemItemId.SoftwareIntelGraphicsDriver)
                {
                    list.Add(new SystemItemViewModel(s));
                }
            }

            this.Items = list;
            this.DriverUpdateAvailable = await this.GetService<IUpdateService>().UpdatesAvailable();
        }

        /// <summary>
        /// Uses async void because the messenger invokes it as a plain callback. It follows the
        /// same refresh-then-query order as initialization.
        /// </summary>
        private async void OnNotifyDiagnosticSettingChangedMessage(SystemDiagnosticChangedMessage obj)
        {
            ISystemInformationService service = this.GetService<ISystemInformationService>();
            await service.RefreshDriverUpdate();
            // A diagnostic change message re-queries the update service as initialization does.
            this.DriverUpdateAvailable = await this.GetService<IUpdateService>().UpdatesAvailable();
        }

        /// <summary>
        /// Open the Send Report dialog
        /// </summary>
        /// <returns>The task</returns>
        private async Task SendDiagnosticReportAsync()
        {
            await Dialogs.ShowSendReportDialogAsync();
        }

        /// <summary>
        /// Open the Microsoft System Panel
        /// </summary>
        /// <returns>The task</returns>
        private async Task OpenMicrosoftSystemPanelAsync()
        {
            // The telemetry event is written without waiting, before the settings page is
            // launched.
            this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.GeneralInformation, "SystemDiagnostic_Open_System_Settings").Forget();
            // The ms-settings:about URI opens the About page of the Windows Settings app.
            await this.GetService<ILauncherHelper>().LaunchAsync("ms-settings:about");
        }

        private async Task GenerateSystemReportAsync()
        {
            ISystemInformationService informationService = this.GetService<ISystemInformationService>();
            // A null result is treated the same as a report whose file was not created.
            ML.CommonLibrary.Model.Report.ReportFileInfo info = await informationService.GenerateDisplayReport(false);

            if ((info != null) && (info.FileCreated))
            {
                // Setting the description also makes ReportGenerationDescAvailable true, which
                // reveals the outcome text.
                this.Support_System_CreateReport_Description = TranslatedText.FromId(TranslationId.SendReportDialog_Report_FilName_Saved);
            }
            else
            {
                this.Support_System_CreateReport_Description = TranslatedText.FromId(TranslationId.SendReportDialog_Error_CaseCreation);
            }
        }
    }
}
