/*
 * Presents one row of system information: a localized title chosen from the item's id, the item's
 * detail text and a status icon. Detail changes on the underlying model are forwarded as property
 * notifications. Only the graphics driver row tracks update availability, and only when
 * GetNoDSAInstalledAsync returns false. That row reads the current update state at construction,
 * and a diagnostic-change message switches it to the update icon.
 */
namespace MIVOVEX.Core.ViewModel.System
{
    using global::System;
    using Core.Message;
    using Core.Model;
    using Core.Service.Localization;
    using Core.Service.SystemInfomation;
    using Core.Service.Update;
    using GalaSoft.MvvmLight.Messaging;
    using ML.CommonLibrary.Logging;
    using Windows.ApplicationModel;


    public class SystemItemViewModel : AsyncBaseViewModel
    {
        private readonly SystemInformationItem _model;

        public CustomUISettings CustomSettings;
        private bool _updateAvailable;

        public SystemItemViewModel(SystemInformationItem model)
        {
            // A null model is logged and rejected before any state is set.
            if (model == null)
            {
                LoggingServices.Instance.WriteLine<SystemItemViewModel>("SystemItemViewModel. Null value", LogLevel.Error);
                throw new ArgumentNullException(nameof(model));
            }

            _model = model;
            InitSystemItemTitle();
            CustomSettings = CustomUISettings.Instance;
            // Refreshes the Detail binding whenever the model raises DetailsChanged.
            _model.DetailsChanged += OnDetailsChanged;
            // IsDriverInfo calls the update service every time it is read and waits synchronously
            // for the answer.
            if (IsDriverInfo)
            {
                this.GetService<IMessenger>().Register<SystemDiagnosticChangedMessage>(this, OnNotifyDiagnosticSettingChangedMessage);
                // Seeds the icon state from the update service, waiting synchronously for the
                // result.
                UpdateAvailable = this.GetService<IUpdateService>().UpdatesAvailable().GetAwaiter().GetResult();
            }
        }

        public TranslatedText Title { get; private set; }

        public string Detail
        {
            get
            {
                // A null or empty model detail is shown as a single dash, so the row never appears
                // blank.
                if (!string.IsNullOrEmpty(_model.Details))
                {
                    return _model.Details;
                }

                return "-";
            }
        }

        /// <summary>
        /// Changing the value notifies IconPath rather than UpdateAvailable. Assigning the current
        /// value raises nothing.
        /// </summary>
        public bool UpdateAvailable
        {
            get { return _updateAvailable; }
            set
            {
                if (value != _updateAvailable)
                {
                    _updateAvailable = value;
                    SafeRaisePropertyChanged(nameof(IconPath));
                }
            }
        }

        /// <summary>
        /// Returns false whenever GetNoDSAInstalledAsync reports true, whatever the item. Otherwise
        /// it returns true only for the SoftwareIntelGraphicsDriver item. The service is queried on
        /// every read.
        /// </summary>
        public bool IsDriverInfo
        {
            get
            {
                if (this.GetService<IUpdateService>().GetNoDSAInstalledAsync().GetAwaiter().GetResult())
                {
                    return false;
                }

                return _model.ItemId == SystemItemId.SoftwareIntelGraphicsDriver;
            }
        }

        /// <summary>
        /// Shows a green checkmark while no update is flagged, and a red exclamation mark once one
        /// is.
        /// </summary>
        public IconType IconPath
        {
            get
            {
                if (!_updateAvailable)
                {
                    return IconType.GreenCheckmark;
                }

                return IconType.RedExclamationMark;
            }
        }

        private void OnDetailsChanged(object sender, EventArgs e)
        {
            SafeRaisePropertyChanged(nameof(Detail));
        }

        /// <summary>
        /// Maps each known item id to its title key. An id without a case keeps
        /// TranslationId.Missing and is translated as that key.
        /// </summary>
        private void InitSystemItemTitle()
        {
            var label = TranslationId.Missing;
            switch (_model.ItemId)
            {
                case SystemItemId.Processor:
                    label = TranslationId.System_Item_Title_Processor;
                    break;
                case SystemItemId.ProcessorSpeed:
                    label = TranslationId.System_Item_Title_ProcessorClockSpeed;
                    break;
                case SystemItemId.GraphicsProcessor:
                    label = TranslationId.System_Item_Title_GraphicsProcessor;
                    break;
                case SystemItemId.GraphicsMemory:
                    label = TranslationId.System_Item_Title_GraphicsMemory;
                    break;
                case SystemItemId.GraphicsClockSpeed:
                    label = TranslationId.System_Item_Title_GraphicsClockSpeed;
                    break;
                case SystemItemId.SystemMemory:
                    label = TranslationId.System_Item_Title_SystemMemory;
                    break;
                case SystemItemId.StorageDrive:
                    label = TranslationId.System_Item_Title_StorageDrive;
                    break;
                case SystemItemId.Monitor:
                    label = TranslationId.System_Item_Title_Monitor;
                    break;
                case SystemItemId.SoftwareIntelGraphicsControlPanel:
                    // The control panel title depends on the running package. If
                    // Package.Current.DisplayName equals the translated beta title, ignoring case,
                    // the beta title key is used; otherwise the regular key is used.
                    var systemItem = TranslationId.System_Item_Title_IntelGraphicsControlPanel;
                    if (string.Compare(Package.Current.DisplayName, TranslatedText.FromId(TranslationId.System_Item_Title_IntelGraphicsControlPanel_Beta).Text, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        systemItem = TranslationId.System_Item_Title_IntelGraphicsControlPanel_Beta;
                    }
                    label = systemItem;
                    break;
                case SystemItemId.SoftwareIntelGraphicsDriver:
                    label = TranslationId.System_Item_Title_GraphicsDriver;
                    break;
                case SystemItemId.SoftwareOperatingSystem:
                    label = TranslationId.System_Item_Title_OperatingSystem;
                    break;
                case SystemItemId.SoftwareDirectX:
                    label = TranslationId.System_Item_Title_DirectX;
                    break;
                case SystemItemId.SoftwareShaders:
                    label = TranslationId.System_Item_Title_Shaders;
                    break;
                case SystemItemId.SoftwareOpenGL:
                    label = TranslationId.System_Item_Title_OpenGL;
                    break;
                case SystemItemId.SoftwareOpenCL:
                    label = TranslationId.System_Item_Title_OpenCL;
                    break;
                case SystemItemId.SoftwareVulkan:
                    label = TranslationId.System_Item_Title_Vulkan;
                    break;
                case SystemItemId.DeviceID:
                    label = TranslationId.System_Item_Title_DeviceID;
                    break;
                case SystemItemId.VendorID:
                    label = TranslationId.System_Item_Title_VendorID;
                    break;
                case SystemItemId.DeviceRevision:
                    label = TranslationId.System_Item_Title_DeviceRevision;
                    break;
                case SystemItemId.GOPRevision:
                    label = TranslationId.System_Item_Title_GOPVersion;
                    break;
                case SystemItemId.VideoBios:
                    label = TranslationId.System_Item_Title_VideoBIOS;
                    break;
                case SystemItemId.MaxSupportedPipes:
                    label = TranslationId.System_Item_Title_MaxSupportedPipes;
                    break;
            }

            Title = Translator.AsText(label);
        }

        private void OnNotifyDiagnosticSettingChangedMessage(SystemDiagnosticChangedMessage obj)
        {
            // Any diagnostic-setting change flags an update, whatever the message contains, and
            // this switches the icon to the red exclamation mark. Nothing in this class sets the
            // flag back to false.
            UpdateAvailable = true;
        }
    }
}
