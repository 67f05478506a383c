/*
 * Backs the legal section of the support page and its telemetry consent checkbox. TelemetryOn
 * starts from the telemetry service, and the toggle command pushes its value back to the service.
 * A TelemetryEnabledMessage from the messenger makes it reread the service, so the checkbox
 * follows changes made elsewhere.
 */
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Model.Telemetry;
using ML.CommonLibrary.Util;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Media;

namespace MIVOVEX.Core.ViewModel.Support
{
    public class SupportLegalViewModel : AsyncBaseViewModel
    {
        #region Constructor

        public SupportLegalViewModel()
        {
            ToggleTelemetryCommand = new Nito.Mvvm.AsyncCommand(RecordTelemetryToggleValueAsync);
            TelemetryOn = ServiceLocator.GetService<ITelemetryService>().TelemetryEnabled;
            // Registers this instance as a messenger recipient, so the handler runs whenever a
            // TelemetryEnabledMessage is sent.
            ServiceLocator.GetService<IMessenger>().Register<TelemetryEnabledMessage>(this, OnNotifyTelemetryEnabledMessage);
        }

        #endregion

        #region Properties

        private bool _telemetryOn;
        public bool TelemetryOn
        {
            get { return _telemetryOn; }
            set
            {
                // Raises a change only when the value actually differs, so rereading an unchanged
                // value in the message handler notifies nothing.
                if (value != _telemetryOn)
                {
                    _telemetryOn = value;
                    SafeRaisePropertyChanged(nameof(TelemetryOn));
                }
            }
        }

        public SolidColorBrush TextColor
        {
            get { return CustomUISettings.Instance.ListTextColor; }
        }

        public string Title
        {
            get { return TranslatedText.FromId(TranslationId.Support_Legal_Heading_Text).Text; }
        }

        public string Description
        {
            get { return TranslatedText.FromId(TranslationId.Support_Legal_Text).Text; }
        }

        public string CheckboxName
        {
            get { return TranslatedText.FromId(TranslationId.Support_Legal_TelemetryCheckbox).Text; }
        }

        public string TelemetryConsentMessage
        {
            get { return TranslatedText.FromId(TranslationId.Support_Legal_TelemetryConsent_Text).Text; }
        }

        public ICommand ToggleTelemetryCommand { get; }
        public ICommand ToggleTelemetryOffCommand { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Writes the current backing field, so TelemetryOn must already hold the new checkbox
        /// state when the command runs.
        /// </summary>
        private async Task RecordTelemetryToggleValueAsync()
        {
            await ServiceLocator.GetService<ITelemetryService>().SetTelemetryEnabledValue(_telemetryOn);
        }

        private void OnNotifyTelemetryEnabledMessage(TelemetryEnabledMessage m)
        {
            // Reads the value from the service instead of from anything carried by the message.
            TelemetryOn = ServiceLocator.GetService<ITelemetryService>().TelemetryEnabled;
        }
        #endregion
    }
}
