using System.Collections.Generic;
using System.Linq;

namespace MIVOVEX.Core.Model
{
    /// <summary>
    /// Setting Builder Pattern.  Used to instantiate the various concrete <see cref="ISetting<>"/> implementations.
    /// </summary>
    public class SettingBuilder<T>
    {
        private SettingContainer _container;
        private string _identifier;
        private SettingType _type;
        private string _propertyName;
        private bool _hasRange = false;
        private bool _isPassword;
        private bool _isStickySlider;
        private List<double> _stickyPoints;
        private double _min, _max, _step;
        private bool _hasOptions;
        private bool _dynamicOptions;
        private List<IOptionValue<T>> _options;
        private T _defaultVal;
        private bool _inverseDependsOn;
        private SettingCategory _cat;
        private bool _hasGPUUsage;
        private bool _confirmValueChange;
        private bool _isEnabled = true;
        /// <summary>
        /// Alphanumeric is the default; IsNumericString(true) clears it.
        /// </summary>
        private bool _isAlphaNumericString = true;
        private bool _isNumericString;
        private List<ISetting> _depends;

        /// <summary>
        /// BUILDER: Defines a basic setting with no range or options.
        /// </summary>
        /// <param name="propertyName">The name of the property the setting will reflect.</param>
        /// <param name="type">Setting type. Application_custom or otherwise</param>
        public SettingBuilder(SettingContainer container, string propertyName, SettingType type)
        {
            _container = container;
            _propertyName = propertyName;
            _type = type;
            _depends = new List<ISetting>();
            _options = new List<IOptionValue<T>>();
            _stickyPoints = new List<double>();
        }

        /// <summary>
        /// Defines an identifier for the new Setting.  If null, the static type will be used.
        /// </summary>
        public SettingBuilder<T> Identifier(string id)
        {
            _identifier = id;
            return this;
        }

        /// <summary>
        /// BUILDER: Defines the default value of the setting.
        /// </summary>
        /// <param name="val">The default value of the new Setting.</param>
        public SettingBuilder<T> Default(T val)
        {
            _defaultVal = val;
            return this;
        }

        /// <summary>
        /// BUILDER: Defines a basic Setting that will have a range of possible values.
        /// </summary>
        /// <param name="min">The minimium possible output value.</param>
        /// <param name="max">The maximum possible output value.</param>
        /// <param name="step">The step counter across the range (incrementing value).</param>
        public SettingBuilder<T> Range(double min, double max, double step)
        {
            _hasRange = true;
            _min = min;
            _max = max;
            _step = step;

            return this;
        }

        /// <summary>
        /// BUILDER: This will add a single option value to the Setting.  This Setting will be an IOptionSetting&lt;type&gt;.
        /// After instantiation, the Setting can be cast as an IOptionSetting&lt;type&gt;, which will expose a method 
        /// called GetOptions() to get a list of the possible options.
        /// </summary>
        /// <param name="option">The option to add to the Setting's range of possible options.</param>
        public SettingBuilder<T> Option(IOptionValue<T> option)
        {
            _hasOptions = true;
            _options.Add(option);
            return this;
        }

        /// <summary>
        /// BUILDER: This will add a set of option values to the Setting.  This Setting will be an IOptionSetting&lt;type&gt;.
        /// After instantiation, the Setting can be cast as an IOptionSetting&lt;type&gt;, which will expose a method 
        /// called GetOptions() to get a list of the possible options.
        /// </summary>
        /// <param name="lst">The collection of options to add to the Setting's range of possible options.</param>
        public SettingBuilder<T> Option(IEnumerable<IOptionValue<T>> lst)
        {
            _hasOptions = true;
            _options.AddRange(lst);
            return this;
        }

        /// <summary>
        /// BUILDER: This will add a single sticky point to the setting. 
        /// </summary>
        public SettingBuilder<T> StickyPoint(double point)
        {
            _hasRange = true;
            _isStickySlider = true;
            this._stickyPoints.Add(point);
            // Kept sorted so the derived step comes from neighbouring points.
            this._stickyPoints.Sort();
            return this;
        }

        /// <summary>
        /// BUILDER: This will add sticky points to the setting. 
        /// </summary>
        /// <param name="lst">Collection of double values; sticky points represent one or more values that demarcate a set of 2+ slider positions.</param>
        public SettingBuilder<T> StickyPoint(IEnumerable<double> lst)
        {
            _hasRange = true;
            _isStickySlider = true;
            _stickyPoints.AddRange(lst);
            this._stickyPoints.Sort();
            // Min and max are tracked here only for the list overload; Create ignores them for
            // sticky sliders and derives the range from the points.
            this._min = this._stickyPoints.Min();
            this._max = this._stickyPoints.Max();
            return this;
        }

