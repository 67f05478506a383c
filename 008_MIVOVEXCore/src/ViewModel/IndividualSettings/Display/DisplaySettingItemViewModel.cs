/*
 * Display setting item view model that adds tooltip rules, visibility rules for a
 * custom-resolution button and a custom-scaling button, and commands that open those dialogs. The
 * button rules read the setting's container as IDisplayGeneralSettings and check the monitor type
 * and the Intel adapter flag; for resolution they also check whether collage is enabled in the
 * display service. Each command writes an internal telemetry event and opens its dialog without
 * awaiting either.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using GalaSoft.MvvmLight.Command;
using ML.CommonLibrary.Model.Settings.Display;
using ML.CommonLibrary.Model.Telemetry;
using System.ComponentModel;
using System.Windows.Input;

namespace MIVOVEX.Core.ViewModel.IndividualSettings.Display
{
    public class DisplaySettingItemViewModel : SettingItemViewModel
    {
        public DisplaySettingItemViewModel(DisplaySettingContainerViewModel container, ISetting model)
            : base(container, model)
        {
            
            // RelayCommand runs these handlers synchronously; they start their tasks and return at
            // once.
            this.AddCustomResolutionCommand = new RelayCommand(this.AddCustomResolutionCommandAsync);
            this.ShowCustomScalingDialogCommand = new RelayCommand(this.ShowCustomScalingDialogCommandAsync);
        }

        public ICommand AddCustomResolutionCommand { get; }
      
        public ICommand ShowCustomScalingDialogCommand { get; }

        public string CustomText => TranslatedText.FromId(TranslationId.CustomResolution_CustomText).Text;

        public string BrowseText => TranslatedText.FromId(TranslationId.Capture_BrowseButton).Text;

        public string EditText => TranslatedText.FromId(TranslationId.CustomScaling_EditText).Text;

        public override string ToolTipText
        {
            get
            {
                // Refresh rate and scale share one tooltip, aspect ratio has its own, and any
                // other type gets the generic inactive text with the setting's Name inserted.
                if (_model.Type == SettingType.Display_refresh_rate || _model.Type == SettingType.Display_scale)
                {
                    return TranslatedText.FromId(TranslationId.SettingInfo_Display_Not_Intel_Tooltip).Text;
                }
                else if (_model.Type == SettingType.Display_Aspect_Ratio)
                {
                    return TranslatedText.FromId(TranslationId.SettingInfo_Display_AR_Tooltip).Text;
                }
                else
                {
                    return new TranslatedText(TranslationId.SettingInfo_Is_Inactive, new object[] { Name }).Text;
                }
            }
        }

        public override bool ToolTipVisible
        {
            get
            {
                // An enabled setting never shows a tooltip. A disabled one shows it only for
                // aspect ratio, scale or the default SettingType value. The getter never reads
                // what the setter stores in the base.
                if (_model.IsEnabled)
                    return false;
                var disabled_reason = _model.Type;
                if (disabled_reason == SettingType.Display_Aspect_Ratio ||
                    disabled_reason == SettingType.Display_scale ||
                    disabled_reason == default(SettingType))
                    return true;
                else
                    return false;
            }
            set
            {
                base.ToolTipVisible = value;
            }
        }

        public bool IsCustomResolutionButtonVisible
        {
            get
            {
                var generalContainer = _model.Container as IDisplayGeneralSettings;
                // A monitor of type Internal hides the button whatever the setting is.
                if (generalContainer.MonitorType == "Internal")
                {
                    return false;
                }
                // Only the resolution setting on an Intel adapter qualifies, and an enabled
                // collage in the display service hides the button again.
                if (_model.Identifier == SettingType.Display_resolution.ToString() && generalContainer.IntelAdapter)
                {
                    if (ServiceLocator.GetService<IDisplayService>().CollageEnabled)
                        return false;
                    return true;
                }

                return false;
            }
        }

        public bool IsChangeScalingButtonVisible
        {
            get
            {
                var generalContainer = _model.Container as IDisplayGeneralSettings;
                // Shown only for the scale setting on an Intel adapter whose current value is
                // DCScaling.Custom; the value is cast, so it must hold a DCScaling.
                if (_model.Identifier == "Display_scale" && generalContainer.IntelAdapter && (DCScaling)_model.Value == DCScaling.Custom)
                {
                    return true;
                }
                return false;
            }
        }

        private void AddCustomResolutionCommandAsync()
        {
            // Neither call is awaited; the dialog is opened with the setting's container right
            // after the telemetry write starts.
            this.GetService<Service.Telemetry.ITelemetryService>().WriteEvent(TelemetryTypeID.InternalTelemetry, "Display_General_CustomResolution").Forget();
            this.GetService<IDisplayService>().ShowCustomDialog(_model.Container).Forget();
        }

        private void ShowCustomScalingDialogCommandAsync()
        {
            this.GetService<Service.Telemetry.ITelemetryService>().WriteEvent(TelemetryTypeID.InternalTelemetry, "Display_General_Scale_Custom").Forget();
            // The scaling dialog is given the OS name from the general display settings container.
            this.GetService<IUIDialogService>().ShowCustomScalingDialog((_model.Container as IDisplayGeneralSettings).OSName).Forget();
        }
    }
}
