using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Setting;
using MIVOVEX.Core.Util;
using ML.CommonLibrary.Logging;
using System;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Common
{
    /// <summary>
    /// One setting row of a SettingContainerViewModel. A change of Value is written to the setting
    /// and told to the container, which applies it or keeps it pending; the value the row had
    /// before its first change is kept so that RevertChanges can restore it. A setting that depends
    /// on an on/off setting is enabled while that setting is on (off for an inverse dependence).
    /// </summary>
    public class SettingItemViewModel : BaseViewModel
    {
        protected readonly SettingContainerViewModel _container;
        protected readonly ISetting _model;
        protected object _originalValue;
        protected object _oldValue;
        private bool _isModified;
        private bool _isVisible = true;
        private bool _toolTipVisible;
        private SettingInformation _information;

        public SettingItemViewModel(SettingContainerViewModel container, ISetting model)
        {
            _container = container;
            _model = model;
            LoadInformationAsync().Forget();
        }

        public SettingContainerViewModel Container => _container;

        public ISetting Model => _model;

        public string Identifier => _model.Identifier;

        public SettingType Type => _model.Type;

        /// <summary>
        /// The setting's name from the setting information service; the identifier until it is
        /// known.
        /// </summary>
        public string Name => _information?.Name ?? _model.Identifier;

        public bool IsModified
        {
            get { return _isModified; }
            set
            {
                if (_isModified != value)
                {
                    _isModified = value;
                    RaisePropertyChanged(nameof(IsModified));
                }
            }
        }

        public virtual bool IsEnabled
        {
            get
            {
                if (!_model.IsEnabled || _container.IsReadOnly)
                {
                    return false;
                }

                if (_model.HasSettingDependencies)
                {
                    foreach (var dependsSetting in _model.GetSettingDependencies())
                    {
                        if (dependsSetting.Value is bool isOn && isOn == _model.InverseDependence)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public virtual string ToolTipText => new TranslatedText(TranslationId.SettingInfo_Is_Inactive, Name).Text;

        public virtual bool ToolTipVisible
        {
            get { return _toolTipVisible; }
            set
            {
                if (_toolTipVisible != value)
                {
                    _toolTipVisible = value;
                    RaisePropertyChanged(nameof(ToolTipVisible));
                }
            }
        }

        /// <summary>
        /// The option that holds the setting's value where the setting has options, else the value.
        /// </summary>
        public virtual object Value
        {
            get
            {
                var realValue = _model.Value;
                if (realValue != null && _model.HasOptions && _model.Options != null)
                {
                    var option = _model.GetOptionByValue(realValue);
                    if (option != null)
                    {
                        realValue = option;
                    }
                }

                return realValue;
            }
            set
            {
                // A disabled row refuses the change; the view reads the unchanged value again.
                if (!IsEnabled)
                {
                    RaisePropertyChanged(nameof(Value));
                    return;
                }

                if (value == null)
                {
                    LoggingServices.Instance.WriteLine<SettingItemViewModel>("Set Value. Null value", LogLevel.Error, null);
                    throw new ArgumentNullException(nameof(value));
                }

                object realValue = value is IOptionValue option ? option.Value : value;
                if (!Equals(_model.Value, realValue))
                {
                    if (IsModified == false)
                    {
                        IsModified = true;
                        _originalValue = _model.Value;
                    }
                    _oldValue = _model.Value;
                    _model.Value = realValue;
                    _container.NotifySettingChanged(this, _oldValue, realValue);
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        /// <summary>
        /// Puts back the value the setting had before its first change.
        /// </summary>
        public void RevertChanges()
        {
            if (IsModified)
            {
                _model.Value = _originalValue;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public void InvalidateValue()
        {
            RaisePropertyChanged(nameof(Value));
        }

        public void InvalidateIsEnabled()
        {
            RaisePropertyChanged(nameof(IsEnabled));
        }

        public void InvalidateIsVisible()
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private async Task LoadInformationAsync()
        {
            var informationService = GetService<ISettingInformationService>();
            if (informationService != null)
            {
                _information = await informationService.GetInformationAsync(_model);
                RaisePropertyChanged(nameof(Name));
            }
        }
    }
}