        /// <summary>
        /// BUILDER: Specify that this Setting has an option set that is generated every time it's requested, rather than be a static collection of values.
        /// </summary>
        public SettingBuilder<T> DynamicOption()
        {
            _hasOptions = true;
            _dynamicOptions = true;
            return this;
        }

        public SettingBuilder<T> Category(SettingCategory cat)
        {
            _cat = cat;
            return this;
        }

        public SettingBuilder<T> IsPassword(bool isPassword = false)
        {
            _isPassword = isPassword;
            return this;
        }
        public SettingBuilder<T> HasGPUUsage(bool enabled = true)
        {
            _hasGPUUsage = enabled;
            return this;
        }
        public SettingBuilder<T> DependsOn(ISetting dependsOn)
        {
            _depends.Add(dependsOn);
            // Only the most recent DependsOn or InverseDependsOn call decides the direction, which
            // then applies to every dependency added.
            _inverseDependsOn = false;
            return this;
        }
        public SettingBuilder<T> InverseDependsOn(ISetting dependsOn)
        {
            _depends.Add(dependsOn);
            _inverseDependsOn = true;
            return this;
        }

        public SettingBuilder<T> IsEnabled(bool isEnabled = true)
        {
            this._isEnabled = isEnabled;
            return this;
        }

        public SettingBuilder<T> ConfirmValueChange(bool confirm = false)
        {
            this._confirmValueChange = confirm;
            return this; ;
        }

        public SettingBuilder<T> IsAlphaNumericString(bool alphaNumeric = true)
        {
            this._isAlphaNumericString = alphaNumeric;
            return this;
        }

        public SettingBuilder<T> IsNumericString(bool numeric = true)
        {
            this._isNumericString = numeric;
            if (this._isNumericString)
            {
                this._isAlphaNumericString = false;
            }
            return this;
        }

        public SettingBuilder<T> IsStickySlider(bool sticky = true)
        {
            this._isStickySlider = sticky;
            return this;
        }

        /// <summary>
        /// Create the selected object type based on Builder parameters passed in through the various methods.
        /// </summary>
        public ISetting Create()
        {
            // Without an explicit id, non-custom settings are keyed by type name alone, so two
            // settings of the same type in one container collide and AddSetting throws. Custom
            // ones add the property name, e.g. "Application_custom_Gamma".
            if (string.IsNullOrEmpty(_identifier))
            {
                if (_type == SettingType.Application_custom)
                {
                    this._identifier = _type.ToString() + "_" + _propertyName;
                }
                else
                {
                    this._identifier = _type.ToString();
                }
            }

            ISetting result;

            // Range wins when both a range and options were configured; the options are then
            // dropped.
            if (_hasRange)
            {
                if (_isStickySlider)
                {
                    result = new SettingRange<T>(_container, _identifier, _type, _propertyName, _stickyPoints);
                }
                else
                {
                    result = new SettingRange<T>(_container, _identifier, _type, _propertyName, _min, _max, _step);
                }
            }
            else if (_hasOptions)
            {
                result = new SettingOptions<T>(_container, _identifier, _type, _propertyName, _dynamicOptions, _options);
            }
            else
            {
                result = new Setting<T>(_container, _identifier, _type, _propertyName);
            }
            ((Setting<T>)result).Category = _cat;
            ((Setting<T>)result).HasGPUUsage = _hasGPUUsage;
            ((Setting<T>)result).IsAlphaNumericString = _isAlphaNumericString;
            ((Setting<T>)result).IsNumericString = _isNumericString;
            ((Setting<T>)result).IsStickySlider = _isStickySlider;
            ((Setting<T>)result).IsPassword = _isPassword;
            // A read-only container forces the setting disabled, whatever IsEnabled asked for.
            if (!result.IsReadOnly)
            {
                ((Setting<T>)result).IsEnabled = _isEnabled;
            }
            else
            {
                ((Setting<T>)result).IsEnabled = false;
            }
            ((Setting<T>)result).AddDependency(_depends);
            // AddSetting throws on a duplicate identifier, and then the setting is never returned.
            this._container.AddSetting(result);
            result.InverseDependence = _inverseDependsOn;
            result.ConfirmValueChange = _confirmValueChange;
            return result;
        }
    }
}
